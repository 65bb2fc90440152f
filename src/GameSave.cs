/*
 * Keeps the player's persistent progress in one GameSaveData: money, best score, chosen character
 * and flag, death count, sound flags and per-item unlock progress. It is registered with
 * SaveGameManager under "gamedata". SetData rebuilds the data from JSON and adds an unlock entry
 * for every configured character and flag, and GetData hands the same object back for saving. The
 * unlock dictionaries map an item id to its progress, with -1 meaning unlocked. Setters that
 * change score or money call straight into GameMenu to refresh labels, so GameMenu must exist when
 * they run.
 */
using System;

public class GameSave : Singleton<GameSave>, ISaveData
{
    [Serializable]
    public class GameSaveData
    {
        [Serializable]
        public class UnlockDataDictionary : com.spacepuppy.Collections.SerializableDictionaryBase<int, int> { }

        public int Money;
        public int HighestScore;
        public int CurrentCharacter;
        public int CurrentFlag;
        public int TotalDeadCount;
        /// <summary>
        /// Sound and SFX start true, so a fresh save has sound on.
        /// </summary>
        public bool Sound = true;
        public bool SFX = true;
        public UnlockDataDictionary CharacterUnlockData = new UnlockDataDictionary();
        public UnlockDataDictionary FlagUnlockData = new UnlockDataDictionary();
    }

    private GameSaveData mData;

    public bool SFXStatus
    {
        get { return mData.SFX; }
        set { mData.SFX = value; }
    }

    public int IncreaseDeadCount()
    {
        // The prefix increment returns the new total, so the first death returns 1.
        ++mData.TotalDeadCount;
        return mData.TotalDeadCount;
    }

    public int GetCurrentCharacter()
    {
        return mData.CurrentCharacter;
    }

    public void SetCurrentCharacter(int newId)
    {
        mData.CurrentCharacter = newId;
    }

    public int GetCurrentFlag()
    {
        return mData.CurrentFlag;
    }

    public void SetCurrentFlag(int newId)
    {
        mData.CurrentFlag = newId;
    }

    public int GetHighestScore()
    {
        return mData.HighestScore;
    }

    public void SetHighestScore(int newScore)
    {
        // Only a strictly higher score is stored. Ties and lower scores skip the unlock checks but
        // still update the current score label at the end.
        if(mData.HighestScore < newScore)
        {
            mData.HighestScore = newScore;
            SingletonMono<GameMenu>.I.UpdateHighestScore();

            //check unlockable character
            var characterConfigList = ItemConfig.sCharacterConfig;
            // Because of the break, each list unlocks at most one qualifying entry per call. For
            // example, with best 50 and new score 80, a still-locked Lock_Score character with
            // LockValue 70 is unlocked, made the current character, and the character menu is
            // refreshed.
            foreach (var characterConfig in characterConfigList)
            {
                if (characterConfig.LockType != cBaseItem.eLockType.Lock_Score || Singleton<GameSave>.I.IsCharacterUnlocked(characterConfig.ItemId))
                    continue;

                if (characterConfig.LockValue <= newScore)
                {
                    if(characterConfig.ItemType == cBaseItem.eItemType.Character)
                    {
                        // 99999 is passed as progress. SetCharacterUnlockedData turns it into -1
                        // when it is at least the item's LockValue.
                        Singleton<GameSave>.I.SetCharacterUnlockedData(characterConfig.ItemId, 99999);
                        Singleton<GameSave>.I.SetCurrentCharacter(characterConfig.ItemId);
                        SingletonMono<GameMenu>.I.SubCharacterMenu.UpdateUI();
                    }
                    else
                    {
                        Singleton<GameSave>.I.SetFlagUnlockedData(characterConfig.ItemId, 99999);
                        Singleton<GameSave>.I.SetCurrentFlag(characterConfig.ItemId);
                        SingletonMono<GameMenu>.I.SubFlagMenu.UpdateUI();
                    }
                    break;
                }
            }

            //check unlockable flag
            var flagConfigList = ItemConfig.sFlagConfig;
            // The flag list is checked the same way, and each entry's ItemType picks which
            // dictionary and current selection get updated.
            foreach (var flagConfig in flagConfigList)
            {
                if (flagConfig.LockType != cBaseItem.eLockType.Lock_Score || Singleton<GameSave>.I.IsFlagUnlocked(flagConfig.ItemId))
                    continue;

                if (flagConfig.LockValue <= newScore)
                {
                    if (flagConfig.ItemType == cBaseItem.eItemType.Character)
                    {
                        Singleton<GameSave>.I.SetCharacterUnlockedData(flagConfig.ItemId, 99999);
                        Singleton<GameSave>.I.SetCurrentCharacter(flagConfig.ItemId);
                        SingletonMono<GameMenu>.I.SubCharacterMenu.UpdateUI();
                    }
                    else
                    {
                        Singleton<GameSave>.I.SetFlagUnlockedData(flagConfig.ItemId, 99999);
                        Singleton<GameSave>.I.SetCurrentFlag(flagConfig.ItemId);
                        SingletonMono<GameMenu>.I.SubFlagMenu.UpdateUI();
                    }
                    break;
                }
            }
        }

        SingletonMono<GameMenu>.I.UpdateCurrentScore(newScore);
    }

