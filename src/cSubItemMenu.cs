/*
 * Drives a scrollable shop grid of cBaseItem slots for either characters or flags, chosen by
 * ItemName. UpdateUI binds a set of GameSave delegates for that kind and fills one slot per config
 * entry in list order. SelectItem handles taps. A locked item is handled according to its lock
 * type, an unlocked item becomes current with a looping pulse, and tapping the pulsing current
 * item again starts the enter effect. The delegates are null until UpdateUI succeeds, so it must
 * run before SelectItem, which is the order Start uses.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class cSubItemMenu : cBaseMenu
{
    public Text MoneyText;
    public Button HomeButton;

    public cBaseItem[] ItemInfos;
    public string ItemName = string.Empty;

    /// <summary>
    /// These five delegates point at either the character or the flag methods of GameSave and are
    /// rebound on every UpdateUI.
    /// </summary>
    Action<int> mSetCurrentItem = null;
    Func<int, bool> mIsItemUnlock = null;
    Func<int, int> mGetUnlockedData = null;
    Func<int> mGetCurrentId = null;
    Func<int, int, bool> mSetUnlockedData = null;
    /// <summary>
    /// The slot of the current item; it is set by UpdateUI from the saved id and by SelectItem on a
    /// tap.
    /// </summary>
    cBaseItem mCurrentItem = null;

    /// <summary>
    /// The looping scale pulse on mCurrentItem; when it is non-null, a pulse is running.
    /// </summary>
    Sequence mEffect = null;

    void Start()
    {
        for (int i = 0; i < ItemInfos.Length; ++i)
        {
            // Copying the slot into a local gives each listener its own item instead of sharing
            // the loop variable.
            cBaseItem info = ItemInfos[i];
            info.SelectButton.onClick.AddListener(() => { SelectItem(info); });
            // All slots start hidden, and UpdateUI shows only as many as the chosen list has
            // entries.
            ItemInfos[i].gameObject.SetActive(false);
        }

        UpdateUI();

        // Starts the pulse on the saved current item found by UpdateUI.
        SelectItem(mCurrentItem);
    }

    public void UpdateUI()
    {
        List<ItemConfig> configs = null;

        // An empty name leaves the delegates unbound, so SelectItem cannot run for this menu.
        if(ItemName == string.Empty)
        {
            Debug.LogError("Need to set menu name");
			return;
        }
		else if(ItemName == "Character")
        {
            configs = ItemConfig.sCharacterConfig;
            mIsItemUnlock = Singleton<GameSave>.I.IsCharacterUnlocked;
            mGetUnlockedData = Singleton<GameSave>.I.GetCharacterUnlockedData;
            mSetCurrentItem = Singleton<GameSave>.I.SetCurrentCharacter;
            mGetCurrentId = Singleton<GameSave>.I.GetCurrentCharacter;
            mSetUnlockedData = Singleton<GameSave>.I.SetCharacterUnlockedData;
        }
        else
        {
            configs = ItemConfig.sFlagConfig;
            mIsItemUnlock = Singleton<GameSave>.I.IsFlagUnlocked;
            mGetUnlockedData = Singleton<GameSave>.I.GetFlagUnlockedData;
            mSetCurrentItem = Singleton<GameSave>.I.SetCurrentFlag;
            mGetCurrentId = Singleton<GameSave>.I.GetCurrentFlag;
            mSetUnlockedData = Singleton<GameSave>.I.SetFlagUnlockedData;
        }

        int itemCount = 0;
        // Slot index follows list order, so ItemInfos needs at least as many slots as the chosen
        // list has entries.
        foreach (ItemConfig data in configs)
        {
            ItemInfos[itemCount].gameObject.SetActive(true);
            ItemInfos[itemCount].SetData(data);

            if (mIsItemUnlock(data.ItemId) == true)
            {
                // The unlocked visual is element 0, and its Image receives the item's menu sprite.
                ItemInfos[itemCount].ShowType(cBaseItem.eLockType.Unlocked);
                ItemInfos[itemCount].ItemLocks[0].GetComponent<Image>().sprite = Resources.Load<Sprite>(data.UIDataPath);
                ItemInfos[itemCount].LockText.text = string.Empty;

                if (mGetCurrentId() == data.ItemId)
                {
                    // A current item set elsewhere while a pulse runs takes the pulse over.
                    if (mEffect != null && mCurrentItem != ItemInfos[itemCount])
                        SelectItem(ItemInfos[itemCount]);
                    mCurrentItem = ItemInfos[itemCount];
                }
            }
            else
            {
                // Shows the lock visual for the lock type and the remaining amount, LockValue
                // minus progress; a Lock_Money item at 50 with 0 progress shows 50, and gift locks
                // show nothing.
                ItemInfos[itemCount].ShowType(data.LockType);
                ItemInfos[itemCount].LockText.text =
                    (data.LockType != cBaseItem.eLockType.Lock_Gift)
                        ? (data.LockValue - mGetUnlockedData(data.ItemId)).ToString()
                        : string.Empty;
            }

            itemCount++;
        }
	}

    void SelectItem(cBaseItem item)
	{
        // A second tap on the pulsing current item starts the enter effect once and then enters
        // the main sub-menu; while the effect is active, taps do nothing.
        if(mEffect != null && mCurrentItem == item)
        {
            if (SingletonMono<GameMenu>.I.IsEnterEffectActive() == false)
            {
                SingletonMono<GameMenu>.I.TriggerEnterEffect(() =>
                {
                    SingletonMono<GameMenu>.I.EnterSubMainMenu();
                });
            }
			return;
        }

        ItemConfig data = item.GetData();

        // A locked item never becomes current here; each case either reports the requirement or
        // adds progress and refreshes the grid.
        if(mIsItemUnlock(data.ItemId) == false)
		{
			switch(data.LockType)
            {
                case cBaseItem.eLockType.Lock_Score:
                    {
                        SingletonMono<GameMenu>.I.ShopPopupInfo(
                            string.Format("You need to reach level {0} to unlock.", data.LockValue));
                        break;
                    }
                case cBaseItem.eLockType.Lock_Money:
                    {
                        // Spends exactly LockValue gold and stores LockValue as progress, so the
                        // shown remainder drops to 0.
                        if(Singleton<GameSave>.I.GetCurrentMoney() >= data.LockValue)
						{
							Singleton<GameSave>.I.UseMoney(data.LockValue);
                            mSetUnlockedData(data.ItemId, data.LockValue);
                            UpdateUI();
						}
						else
						{
                            SingletonMono<GameMenu>.I.ShopPopupInfo(
                                string.Format("You need {0} golds to unlock.", data.LockValue));
                        }
                        break;
                    }
                case cBaseItem.eLockType.Lock_Ads:
                    {
						if(SingletonMono<AdsManager>.Instance.IsVideoAvaiable() == true)
                        {
                            // The callback adds one to the saved progress for each finished video
                            // and redraws the grid, so 5 videos cover a LockValue of 5.
                            SingletonMono<AdsManager>.Instance.ShowVideo(delegate
                            {
                                int unlockNumber = mGetUnlockedData(data.ItemId);
                                unlockNumber++;
                                mSetUnlockedData(data.ItemId, unlockNumber);
                                UpdateUI();
                            });
                        }
                        else
                        {
                            SingletonMono<GameMenu>.I.ShopPopupInfo("No Ads available. Please recheck your internet or wait for a while.");
                        }
                        break;
                    }
                case cBaseItem.eLockType.Lock_Gift:
                    {
                        SingletonMono<GameMenu>.I.ShopPopupInfo("It's a secret gift.");
                        break;
                    }
            }

            return;
        }
        if(mEffect != null)
        {
            // Stops the old pulse and returns the old slot to normal scale, so it does not stay
            // enlarged.
            mEffect.Kill();
            mEffect = null;

            mCurrentItem.ItemLocks[0].transform.parent.localScale = Vector3.one;
        }


        mCurrentItem = item;
        // Saves the choice at once, so the next UpdateUI finds this item as current.
        mSetCurrentItem(item.GetData().ItemId);

        mEffect = DOTween.Sequence();
        mEffect.Append(mCurrentItem.ItemLocks[0].transform.parent.DOScale(GameConfig.ScaleEffectMax, GameConfig.ScaleEffectTime));
        mEffect.Append(mCurrentItem.ItemLocks[0].transform.parent.DOScale(GameConfig.ScaleEffectMin, GameConfig.ScaleEffectTime));
        // Scales the parent of the unlocked visual up to ScaleEffectMax and back down to
        // ScaleEffectMin, each step lasting ScaleEffectTime; SetLoops(-1) repeats this until it is
        // killed.
        mEffect.SetLoops(-1);
    }
}
