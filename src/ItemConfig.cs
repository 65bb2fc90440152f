/*
 * Builds two static tables of shop items in memory, one for characters and one for flags, each
 * entry pairing an id with a lock rule and two resource paths. Both lists stay null until Init
 * runs, so Init must come before either lookup and before any menu reads the lists. Calling Init
 * again replaces both lists with new ones. GetCharacterData and GetFlagData search their own list
 * by ItemId. In the character list, ids are grouped in hundreds by lock kind: 0 free, 1xx score,
 * 2xx money, 3xx ads, 4xx gift.
 */
using System.Collections.Generic;

public class ItemConfig
{
    /// <summary>
    /// Filled only by Init, and entries keep the order in which they are added; the item menu
    /// relies on that order to fill its slots.
    /// </summary>
    public static List<ItemConfig> sCharacterConfig = null;
    /// <summary>
    /// Flag counterpart of sCharacterConfig; also null before Init, so reading it earlier throws.
    /// </summary>
    public static List<ItemConfig> sFlagConfig = null;

    /// <summary>
    /// Key for lookups. It is unique within each list, but the same numbers (0, 100, 200 to 207)
    /// appear in both lists, so the item type decides which list to search.
    /// </summary>
    public int ItemId;
    /// <summary>
    /// Always matches the list the entry is in, and the dead menu uses it to choose between
    /// character and flag save calls.
    /// </summary>
    public cBaseItem.eItemType ItemType;
    /// <summary>
    /// Decides how LockValue is read and which lock visual a slot shows while the save reports the
    /// item as locked.
    /// </summary>
    public cBaseItem.eLockType LockType;
    /// <summary>
    /// Resources path of the menu sprite, loaded with Resources.Load&lt;Sprite&gt; by the item menu
    /// and by the dead menu's gift icon.
    /// </summary>
    public string UIDataPath;
    /// <summary>
    /// Resources path of the gameplay asset, kept separate from the menu sprite path.
    /// </summary>
    public string GameplayDataPath;
    /// <summary>
    /// Threshold for the lock: the gold price for Lock_Money, the number of completed videos for
    /// Lock_Ads, and the number quoted in the level message for Lock_Score. The item menu shows
    /// LockValue minus saved progress, so 25 with 10 progress shows 15.
    /// </summary>
    public int LockValue;

