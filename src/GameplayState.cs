/*
 * Runs a round. PlayGame or ContinuePlay replaces the player, applies the chosen character and
 * flag, opens the in-game menu and builds a level. Each later switch to Win destroys the current
 * level and builds the next. The level counter is saved as the highest score before each build,
 * and that saved value picks the difficulty mix. A coroutine started in Start keeps spawning
 * clouds that cross the screen and remove themselves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class GameplayState : SingletonMono<GameplayState>
{
    public GameObject PlayerPrefab;

    public Player Player;

    public GameObject WinFXPrefab;
    public GameObject LoseFXPrefab;

    public GameObject[] EasyLevels;
    public GameObject[] NormalLevels;
    public GameObject[] HardLevels;
    public GameObject CloudPrefab;
    public GameObject SmokePrefab;

    public Animator CuteFace;

    public enum eState
    {
        Prepare,
        Play,
        Win,
        Lose
    }

    private eState mState;
    public eState State {
        get {
            return mState;
        }
        // Only Win has a side effect, and it fires on every assignment, Win to Win included.
        set {
            mState = value;
            switch (mState)
            {
                case eState.Prepare:
                    break;
                case eState.Play:
                    break;
                case eState.Win:
                    GenerateNextLevel();
                    break;
                case eState.Lose:
                    break;
                default:
                    break;
            }
        }
    }

    private int mCurrentLevel = 0;
    private GameObject mCurrentLevelObj;

    public Sprite FlagSprite;

    // Start is called before the first frame update
    void Start() {
        // With a non-zero vSyncCount, Unity ignores targetFrameRate and waits two vertical blanks
        // per frame, e.g. 30 fps on a 60 Hz display.
        Application.targetFrameRate = 30;
        QualitySettings.vSyncCount = 2;

        mState = eState.Prepare;
        StartCoroutine(CRGenerateCloud());
    }

    private IEnumerator CRGenerateCloud()
    {
        while (true)
        {
            // Float Random.Range includes both ends, so each cloud waits 15 to 30 s. The integer
            // roll below is 0–99, giving the left start and a mirrored sprite half the time.
            yield return new WaitForSeconds(Random.Range(15f, 30f));
            GameObject cloud = Instantiate(CloudPrefab);
            float scale = Random.Range(0.56f, 0.7f);
            cloud.transform.localScale = new Vector3(scale, scale);
            Vector3 pos = cloud.transform.position;
            pos.x = 5f;
            if (Random.Range(0, 100) < 50)
            {
                pos.x = -5f;
                cloud.transform.localScale = new Vector3(-scale, scale);
            }
            cloud.transform.position = pos;
            // The cloud crosses to the mirrored x in 15 s at constant speed and destroys itself on
            // arrival.
            cloud.transform.DOMoveX(-pos.x, 15).SetEase(Ease.Linear).OnComplete(() =>
            {
                Destroy(cloud);
            });
        }
    }

    private void GenerateNextLevel()
    {
        // Post-increment stores the old value: after PlayGame resets to 0, the first build saves 0
        // and sets mCurrentLevel to 1, and the next win saves 1.
        GameSave.I.SetHighestScore(mCurrentLevel++);

        if (mCurrentLevelObj != null)
            Destroy(mCurrentLevelObj);

        if (GameSave.I.GetHighestScore() <= 10)
        {
            mCurrentLevelObj = Instantiate(EasyLevels[Random.Range(0, EasyLevels.Length)]);
        }
        else if (GameSave.I.GetHighestScore() <= 20) {
            // Integer Random.Range(0, 100) yields 0–99, so <= 25 covers 26 values: 26% easy, 74%
            // normal.
            if (Random.Range(0, 100) <= 25)
            {
                mCurrentLevelObj = Instantiate(EasyLevels[Random.Range(0, EasyLevels.Length)]);
            }
            else
            {
                mCurrentLevelObj = Instantiate(NormalLevels[Random.Range(0, NormalLevels.Length)]);
            }
            
        }
        else
        {
            // 0–9 gives easy (10%), 10–29 normal (20%), 30–99 hard (70%).
            int prob = Random.Range(0, 100);
            if (prob < 10)
            {
                mCurrentLevelObj = Instantiate(EasyLevels[Random.Range(0, EasyLevels.Length)]);
            } else if (prob < 30) {
                mCurrentLevelObj = Instantiate(NormalLevels[Random.Range(0, NormalLevels.Length)]);
            } else {
                mCurrentLevelObj = Instantiate(HardLevels[Random.Range(0, HardLevels.Length)]);
            }
        }
    }

    public void PlayGame(string playerPath, string flagPath)
    {
        if (Player != null)
            Destroy(Player.gameObject);

        Sprite flag = Resources.Load<Sprite>(flagPath);
        if (flag != null)
        {
            FlagSprite = flag;
        }
        Player = Instantiate(PlayerPrefab).GetComponent<Player>();
        Player.AddPlayerPrefab(Resources.Load<GameObject>(playerPath));
        SingletonMono<GameMenu>.I.EnterIngameMenu();

        // A new game resets both the saved score and the counter, so the first build saves 0.
        GameSave.I.SetHighestScore(0);
        mCurrentLevel = 0;
        GenerateNextLevel();
    }

    public void ContinuePlay(string playerPath, string flagPath)
    {
        if (Player != null)
            Destroy(Player.gameObject);

        Sprite flag = Resources.Load<Sprite>(flagPath);
        if (flag != null)
        {
            FlagSprite = flag;
        }
        Player = Instantiate(PlayerPrefab).GetComponent<Player>();
        Player.AddPlayerPrefab(Resources.Load<GameObject>(playerPath));
        SingletonMono<GameMenu>.I.EnterIngameMenu();

        // Unlike PlayGame, the counter and saved score are kept, so the next build saves the
        // current count and the run carries on from it.
        GenerateNextLevel();
    }
}
