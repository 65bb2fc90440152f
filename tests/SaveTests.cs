/*
 * Checks that an empty data folder gives default unlock states, and that values written by Save
 * survive a reset and come back through Load.
 */
using UnityEngine;
using Xunit;

// The engine stand-in is static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SaveTests
{
    [Fact]
    public void NoFileGivesDefaultsAndSavedProgressComesBack()
    {
        Application.persistentDataPath = Fixture.NewFolder();
        ItemConfig.Init();
        Singleton<GameSave>.I.RegisterSaveData();
        Singleton<SaveGameManager>.I.Load(true, true);

        var save = Singleton<GameSave>.I;
        Assert.Equal(-1, save.GetCharacterUnlockedData(0));
        Assert.All(ItemConfig.sFlagConfig, f => Assert.True(save.IsFlagUnlocked(f.ItemId)));
        // Only character 0 starts unlocked with -1; every other character starts at 0, while all
        // flags start unlocked.
        Assert.All(ItemConfig.sCharacterConfig.FindAll(c => c.ItemId != 0), c => Assert.Equal(0, save.GetCharacterUnlockedData(c.ItemId)));

        save.SetCharacterUnlockedData(300, 2);
        save.SetCurrentFlag(205);
        save.SFXStatus = false;
        SaveGameManager.Instance.Save(true, true);
        // SetData(null) puts defaults back, as SFXStatus returning to true shows, so the asserts
        // after Load pass only if the file was read.
        save.SetData(null);
        Assert.True(save.SFXStatus);

        SaveGameManager.Instance.Load(true, true);
        Assert.Equal(2, save.GetCharacterUnlockedData(300));
        Assert.Equal(205, save.GetCurrentFlag());
        Assert.False(save.SFXStatus);
    }
}
