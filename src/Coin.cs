using UnityEngine;

/// <summary>
/// Adds one gold when the player picks it up.
/// </summary>
public class Coin : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            Singleton<GameSave>.I.AddMoney(1);
            SingletonMono<SoundManager>.Instance.PlaySFX(SoundManager.SOUND_SFX.COLLECT_COIN);
            Destroy(gameObject);
        }
    }
}
