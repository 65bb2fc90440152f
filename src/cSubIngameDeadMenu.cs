/*
 * End-of-run menu with result texts and buttons that can offer one gift item. OpenMenu hides the
 * gift button, and SetGift stores the item, shows the button and makes it clickable again.
 * Clicking loads the gift's sprite into the icon, disables the button, writes unlock data for the
 * gift's id, makes the gift current, and refreshes the matching item menu.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class cSubIngameDeadMenu : cBaseMenu
{
    public Text MoneyText;
    public Text ScoreText;
    public Text HighScoreText;
    public Button HomeButton;
    public Button AdsButton;
    public Button RetryButton;
    public Button GiftButton;

    public Image GiftIcon;
    ItemConfig mGiftItem;

	void Awake()
	{
        Action giveMeGift = () =>
        {
            // Disabled first, so each SetGift allows only one claim.
            GiftButton.interactable = false;
            GiftIcon.sprite = Resources.Load<Sprite>(mGiftItem.UIDataPath);
            // The item type chooses between the character and flag save calls and the menu to
            // refresh.
            if(mGiftItem.ItemType == cBaseItem.eItemType.Character)
            {
                Singleton<GameSave>.I.SetCharacterUnlockedData(mGiftItem.ItemId, 99999);
                Singleton<GameSave>.I.SetCurrentCharacter(mGiftItem.ItemId);
                SingletonMono<GameMenu>.I.SubCharacterMenu.UpdateUI();
            }
            else
            {
                Singleton<GameSave>.I.SetFlagUnlockedData(mGiftItem.ItemId, 99999);
                Singleton<GameSave>.I.SetCurrentFlag(mGiftItem.ItemId);
                SingletonMono<GameMenu>.I.SubFlagMenu.UpdateUI();
            }

            SingletonMono<SoundManager>.Instance.PlaySFX(SoundManager.SOUND_SFX.MENU_CLICK);
        };

        GiftButton.onClick.AddListener(() => { giveMeGift(); });
    }

    public override void OpenMenu()
    {
        base.OpenMenu();

        // Runs after the base open, so the gift button stays hidden until SetGift is called again.
        GiftButton.gameObject.SetActive(false);
    }

    public void SetGift(ItemConfig gift)
	{
        GiftButton.interactable = true;

        mGiftItem = gift;
        GiftButton.gameObject.SetActive(true);
    }
}
