/*
 * Drives the game's menus by text commands and checks both the screen each command leaves and the
 * saved data. Each test opens a scene with Fixture.Load, or with Fixture.Start, which also waits
 * 1.5 s past the opening fade, optionally from a JSON save in a new folder. It then sends tap,
 * touch, wait and pause commands through Do, which fails the test on any command Run rejects.
 * Assertions read the described screen and the GameSave and AdsManager singletons, which the scene
 * shares. The ad network is steered by Fyber.NoFill and Fyber.PlaybackError, which Load resets.
 */
using System.Linq;
using UnityEngine;
using FyberPlugin;
using Xunit;
using static Fixture;

public class MenuTests
{
    [Fact]
    public void StartOpensMainMenuBehindFadeWithSavedScoreGoldAndSound()
    {
        // Load, not Start, so the fade is still on screen. At 0.1 s the transition leads the
        // description; by 1.3 s it is gone and the saved Money 12, HighestScore 7 and SFX false
        // show.
        GameScene scene = Load("{\"Money\":12,\"HighestScore\":7,\"SFX\":false}");
        Assert.StartsWith("(transition)", scene.Do("wait 0.1"));

        string screen = scene.Do("wait 1.2");
        Assert.Contains("MainMenu: [Settings] [Characters] [Flags]", screen);
        Assert.Contains("SubMainMenu: Gold=12 Best=7 [Play]", screen);
        Assert.DoesNotContain("SubCharacterMenu", screen);
        Assert.DoesNotContain("(transition)", screen);
        // With SFX false, settings shows SoundOff, and closing it adds no sounds line.
        Assert.Contains("(SoundOff)", scene.Do("tap Settings"));
        Assert.DoesNotContain("sounds:", scene.Do("tap CloseSettings"));
    }

    [Fact]
    public void SettingsToggleSoundAndKeepItInTheSave()
    {
        GameScene scene = Start();
        Assert.Contains("SubSettingMenu: [Sound] [CloseSettings] (SoundOn)", scene.Do("tap Settings"));

        string screen = scene.Do("tap Sound");
        Assert.Contains("(SoundOff)", screen);
        Assert.DoesNotContain("(SoundOn)", screen);
        Assert.DoesNotContain("sounds:", screen);
        // The save file is read only after pause, and by then it must hold SFX false.
        scene.Do("pause");
        Assert.Contains("\"SFX\":false", System.IO.File.ReadAllText(SaveFile));

        // Turning sound back on makes the click show as MENU_CLICK, where the first toggle left no
        // sounds line.
        screen = scene.Do("tap Sound");
        Assert.Contains("(SoundOn)", screen);
        Assert.Contains("sounds: MENU_CLICK", screen);
        Assert.DoesNotContain("SubSettingMenu", scene.Do("tap CloseSettings"));
    }

    [Fact]
    public void CharacterMenuSelectsSavesAndReturnsHome()
    {
        // A value of -1 for id 200 shows Character4 as Unlocked though nothing was bought. Of the
        // 20 character rows, Character1 still needs a score of 25.
        GameScene scene = Start("{\"CharacterUnlockData\":{\"200\":-1}}");
        string screen = scene.Do("tap Characters", "wait 1.2");
        Assert.Equal(20, screen.Split('\n').Count(l => l.StartsWith("  Character")));
        Assert.Contains("  Character1 Lock_Score 25\n", screen);
        Assert.Contains("  Character4 Unlocked\n", screen);

        // The first tap on an unlocked character makes it current (id 200, marked *) and stays in
        // the menu. A second tap on the same one returns to the main menu.
        screen = scene.Do("tap Character4", "wait 0.3");
        Assert.Equal(200, Save.GetCurrentCharacter());
        Assert.Contains("  Character4 Unlocked *", screen);
        Assert.Contains("  Character0 Unlocked\n", screen);

        screen = scene.Do("tap Character4", "wait 1.2");
        Assert.Contains("SubMainMenu:", screen);
        Assert.DoesNotContain("SubCharacterMenu", screen);
        Assert.Contains("SubCharacterMenu", scene.Do("tap Characters", "wait 1.2"));
        Assert.Contains("SubMainMenu:", scene.Do("tap CharacterHome", "wait 1.2"));
    }

    [Fact]
    public void FlagMenuSelectsSavesAndReturnsHome()
    {
        GameScene scene = Start();
        string screen = scene.Do("tap Flags", "wait 1.2");
        // A new save shows ten flags unlocked. Flag3 is id 201, and as with characters a second
        // tap on the selected flag returns home.
        Assert.Equal(10, screen.Split('\n').Count(l => l.StartsWith("  Flag") && l.Contains(" Unlocked")));

        scene.Do("tap Flag3", "wait 0.3");
        Assert.Equal(201, Save.GetCurrentFlag());
        Assert.Contains("SubMainMenu:", scene.Do("tap Flag3", "wait 1.2"));
        Assert.Contains("SubFlagMenu", scene.Do("tap Flags", "wait 1.2"));
        Assert.Contains("SubMainMenu:", scene.Do("tap FlagHome", "wait 1.2"));
    }

