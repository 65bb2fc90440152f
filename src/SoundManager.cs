/*
 * Plays short sound effects through one child AudioSource created in Awake. Effects are chosen by
 * SOUND_SFX as an index into SFX, so the array order in the inspector must match the enum order.
 * Disabling effects also stops the current sound, and while disabled every play request is
 * ignored.
 */
using UnityEngine;

public class SoundManager : SingletonMono<SoundManager>
{
	public enum SOUND_SFX
	{
		MENU_CLICK,
		COLLECT_COIN,
		JUMP_DOWN,
		JUMP_UP,
		LOSE,
		MOVE,
		WIN,
        /// <summary>
        /// Counts the real entries, so SFX needs NUM clips for every id to be valid.
        /// </summary>
        NUM,
	};

    public AudioClip[] SFX;

    AudioSource mSFXHandler = null;
    bool mSFXEnable = true;

    void Awake()
    {
        GameObject obj = new GameObject();
        obj.transform.parent = transform;

        mSFXHandler = obj.AddComponent<AudioSource>();
        mSFXHandler.loop = false;
        mSFXHandler.volume = 0.5f;
    }

    public void SetSFXState(bool enable)
	{
        mSFXEnable = enable;
        if(!enable)
        {
            StopSFX();
        }
    }

    public void PlaySFX(SOUND_SFX sfx_id)
    {
        // Indexes SFX directly; a null slot is skipped by the overload below.
        PlaySFX(SFX[(int)sfx_id]);
	}

    public void PlaySFX(AudioClip sfx_data)
	{
        if(mSFXEnable == false || sfx_data == null)
        {
            return;
        }

        // PlayOneShot lets effects overlap on the single source, and StopSFX silences all of them
        // together.
        mSFXHandler.PlayOneShot(sfx_data);
	}

    public void StopSFX()
	{
        if(mSFXHandler.isPlaying)
        {
            mSFXHandler.Stop();
        }
	}
}
