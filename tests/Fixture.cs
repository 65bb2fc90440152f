using System.IO;
using FyberPlugin;
using UnityEngine;
using Xunit;

static class Fixture
{
    public static GameSave Save => Singleton<GameSave>.I;
    public static AdsManager Ads => SingletonMono<AdsManager>.I;

    public static string NewFolder() => Path.Combine(Path.GetTempPath(), "hopper-tests", Path.GetRandomFileName());

    /// <summary>Where GameSave is written in the current save folder.</summary>
    public static string SaveFile => Path.Combine(Application.persistentDataPath, "gamedata.json");

    /// <summary>The example's scene past its opening fade, on a new save folder or one holding this save.</summary>
    public static GameScene Start(string saveJson = null, string folder = null)
    {
        GameScene scene = Load(saveJson, folder);
        scene.Wait(1.5f);
        return scene;
    }

    public static GameScene Load(string saveJson = null, string folder = null)
    {
        Application.persistentDataPath = folder ?? NewFolder();
        if (saveJson != null)
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(SaveFile, saveJson);
        }
        Fyber.NoFill = false;
        Fyber.PlaybackError = false;
        return GameScene.Load();
    }

    /// <summary>Runs the commands and returns what the screen then shows.</summary>
    public static string Do(this GameScene scene, params string[] commands)
    {
        foreach (string command in commands)
            Assert.True(scene.Run(command), command);
        return scene.Describe();
    }

    /// <summary>Leaves no video or interstitial buffered from an earlier scene: the network has none.</summary>
    public static void NoAds()
    {
        Fyber.NoFill = true;
        Ads.ShowVideo(null);
        Ads.ShowInterstitial();
    }
}