    /// <summary>
    /// Creates every entry in a fixed order with a single reused local; each block allocates a new
    /// ItemConfig before setting fields, so the list never holds the same object twice.
    /// </summary>
    static public void Init()
    {
        sCharacterConfig = new List<ItemConfig>();

        // Reassigned before each entry; it only carries the id into ItemId.
        int id = 0;

        ItemConfig Config;

        // The one character that needs no unlock: its type is Unlocked and its LockValue is 0.
        id = 0;
        Config = new ItemConfig();
        Config.ItemId = id;
        Config.ItemType = cBaseItem.eItemType.Character;
        Config.LockType = cBaseItem.eLockType.Unlocked;
        Config.UIDataPath = "Character/Hero 1";
        Config.GameplayDataPath = "Prefab/Character/Chicken";
        Config.LockValue = 0;

        sCharacterConfig.Add(Config);

        // Score-locked characters 100 to 102 have thresholds of 25, 50 and 100, rising with the
        // id.
        id = 100;
        Config = new ItemConfig();
        Config.ItemId = id;
        Config.ItemType = cBaseItem.eItemType.Character;
        Config.LockType = cBaseItem.eLockType.Lock_Score;
        Config.UIDataPath = "Character/Hero2a";
        Config.GameplayDataPath = "Prefab/Character/Cat";
        Config.LockValue = 25;

        sCharacterConfig.Add(Config);

        id = 101;
        Config = new ItemConfig();
        Config.ItemId = id;
        Config.ItemType = cBaseItem.eItemType.Character;
        Config.LockType = cBaseItem.eLockType.Lock_Score;
        Config.UIDataPath = "Character/Khongchan/Bear";
        Config.GameplayDataPath = "Prefab/Character/Bear";
        Config.LockValue = 50;

        sCharacterConfig.Add(Config);

        id = 102;
        Config = new ItemConfig();
        Config.ItemId = id;
        Config.ItemType = cBaseItem.eItemType.Character;
        Config.LockType = cBaseItem.eLockType.Lock_Score;
        Config.UIDataPath = "Character/Khongchan/lego";
        Config.GameplayDataPath = "Prefab/Character/Lego";
        Config.LockValue = 100;

        sCharacterConfig.Add(Config);

        // By gold
        id = 200;
        // Each of the ten money characters, 200 to 209, costs 50. A purchase spends 50 gold and
        // stores 50 as progress, so the shown remainder becomes 50 minus 50, which is 0.
        Config = new ItemConfig();
        Config.ItemId = id;
        Config.ItemType = cBaseItem.eItemType.Character;
        Config.LockType = cBaseItem.eLockType.Lock_Money;
        Config.UIDataPath = "Character/Hero3";
        Config.GameplayDataPath = "Prefab/Character/Robot";
        Config.LockValue = 50;
        sCharacterConfig.Add(Config);

        id = 201;
        Config = new ItemConfig();
        Config.ItemId = id;
        Config.ItemType = cBaseItem.eItemType.Character;
        Config.LockType = cBaseItem.eLockType.Lock_Money;
        Config.UIDataPath = "Character/Hero4";
        Config.GameplayDataPath = "Prefab/Character/Thungrac";
        Config.LockValue = 50;
        sCharacterConfig.Add(Config);

        id = 202;
        Config = new ItemConfig();
        Config.ItemId = id;
        Config.ItemType = cBaseItem.eItemType.Character;
        Config.LockType = cBaseItem.eLockType.Lock_Money;
        Config.UIDataPath = "Character/Khongchan/meohong";
        Config.GameplayDataPath = "Prefab/Character/CatHong";
        Config.LockValue = 50;
        sCharacterConfig.Add(Config);

        id = 203;
        Config = new ItemConfig();
        Config.ItemId = id;
        Config.ItemType = cBaseItem.eItemType.Character;
        Config.LockType = cBaseItem.eLockType.Lock_Money;
        Config.UIDataPath = "Character/Khongchan/ong";
        Config.GameplayDataPath = "Prefab/Character/Ong";
        Config.LockValue = 50;
        sCharacterConfig.Add(Config);

        id = 204;
        Config = new ItemConfig();
        Config.ItemId = id;
        Config.ItemType = cBaseItem.eItemType.Character;
        Config.LockType = cBaseItem.eLockType.Lock_Money;
        Config.UIDataPath = "Character/Khongchan/Robot2";
        Config.GameplayDataPath = "Prefab/Character/Robot1";
        Config.LockValue = 50;
        sCharacterConfig.Add(Config);

        id = 205;
        Config = new ItemConfig();
        Config.ItemId = id;
        Config.ItemType = cBaseItem.eItemType.Character;
        Config.LockType = cBaseItem.eLockType.Lock_Money;
        Config.UIDataPath = "Character/Khongchan/Samorai";
        Config.GameplayDataPath = "Prefab/Character/Samorai";
        Config.LockValue = 50;
        sCharacterConfig.Add(Config);

        id = 206;
        Config = new ItemConfig();
        Config.ItemId = id;
        Config.ItemType = cBaseItem.eItemType.Character;
        Config.LockType = cBaseItem.eLockType.Lock_Money;
        Config.UIDataPath = "Character/Khongchan/shit";
        Config.GameplayDataPath = "Prefab/Character/Shit";
        Config.LockValue = 50;
        sCharacterConfig.Add(Config);

        id = 207;
        Config = new ItemConfig();
        Config.ItemId = id;
        Config.ItemType = cBaseItem.eItemType.Character;
        Config.LockType = cBaseItem.eLockType.Lock_Money;
        Config.UIDataPath = "Character/Khongchan/Tao";
        Config.GameplayDataPath = "Prefab/Character/Apple";
        Config.LockValue = 50;
        sCharacterConfig.Add(Config);

        id = 208;
        Config = new ItemConfig();
        Config.ItemId = id;
        Config.ItemType = cBaseItem.eItemType.Character;
        Config.LockType = cBaseItem.eLockType.Lock_Money;
        Config.UIDataPath = "Character/Khongchan/Tho";
        Config.GameplayDataPath = "Prefab/Character/Tho";
        Config.LockValue = 50;
        sCharacterConfig.Add(Config);

        id = 209;
        Config = new ItemConfig();
        Config.ItemId = id;
        Config.ItemType = cBaseItem.eItemType.Character;
        Config.LockType = cBaseItem.eLockType.Lock_Money;
        Config.UIDataPath = "Character/Khongchan/vuong";
        Config.GameplayDataPath = "Prefab/Character/vuong";
        Config.LockValue = 50;
        sCharacterConfig.Add(Config);

        // By Ads
        id = 300;
        // Each of the four ad characters, 300 to 303, needs 5 completed videos. Every finished
        // video adds one to the saved progress, so after 2 videos the slot shows 3.
        Config = new ItemConfig();
        Config.ItemId = id;
        Config.ItemType = cBaseItem.eItemType.Character;
        Config.LockType = cBaseItem.eLockType.Lock_Ads;
        Config.UIDataPath = "Character/Hero5";
        Config.GameplayDataPath = "Prefab/Character/Fox";
        Config.LockValue = 5;

        sCharacterConfig.Add(Config);

        id = 301;
        Config = new ItemConfig();
        Config.ItemId = id;
        Config.ItemType = cBaseItem.eItemType.Character;
        Config.LockType = cBaseItem.eLockType.Lock_Ads;
        Config.UIDataPath = "Character/Khongchan/Dau";
        Config.GameplayDataPath = "Prefab/Character/Dau";
        Config.LockValue = 5;

        sCharacterConfig.Add(Config);

        id = 302;
        Config = new ItemConfig();
        Config.ItemId = id;
        Config.ItemType = cBaseItem.eItemType.Character;
        Config.LockType = cBaseItem.eLockType.Lock_Ads;
        Config.UIDataPath = "Character/Khongchan/duck";
        Config.GameplayDataPath = "Prefab/Character/Duck";
        Config.LockValue = 5;

        sCharacterConfig.Add(Config);

        id = 303;
        Config = new ItemConfig();
        Config.ItemId = id;
        Config.ItemType = cBaseItem.eItemType.Character;
        Config.LockType = cBaseItem.eLockType.Lock_Ads;
        Config.UIDataPath = "Character/Khongchan/Ech";
        Config.GameplayDataPath = "Prefab/Character/Ech";
        Config.LockValue = 5;

        sCharacterConfig.Add(Config);
        // By Secret
        id = 400;
        // Gift-locked entries show no remaining count, and clicking one only opens a message. They
        // are unlocked through the dead menu's gift path, which writes unlock data for the id.
        Config = new ItemConfig();
        Config.ItemId = id;
        Config.ItemType = cBaseItem.eItemType.Character;
        Config.LockType = cBaseItem.eLockType.Lock_Gift;
        Config.UIDataPath = "Character/Hero7";
        Config.GameplayDataPath = "Prefab/Character/ChickenColor";
        Config.LockValue = 5;

        sCharacterConfig.Add(Config);

        id = 401;
        Config = new ItemConfig();
        Config.ItemId = id;
        Config.ItemType = cBaseItem.eItemType.Character;
        Config.LockType = cBaseItem.eLockType.Lock_Gift;
        Config.UIDataPath = "Character/Khongchan/Gameboy";
        Config.GameplayDataPath = "Prefab/Character/Gameboy";
        Config.LockValue = 50;

        sCharacterConfig.Add(Config);

        // Flag
        sFlagConfig = new List<ItemConfig>();

        // Every flag carries LockType Unlocked. Whether a flag is usable still depends on the
        // save's flag unlock check, which the item menu reads instead of this field.
        id = 0;
        Config = new ItemConfig();
        Config.ItemId = id;
        Config.ItemType = cBaseItem.eItemType.Flag;
        Config.LockType = cBaseItem.eLockType.Unlocked;
        Config.UIDataPath = "UI/Cocaro";
        Config.GameplayDataPath = "Flag/_Cocaro";
        Config.LockValue = 0;

        sFlagConfig.Add(Config);

        // Flag ids reuse the character numbering, but GetFlagData(100) and GetCharacterData(100)
        // return different entries.
        id = 100;
        Config = new ItemConfig();
        Config.ItemId = id;
        Config.ItemType = cBaseItem.eItemType.Flag;
        Config.LockType = cBaseItem.eLockType.Unlocked;
        Config.UIDataPath = "UI/CoDen";
        Config.GameplayDataPath = "Flag/_Coden";
        Config.LockValue = 50;

        sFlagConfig.Add(Config);
        id = 200;
        Config = new ItemConfig();
        Config.ItemId = id;
        Config.ItemType = cBaseItem.eItemType.Flag;
        Config.LockType = cBaseItem.eLockType.Unlocked;
        Config.UIDataPath = "UI/CoHong";
        Config.GameplayDataPath = "Flag/_CoHong";
        Config.LockValue = 50;

        sFlagConfig.Add(Config);

        id = 201;
        Config = new ItemConfig();
        Config.ItemId = id;
        Config.ItemType = cBaseItem.eItemType.Flag;
        Config.LockType = cBaseItem.eLockType.Unlocked;
        Config.UIDataPath = "UI/CoXanh";
        Config.GameplayDataPath = "Flag/_CoXanh";
        Config.LockValue = 50;

        sFlagConfig.Add(Config);

        id = 202;
        Config = new ItemConfig();
        Config.ItemId = id;
        Config.ItemType = cBaseItem.eItemType.Flag;
        Config.LockType = cBaseItem.eLockType.Unlocked;
        Config.UIDataPath = "UI/brzil";
        Config.GameplayDataPath = "Flag/Br";
        Config.LockValue = 50;

        sFlagConfig.Add(Config);

        id = 203;
        Config = new ItemConfig();
        Config.ItemId = id;
        Config.ItemType = cBaseItem.eItemType.Flag;
        Config.LockType = cBaseItem.eLockType.Unlocked;
        Config.UIDataPath = "UI/china";
        Config.GameplayDataPath = "Flag/China";
        Config.LockValue = 50;

        sFlagConfig.Add(Config);

        id = 204;
        Config = new ItemConfig();
        Config.ItemId = id;
        Config.ItemType = cBaseItem.eItemType.Flag;
        Config.LockType = cBaseItem.eLockType.Unlocked;
        Config.UIDataPath = "UI/duc";
        Config.GameplayDataPath = "Flag/Duc";
        Config.LockValue = 50;

        sFlagConfig.Add(Config);

        id = 205;
        Config = new ItemConfig();
        Config.ItemId = id;
        Config.ItemType = cBaseItem.eItemType.Flag;
        Config.LockType = cBaseItem.eLockType.Unlocked;
        Config.UIDataPath = "UI/Japan";
        Config.GameplayDataPath = "Flag/Japan";
        Config.LockValue = 50;

        sFlagConfig.Add(Config);

        id = 206;
        Config = new ItemConfig();
        Config.ItemId = id;
        Config.ItemType = cBaseItem.eItemType.Flag;
        Config.LockType = cBaseItem.eLockType.Unlocked;
        Config.UIDataPath = "UI/US";
        Config.GameplayDataPath = "Flag/US";
        Config.LockValue = 50;

        sFlagConfig.Add(Config);

        id = 207;
        Config = new ItemConfig();
        Config.ItemId = id;
        Config.ItemType = cBaseItem.eItemType.Flag;
        Config.LockType = cBaseItem.eLockType.Unlocked;
        Config.UIDataPath = "UI/VN";
        Config.GameplayDataPath = "Flag/VN";
        Config.LockValue = 50;

        sFlagConfig.Add(Config);
    }

    /// <summary>
    /// Linear search returning the first match, or null when no id matches; for example,
    /// GetCharacterData(203) returns the eighth entry and GetCharacterData(5) returns null. Throws
    /// if Init has not run yet, because the list is still null.
    /// </summary>
    public static ItemConfig GetCharacterData(int id)
    {
        return sCharacterConfig.Find(x => x.ItemId == id);
    }

    /// <summary>
    /// Same search over the flag list, with null returned for an unknown id such as 1.
    /// </summary>
    public static ItemConfig GetFlagData(int id)
    {
        return sFlagConfig.Find(x => x.ItemId == id);
    }
}
