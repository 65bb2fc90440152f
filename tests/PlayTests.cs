/*
 * Drives whole game scenes through scripted steps and checks the screen text each step returns,
 * plus scene objects, the player's physics and animator, and the save file. Each test builds a
 * scene with Start, optionally from save JSON, then passes steps such as taps, touches, presses
 * and waits to Do and searches the returned description. The helpers assume the animated model is
 * the player's first child.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Fixture;

public class PlayTests
{
    static Player Player(GameScene scene) => scene.Gameplay.Player;

    static Animator Model(GameScene scene) => Player(scene).transform.GetChild(0).GetComponent<Animator>();

    [Fact]
    public void PlayStartsARunWithTheChosenCharacterAndFlag()
    {
        // The save selects character 200, marked unlocked with -1, and flag 202; the test expects
        // these to show as the Robot model and the Br flag sprite.
        GameScene scene = Start("{\"CurrentCharacter\":200,\"CurrentFlag\":202,\"CharacterUnlockData\":{\"200\":-1}}");
        string screen = scene.Do("tap Play");
        Assert.Contains("SubIngameActionMenu: Gold=0 Score=0 Best=0", screen);
        Assert.DoesNotContain("MainMenu", screen);
        Assert.Contains("game: Play, level Easy", screen);
        Assert.Equal("Robot(Clone)", Player(scene).transform.GetChild(0).name);
        Assert.Equal("Br", GameObject.Find("Flag").GetComponent<SpriteRenderer>().sprite.name);
    }

    [Fact]
    public void HoldWalksAndReleaseJumpsOncePerLanding()
    {
        GameScene scene = Start();
        // Setting the speed on the prefab before Play gives a speed of 2, so half a second of
        // walking is expected to land near x = 1.
        scene.Gameplay.PlayerPrefab.GetComponent<Player>().MoveSpeed = 2f;
        scene.Do("tap Play", "press", "wait 0.5");
        Assert.Equal(0f, Player(scene).transform.position.x);

        // Pressing before the player has landed did not move it; movement starts only once it
        // touches ground.
        string screen = scene.Do("touch Ground", "wait 0.5");
        Assert.InRange(Player(scene).transform.position.x, 1f, 1.1f);
        Assert.Contains("sounds: JUMP_DOWN, MOVE", screen);
        Assert.Contains("Smoke(Clone)", Object.FindObjectsOfType<SpriteRenderer>().Select(s => s.name));
        Assert.True(Model(scene).GetBool("IsMoving"));

        Assert.Contains("sounds: JUMP_UP", scene.Do("release"));
        Assert.Equal(new Vector2(1.2f, 5f), Player(scene).GetComponent<Rigidbody2D>().velocity);
        Assert.False(Model(scene).GetBool("IsMoving"));
        // A second press and release before landing again plays no JUMP_UP, and landing re-arms
        // it, which the trigger sequence records.
        Assert.DoesNotContain("JUMP_UP", scene.Do("press", "release"));
        Assert.Contains("JUMP_UP", scene.Do("touch Ground", "press", "release"));
        Assert.Equal(new[] { "Ground", "Jump", "Ground", "Jump" }, Model(scene).Triggers);
    }

    [Fact]
    public void SpikeKillsUnlessPassedBoxKillsFromTheSideAndMoverBobs()
    {
        GameScene scene = Start();
        scene.Do("tap Play");
        Transform mover = GameObject.Find("Mover").transform;
        float top = mover.position.y;
        scene.Do("wait 0.4");
        Assert.True(mover.position.y < top);

        // At x 1.7 the spike no longer kills, so only a side hit on the box ends the run.
        Player(scene).transform.position = new Vector3(1.7f, 0f);
        Assert.Contains("game: Play", scene.Do("touch Spike"));
        Assert.Contains("game: Play", scene.Do("touch Box"));
        Assert.Contains("game: Lose", scene.Do("touch Box side"));
        Assert.Equal(LayerMask.NameToLayer("Default"), Player(scene).gameObject.layer);

        Assert.Contains("game: Lose", scene.Do("wait 1", "tap Retry", "touch Spike"));
    }

    [Fact]
    public void FinishingALevelTurnsScoresAndBuildsTheNext()
    {
        GameScene scene = Start();
        scene.Do("tap Play");
        GameObject level = Object.FindObjectOfType<Level>().gameObject;
        string screen = scene.Do("touch Coin");
        Assert.Contains("Gold=1", screen);
        Assert.Contains("sounds: COLLECT_COIN", screen);
        Assert.Null(GameObject.Find("Coin"));

        screen = scene.Do("touch Flag");
        Assert.Contains("SubIngameActionMenu: Gold=1 Score=1 Best=1", screen);
        Assert.Contains("facing left", screen);
        Assert.Contains("sounds: WIN", screen);
        // Unity's overloaded == treats a destroyed object as null, so this checks that the
        // finished level was destroyed while a new one exists.
        Assert.True(level == null);
        Assert.NotNull(Object.FindObjectOfType<Level>());
        Assert.Equal(new Vector3(4.5f, 0f).ToString(), GameObject.Find("WinFX(Clone)").transform.position.ToString());
        Assert.Contains("Win", Model(scene).Triggers);
        Assert.Equal(1, Save.GetCurrentMoney());

        // Retry resets the run score to 0 while the best score stays 1.
        Assert.Contains("Score=0 Best=1", scene.Do("touch Box side", "wait 1", "tap Retry"));
    }

    [Fact]
    public void LevelsComeFromTheBandOfTheBestScore()
    {
        string Levels(int best)
        {
            GameScene scene = Start("{\"HighestScore\":" + best + "}");
            // Forty plays collect the first letter of each built level's name: best 10 must give
            // only E, best 20 only E or N with at least one N, and best 21 at least one H.
            return string.Concat(Enumerable.Range(0, 40).Select(_ =>
            {
                scene.Gameplay.PlayGame("Prefab/Character/Chicken", "Flag/VN");
                return Object.FindObjectOfType<Level>().name[0];
            }));
        }

        Assert.Matches("^E+$", Levels(10));
        Assert.Matches("^[EN]*N[EN]*$", Levels(20));
        Assert.Contains("H", Levels(21));
    }

    [Fact]
    public void DeathShowsDeadMenuAfterASecondWithRetryHomeAndContinue()
    {
        GameScene scene = Start("{\"Money\":3,\"HighestScore\":9}");
        scene.Do("tap Play", "touch Flag");
        string screen = scene.Do("touch Box side");
        Assert.Contains("game: Lose", screen);
        Assert.Contains("JUMP_DOWN, LOSE", screen);
        // The dead menu waits a full second after the loss: it is absent at 0.9 and present at
        // 1.0.
        Assert.DoesNotContain("SubIngameDeadMenu", scene.Do("wait 0.9"));
        Assert.Contains("SubIngameDeadMenu: Gold=3 Score=1 Best=9 [Home] [Continue] [Retry]", scene.Do("wait 0.1"));

        Assert.Contains("SubIngameActionMenu: Gold=3 Score=0", scene.Do("tap Retry"));
        Assert.Contains("SubMainMenu:", scene.Do("touch Spike", "wait 1", "tap Home", "wait 1.2"));

        scene.Do("wait 10", "tap Play", "touch Flag", "touch Box side", "wait 1");
        // Unlike Retry, Continue resumes play without resetting the score.
        screen = scene.Do("tap Continue");
        Assert.Contains("SubIngameActionMenu: Gold=3 Score=2", screen);
        Assert.Contains("game: Play", screen);
    }

    [Fact]
    public void SavedOnPauseFocusLossAndQuitAndRestoredAtTheNextStart()
    {
        GameScene scene = Start();
        // Unfocus, pause and quit are each expected to write the save file, checked through the
        // money and best score in its JSON.
        scene.Do("tap Play", "touch Coin", "unfocus");
        Assert.Contains("\"Money\":1", File.ReadAllText(SaveFile));
        scene.Do("touch Flag", "pause");
        Assert.Contains("\"HighestScore\":1", File.ReadAllText(SaveFile));
        scene.Do("touch Coin", "quit");

        // Starting again from the same data folder must load the saved gold and best score into
        // the main menu.
        scene = Start(folder: Application.persistentDataPath);
        Assert.Contains("SubMainMenu: Gold=2 Best=1", scene.Describe());
    }
}
