/*
 * Drives the player character. Releasing mouse button 0 jumps, and holding it walks in the facing
 * direction while grounded. Turn and Die are called from outside, and the obstacles call Die.
 * Input acts only in the Play state, and landing on the Ground or Obstacle layer re-enables
 * jumping. The visual model is a child instance whose Animator receives the movement triggers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class Player : MonoBehaviour
{
    private bool mIsButtonDown;
    private bool mInGround;
    private Rigidbody2D mRigidbody2D;
    private Animator mAnimator;
    private float mSmokeTimer;

    [Header("Move Config")]
    public float MoveSpeed = 1f;
    private bool mIsMoveRight = true;
    public bool IsMoveRight { get { return mIsMoveRight; } }

    // Start is called before the first frame update
    void Start()
    {
        mRigidbody2D = GetComponent<Rigidbody2D>();
    }

    public void AddPlayerPrefab(GameObject player)
    {
        if (mAnimator != null) Destroy(mAnimator.gameObject);
        GameObject newPlayer = Instantiate(player, transform);
        mAnimator = newPlayer.GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        // Outside Play the press state is still tracked, so a hold that began earlier is
        // remembered, but nothing jumps or walks.
        if (SingletonMono<GameplayState>.I.State != GameplayState.eState.Play)
        {
            if (Input.GetMouseButtonUp(0))
            {
                mIsButtonDown = false;
            }
            else if (Input.GetMouseButtonDown(0))
            {
                mIsButtonDown = true;
            }
            return;
        }

        // Until AddPlayerPrefab supplies a model, there is no Animator to drive.
        if (mAnimator == null)
            return;

        // A tap jumps; a hold walks first and jumps on release.
        if (Input.GetMouseButtonUp(0))
        {
            mIsButtonDown = false;
            Jump();
        }
        else if (Input.GetMouseButtonDown(0))
        {
            mIsButtonDown = true;
        }

        if (mIsButtonDown && mInGround)
        {
            Move(Time.deltaTime);
        }
    }

    private void Jump()
    {
        mAnimator.SetBool("IsMoving", false);

        // The moving animation stops on every release, even in the air, but a jump only starts
        // from the ground. mInGround stays false until a Ground or Obstacle collision.
        if (!mInGround) return;
        mInGround = false;
        mAnimator.SetTrigger("Jump");
        SingletonMono<GameplayState>.I.CuteFace.SetTrigger("Jump");
        SingletonMono<SoundManager>.Instance.PlaySFX(SoundManager.SOUND_SFX.JUMP_UP);

        Vector3 vel = mRigidbody2D.velocity;
        vel.y = 5f;
        // The jump replaces any earlier x velocity with 1.2 in the facing direction; walking moves
        // the transform, not the body.
        vel.x = mIsMoveRight ? 1.2f : -1.2f;
        mRigidbody2D.velocity = vel;
    }

    private void Move(float dt)
    {
        mAnimator.SetBool("IsMoving", true);
        // Walk speed is MoveSpeed world units per second.
        transform.position += (mIsMoveRight ? Vector3.right : Vector3.left) * MoveSpeed * dt;

        mSmokeTimer -= dt;
        if (mSmokeTimer <= 0)
        {
            // A new puff every 0.18–0.22 s of walking, e.g. about every sixth frame at 30 fps (dt
            // ≈ 0.033). The timer carries over between walks.
            mSmokeTimer = Random.Range(0.18f, 0.22f);
            GenerateSmoke();
        }
    }

    private void GenerateSmoke() {
        GameObject smoke = Instantiate(SingletonMono<GameplayState>.I.SmokePrefab, transform.position + new Vector3(0, -0.2f, 0.1f), Quaternion.identity);
        smoke.transform.localScale = new Vector3(0.3f, 0.3f, 0f);
        smoke.transform.localEulerAngles = new Vector3(0, 0, Random.Range(-10f, 10f));
        // Fades to 0.2 alpha over 0.6 s, then destroys the puff. Meanwhile it rises to 0.1 above
        // the player's spawn-time height and drifts 0.2 away from the facing side.
        smoke.GetComponent<SpriteRenderer>().DOFade(0.2f, 0.6f).SetEase(Ease.InBack).OnComplete(() =>
        {
            Destroy(smoke);
        });
        smoke.transform.DOMoveY(transform.position.y + 0.1f, 0.6f).SetEase(Ease.InCubic);
        smoke.transform.DOScale(0.4f, 0.5f).SetEase(Ease.InBack);
        if (IsMoveRight)
        {
            smoke.transform.DOMoveX(transform.position.x - 0.2f, 0.5f).SetEase(Ease.Linear);
        }
        else
        {
            smoke.transform.DOMoveX(transform.position.x + 0.2f, 0.5f).SetEase(Ease.Linear);
        }

        SingletonMono<SoundManager>.Instance.PlaySFX(SoundManager.SOUND_SFX.MOVE);
    }

    public void Turn()
    {
        mAnimator.SetBool("IsMoving", false);
        mAnimator.SetTrigger("Win");
        SingletonMono<GameplayState>.I.CuteFace.SetTrigger("Win");
        SingletonMono<SoundManager>.Instance.PlaySFX(SoundManager.SOUND_SFX.WIN);
        mIsMoveRight = !mIsMoveRight;
        Vector3 scale = transform.localScale;
        // Taking Abs and then applying the sign keeps the scale size while mirroring the model to
        // the new direction.
        scale.x = Mathf.Abs(scale.x) * (mIsMoveRight ? 1f : -1f);
        transform.localScale = scale;
    }

    public void Die()
    {
        SingletonMono<GameplayState>.I.State = GameplayState.eState.Lose;
        gameObject.layer = LayerMask.NameToLayer("Default");
        Vector3 vel = mRigidbody2D.velocity;
        // Launches 6 up and 1 forward in the facing direction; the spin repeats without end.
        vel.y = 6;
        vel.x = 1f * (mIsMoveRight ? 1 : -1);
        mRigidbody2D.velocity = vel;
        transform.DOLocalRotate(new Vector3(0, 0, 360f), 0.5f, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1);

        Instantiate(SingletonMono<GameplayState>.I.LoseFXPrefab, transform.position + new Vector3(0, 2f, 0f), Quaternion.identity);
        SingletonMono<GameplayState>.I.CuteFace.SetTrigger("Lose");
        SingletonMono<SoundManager>.Instance.PlaySFX(SoundManager.SOUND_SFX.LOSE);

        StartCoroutine(CRLose());
    }

    private IEnumerator CRLose()
    {
        // The dead menu opens 1 s after Die on the player's own coroutine, so destroying the
        // player sooner cancels it.
        yield return new WaitForSeconds(1f);

        SingletonMono<GameMenu>.I.EnterSubIngameDeadMenu();
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.layer == LayerMask.NameToLayer("Ground") ||
            collision.gameObject.layer == LayerMask.NameToLayer("Obstacle"))
        {
            // Landing during Win skips the animator trigger and sound, but the face trigger and
            // grounded flag are still set.
            if (SingletonMono<GameplayState>.I.State != GameplayState.eState.Win)
            {
                if (mAnimator != null) mAnimator.SetTrigger("Ground");
                SingletonMono<SoundManager>.Instance.PlaySFX(SoundManager.SOUND_SFX.JUMP_DOWN);
            }
            SingletonMono<GameplayState>.I.CuteFace.SetTrigger("Ground");
            mInGround = true;
        }
    }
}