    [Fact]
    public void EnoughGoldBuysAGoldCharacter()
    {
        // Character4 costs 50 gold. Buying from 60 leaves Gold=10 and unlocks id 200 without
        // selecting it, so the current character stays 0.
        GameScene scene = Start("{\"Money\":60}");
        string screen = scene.Do("tap Characters", "wait 1.2", "tap Character4");
        Assert.Contains("  Character4 Unlocked\n", screen);
        Assert.Contains("SubCharacterMenu: Gold=10", screen);
        Assert.True(Save.IsCharacterUnlocked(200));
        Assert.Equal(0, Save.GetCurrentCharacter());
    }

    [Fact]
    public void TooLittleGoldShowsPopupAndBuysNothing()
    {
        // 49 is one short of the 50 asked, so only the popup appears and Money stays 49.
        GameScene scene = Start("{\"Money\":49}");
        string screen = scene.Do("tap Characters", "wait 1.2", "tap Character4");
        Assert.Contains("PopupInfo: Info=You need 50 golds to unlock. [OK]", screen);
        Assert.Contains("  Character4 Lock_Money 50\n", screen);
        Assert.Equal(49, Save.GetCurrentMoney());
    }

    [Fact]
    public void EachFinishedVideoCountsTowardsAnAdsCharacter()
    {
        // The saved 3 counts finished videos, and the 11 s wait lets a video load. One tap plays
        // it and brings the count to 4, leaving Lock_Ads 1 of the 5 needed; the next tap reaches 5
        // and unlocks id 300.
        GameScene scene = Start("{\"CharacterUnlockData\":{\"300\":3}}");
        scene.Do("tap Characters", "wait 11");
        Assert.Contains("  Character14 Lock_Ads 1\n", scene.Do("tap Character14"));
        Assert.Contains("  Character14 Unlocked\n", scene.Do("tap Character14"));
        Assert.True(Save.IsCharacterUnlocked(300));
    }

    [Fact]
    public void NoVideoYetShowsPopup()
    {
        GameScene scene = Start();
        // NoAds leaves no video buffered or fillable, so Character14 keeps all 5 videos still
        // needed.
        NoAds();
        string screen = scene.Do("tap Characters", "wait 1.2", "tap Character14");
        Assert.Contains("Info=No Ads available. Please recheck your internet or wait for a while.", screen);
        Assert.Contains("  Character14 Lock_Ads 5\n", screen);
    }

    [Fact]
    public void ScoreCharacterShowsLevelAndUnlocksAtItsBestScore()
    {
        GameScene scene = Start();
        Assert.Contains("Info=You need to reach level 25 to unlock.", scene.Do("tap Characters", "wait 1.2", "tap Character1"));
        scene.Do("tap OK", "tap CharacterHome", "wait 1.2", "tap Play");
        // Each Flag touch clears a level. After 24 touches the best score is 24 and id 100 is
        // still locked; the 25th reaches level 25, unlocking and selecting id 100, while id 101
        // stays locked.
        for (int level = 1; level < 25; level++)
            scene.Do("touch Flag");
        Assert.Equal(24, Save.GetHighestScore());
        Assert.False(Save.IsCharacterUnlocked(100));

        scene.Do("touch Flag");
        Assert.True(Save.IsCharacterUnlocked(100));
        Assert.Equal(100, Save.GetCurrentCharacter());
        Assert.False(Save.IsCharacterUnlocked(101));
        Assert.Contains("  Character1 Unlocked *\n", scene.Do("touch Box side", "wait 1", "tap Home", "wait 1.2", "tap Characters", "wait 1.2"));
    }

    [Fact]
    public void SecretGiftIsOfferedAfterEnoughDeathsAndClaimed()
    {
        // A saved TotalDeadCount of 3 plus one death still offers no gift. The second death, after
        // Retry, shows [Gift], and claiming it unlocks and selects id 400.
        GameScene scene = Start("{\"TotalDeadCount\":3}");
        Assert.Contains("Info=It's a secret gift.", scene.Do("tap Characters", "wait 1.2", "tap Character18"));
        scene.Do("tap OK", "tap CharacterHome", "wait 1.2", "tap Play");
        Assert.DoesNotContain("[Gift]", scene.Do("touch Spike", "wait 1"));

        string screen = scene.Do("tap Retry", "touch Spike", "wait 1");
        Assert.Contains("[Gift]", screen);
        screen = scene.Do("tap Gift");
        Assert.Contains("[Gift off]", screen);
        Assert.True(Save.IsCharacterUnlocked(400));
        Assert.Equal(400, Save.GetCurrentCharacter());
        Assert.Contains("  Character18 Unlocked", scene.Do("tap Home", "wait 1.2", "tap Characters", "wait 1.2"));
    }