    public int GetCurrentMoney()
    {
        return mData.Money;
    }

    /// <summary>
    /// AddMoney and UseMoney both refresh every money label through GameMenu.UpdateGold.
    /// </summary>
    public void AddMoney(int amount)
    {
        mData.Money += amount;
        SingletonMono<GameMenu>.I.UpdateGold();
    }

    public void UseMoney(int amount)
    {
        mData.Money -= amount;
        SingletonMono<GameMenu>.I.UpdateGold();
    }

    public bool IsCharacterUnlocked(int id)
    {
        // Indexes the dictionary directly, relying on SetData having added an entry for every
        // configured id.
        return mData.CharacterUnlockData[id] == -1;
    }

    public int GetCharacterUnlockedData(int id)
    {
        return mData.CharacterUnlockData[id];
    }

    public bool SetCharacterUnlockedData(int id, int newValue)
    {
        // Stores the progress, then replaces it with -1 and returns true once it reaches
        // LockValue. For example, with LockValue 500, 300 is kept and false returned, while 600
        // becomes -1 and true is returned.
        mData.CharacterUnlockData[id] = newValue;
        if (mData.CharacterUnlockData[id] >= ItemConfig.GetCharacterData(id).LockValue)
        {
            mData.CharacterUnlockData[id] = -1;
            return true;
        }
        return false;
    }

    public bool IsFlagUnlocked(int id)
    {
        return mData.FlagUnlockData[id] == -1;
    }

    public int GetFlagUnlockedData(int id)
    {
        return mData.FlagUnlockData[id];
    }

    public bool SetFlagUnlockedData(int id, int newValue)
    {
        // Same rule as SetCharacterUnlockedData, applied to the flag dictionary and the flag's
        // LockValue.
        mData.FlagUnlockData[id] = newValue;
        if (mData.FlagUnlockData[id] >= ItemConfig.GetFlagData(id).LockValue)
        {
            mData.FlagUnlockData[id] = -1;
            return true;
        }
        return false;
    }

    public object GetData()
    {
        return mData;
    }

    public void RegisterSaveData()
    {
        SaveGameManager.Instance.RegisterMandatoryData("gamedata", this);
    }

    public void SetData(string data)
    {
        // Null, empty, or JSON that parses to null all fall back to a new default GameSaveData.
        if (data == null || data == string.Empty)
        {
            mData = null;
        } else
        {
            mData = UnityEngine.JsonUtility.FromJson<GameSaveData>(data);
        }

        if (mData == null)
            mData = new GameSaveData();

        // Ensures every configured character has an entry. A new id starts at -1 when its LockType
        // is the enum's default value, otherwise at 0. Stored progress that already meets
        // LockValue becomes -1, except for gift-locked items, which keep their stored value. For
        // example, stored 120 on a score lock with LockValue 100 becomes -1.
        var characterConfigList = ItemConfig.sCharacterConfig;
        foreach(var characterConfig in characterConfigList)
        {
            if(!mData.CharacterUnlockData.ContainsKey(characterConfig.ItemId))
            {
                mData.CharacterUnlockData[characterConfig.ItemId] = characterConfig.LockType == default(cBaseItem.eLockType) ? -1 : 0;
            } else if(mData.CharacterUnlockData[characterConfig.ItemId] >= characterConfig.LockValue
                && characterConfig.LockType != cBaseItem.eLockType.Lock_Gift)
            {
                mData.CharacterUnlockData[characterConfig.ItemId] = -1;
            }
        }

        var flagConfigList = ItemConfig.sFlagConfig;
        // Flags get the same treatment in their own dictionary.
        foreach (var flagConfig in flagConfigList)
        {
            if (!mData.FlagUnlockData.ContainsKey(flagConfig.ItemId))
            {
                mData.FlagUnlockData[flagConfig.ItemId] = flagConfig.LockType == default(cBaseItem.eLockType) ? -1 : 0;
            }
            else if (mData.FlagUnlockData[flagConfig.ItemId] >= flagConfig.LockValue
                && flagConfig.LockType != cBaseItem.eLockType.Lock_Gift)
            {
                mData.FlagUnlockData[flagConfig.ItemId] = -1;
            }
        }
    }
}