    [Fact]
    public void LockStatesShowWhatIsStillNeeded()
    {
        // Values show progress per id: 300 at 2 leaves Lock_Ads 3 of 5, and 301 at 5 is Unlocked.
        // 400 at 9 still shows Lock_Gift, so this count alone does not grant the gift.
        GameScene scene = Start("{\"CharacterUnlockData\":{\"300\":2,\"301\":5,\"400\":9}}");
        string screen = scene.Do("tap Characters", "wait 1.2");
        Assert.Contains("  Character0 Unlocked *\n", screen);
        Assert.Contains("  Character14 Lock_Ads 3\n", screen);
        Assert.Contains("  Character15 Unlocked\n", screen);
        Assert.Contains("  Character18 Lock_Gift\n", screen);
        Assert.Contains("  Character3 Lock_Score 100\n", screen);
    }

    [Fact]
    public void AdsManagerRequestsShowsVideosAndInterstitials()
    {
        GameScene scene = Start();
        // NoAds empties both buffers. With fill back on, nothing is ready after 5 s, but both
        // kinds are ready after 10 s.
        NoAds();
        Fyber.NoFill = false;
        scene.Do("wait 5");
        Assert.False(Ads.IsVideoAvaiable() || Ads.IsInterstitialAvaiable());

        scene.Do("wait 5");
        Assert.True(Ads.IsVideoAvaiable() && Ads.IsInterstitialAvaiable());
        // Starting from UserCancel proves the callback ran when None is seen. A failed playback
        // reports UserCancel instead; either way watching has ended and a video is ready again at
        // once.
        AdsManager.AdsVideoEndError result = AdsManager.AdsVideoEndError.UserCancel;
        Assert.True(Ads.ShowVideo(r => result = r));
        Assert.Equal(AdsManager.AdsVideoEndError.None, result);
        Assert.False(Ads.IsWatchingVideoAds());
        Assert.True(Ads.IsVideoAvaiable());

        Fyber.PlaybackError = true;
        Assert.True(Ads.ShowVideo(r => result = r));
        Assert.Equal(AdsManager.AdsVideoEndError.UserCancel, result);
        Assert.False(Ads.IsWatchingVideoAds());
        Assert.True(Ads.IsVideoAvaiable());
        Assert.True(Ads.ShowInterstitial());
    }

    [Fact]
    public void SceneEffectsCloudsFpsAndOutline()
    {
        GameScene scene = Start();
        // The label gives a frame time to one decimal and 30 fps. The outline samples the gameplay
        // camera's render texture with thickness 6.
        Assert.Matches(@"fps label: \d+\.\d ms \(30 fps\)", scene.Do("wait 1"));
        Material outline = Object.FindObjectOfType<OutlinePostEffect>().OutlineMaterial;
        Assert.Same(GameplayCamera.I.rt, outline.GetTexture("_OutlineSource"));
        Assert.Equal(6f, outline.GetFloat("_LineThicknessX"));

        float firstX = 0f;
        // Polls up to 30 s for a cloud, with 0 meaning none yet. The cloud appears 4 to 5 units
        // off centre as the only one, and is nearer the centre a second later.
        for (int second = 0; second < 30 && firstX == 0f; second++)
        {
            scene.Do("wait 1");
            firstX = Object.FindObjectsOfType<SpriteRenderer>().FirstOrDefault(s => s.name == "Cloud(Clone)")?.transform.position.x ?? 0f;
        }
        Assert.InRange(System.Math.Abs(firstX), 4f, 5f);
        Assert.Contains("clouds: 1", scene.Describe());
        scene.Do("wait 1");
        Transform cloud = Object.FindObjectsOfType<SpriteRenderer>().First(s => s.name == "Cloud(Clone)").transform;
        Assert.True(System.Math.Abs(cloud.position.x) < System.Math.Abs(firstX));
    }

    [Fact]
    public void InfoPopupShowsMessageAndCloses()
    {
        GameScene scene = Start();
        // Character19 also gives the secret-gift popup, and OK closes it with a MENU_CLICK.
        Assert.Contains("PopupInfo: Info=It's a secret gift. [OK]", scene.Do("tap Characters", "wait 1.2", "tap Character19"));
        string screen = scene.Do("tap OK");
        Assert.DoesNotContain("PopupInfo", screen);
        Assert.Contains("sounds: MENU_CLICK", screen);
    }
}
