/*
 * Drives the game's menu screens. Awake loads config and save data, wires every button, and opens
 * the main menu behind a full-screen transition. Button-driven menu switches go through
 * TriggerEnterEffect, which covers the screen with images, runs the switch callback once, then
 * spins and scales the images away. IsEnterEffectActive reads the first image to block clicks
 * while that runs. GameSave calls back into the Update methods so the score, high score and money
 * labels stay the same across sub-menus. Progress is saved when the app pauses, loses focus or
 * quits, but only after Awake has finished.
 */
using com.spacepuppy;
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class GameMenu : SingletonMono<GameMenu>
{
    public Image[] EnterMenuEffectObjects;
    public cMainMenu MainMenu;
    public cSubMainMenu SubMainMenu;
    public cSubSettingMenu SubSettingMenu;
    public cSubItemMenu SubCharacterMenu;
    public cSubItemMenu SubFlagMenu;
    public cIngameMenu IngameMenu;
    public cSubIngameActionMenu SubIngameActionMenu;
    public cSubIngameDeadMenu SubIngameDeadMenu;
    public cPopupOk PopupInfo;

    /// <summary>
    /// Set at the end of Awake. The pause, focus and quit handlers check it, so no save is written
    /// before loading and button wiring are done.
    /// </summary>
    private bool mInited = false;
    private int LoseCounter;

    /// <summary>
    /// Holds the two endless tweens that YoEffect builds for the main menu's YoImage.
    /// </summary>
    private Sequence[] mYoEffect;

    private void Awake()
    {
        // Config must be ready before the save is loaded, because GameSave.SetData walks
        // ItemConfig's character and flag lists to fill in unlock entries.
        ItemConfig.Init();

        Singleton<GameSave>.I.RegisterSaveData();
        Singleton<SaveGameManager>.I.Load(true, true);

        PopupInfo.gameObject.SetActive(false);

        // The effect images share one parent, which is activated here so they can be shown. Each
        // image deactivates itself when its own tween ends.
        EnterMenuEffectObjects[0].transform.parent.gameObject.SetActive(true);
        // Startup also goes through the transition, so the main menu opens while the screen is
        // covered.
        TriggerEnterEffect(EnterMainMenu);

        MainMenu.SettingButton.onClick.AddListener(EnterSubSettingMenu);
        MainMenu.CharacterButton.onClick.AddListener(() =>
        {
            // Ignores the click while the character menu is already open or a transition is still
            // running, so repeated taps cannot queue several switches.
            if (SubCharacterMenu.gameObject.activeSelf || IsEnterEffectActive())
                return;

            TriggerEnterEffect(EnterSubCharacterMenu);
            SoundManager.Instance.PlaySFX(SoundManager.SOUND_SFX.MENU_CLICK);
        });
        MainMenu.FlagButton.onClick.AddListener(() =>
        {
            if (SubFlagMenu.gameObject.activeSelf || IsEnterEffectActive())
                return;

            TriggerEnterEffect(EnterSubFlagMenu);
            SoundManager.Instance.PlaySFX(SoundManager.SOUND_SFX.MENU_CLICK);
        });

        SubMainMenu.GameplayButton.onClick.AddListener(() =>
        {
            var characterConfig = ItemConfig.GetCharacterData(Singleton<GameSave>.I.GetCurrentCharacter());
            var flagConfig = ItemConfig.GetFlagData(Singleton<GameSave>.I.GetCurrentFlag());
            SingletonMono<GameplayState>.I.PlayGame(characterConfig.GameplayDataPath, flagConfig.GameplayDataPath);
            SoundManager.Instance.PlaySFX(SoundManager.SOUND_SFX.MENU_CLICK);
        });

        SubSettingMenu.CloseButton.onClick.AddListener(SubSettingMenu.CloseMenu);
        // Flips the stored SFX flag, applies it to the sound manager and shows the matching icon.
        // The click sound is requested after SetSFXState, so it plays under the new state.
        SubSettingMenu.SoundButton.onClick.AddListener(() =>
        {
            Singleton<GameSave>.I.SFXStatus = !Singleton<GameSave>.I.SFXStatus;
            SoundManager.Instance.SetSFXState(Singleton<GameSave>.I.SFXStatus);
            SubSettingMenu.SoundEnabledImage.SetActive(Singleton<GameSave>.I.SFXStatus);
            SubSettingMenu.SoundDisabledImage.SetActive(!SubSettingMenu.SoundEnabledImage.activeSelf);
            SoundManager.Instance.PlaySFX(SoundManager.SOUND_SFX.MENU_CLICK);
        });

        SubCharacterMenu.HomeButton.onClick.AddListener(() =>
        {
            // The check is the reverse of the main menu buttons: a home button acts only while its
            // own menu is open and no transition runs.
            if (!SubCharacterMenu.gameObject.activeSelf || IsEnterEffectActive())
                return;

            TriggerEnterEffect(EnterSubMainMenu);
            SoundManager.Instance.PlaySFX(SoundManager.SOUND_SFX.MENU_CLICK);
        });

        SubFlagMenu.HomeButton.onClick.AddListener(() =>
        {
            if (!SubFlagMenu.gameObject.activeSelf || IsEnterEffectActive())
                return;

            TriggerEnterEffect(EnterSubMainMenu);
            SoundManager.Instance.PlaySFX(SoundManager.SOUND_SFX.MENU_CLICK);
        });

        //Ingame
        SubIngameDeadMenu.AdsButton.onClick.AddListener(() =>
        {
            // If a video can be shown, play continues from its callback with the current character
            // and flag data. Otherwise the info popup tells the player no ad is available.
            if (SingletonMono<AdsManager>.Instance.IsVideoAvaiable())
            {
                SingletonMono<AdsManager>.Instance.ShowVideo((AdsManager.AdsVideoEndError result) =>
                {
                    var characterConfig = ItemConfig.GetCharacterData(Singleton<GameSave>.I.GetCurrentCharacter());
                    var flagConfig = ItemConfig.GetFlagData(Singleton<GameSave>.I.GetCurrentFlag());
                    SingletonMono<GameplayState>.I.ContinuePlay(characterConfig.GameplayDataPath, flagConfig.GameplayDataPath);
                });
            }
            else
            {
                SingletonMono<GameMenu>.I.ShopPopupInfo("No Ads available. Please recheck your internet or wait for a while.");
            }

            SoundManager.Instance.PlaySFX(SoundManager.SOUND_SFX.MENU_CLICK);
        });
        SubIngameDeadMenu.RetryButton.onClick.AddListener(() =>
        {
            var characterConfig = ItemConfig.GetCharacterData(Singleton<GameSave>.I.GetCurrentCharacter());
            var flagConfig = ItemConfig.GetFlagData(Singleton<GameSave>.I.GetCurrentFlag());
            SingletonMono<GameplayState>.I.PlayGame(characterConfig.GameplayDataPath, flagConfig.GameplayDataPath);

            SoundManager.Instance.PlaySFX(SoundManager.SOUND_SFX.MENU_CLICK);
        });
        // This home button has no guard, and EnterMainMenu also closes the in-game menu, so it
        // leaves gameplay UI entirely.
        SubIngameDeadMenu.HomeButton.onClick.AddListener(() =>
        {
            TriggerEnterEffect(EnterMainMenu);
            SoundManager.Instance.PlaySFX(SoundManager.SOUND_SFX.MENU_CLICK);
        });

        // Labels are filled from the loaded save before anything is shown, and the sound icons are
        // set to match the stored SFX flag.
        UpdateHighestScore();
        UpdateGold();
        YoEffect();

        SoundManager.Instance.SetSFXState(Singleton<GameSave>.I.SFXStatus);
        SubSettingMenu.SoundEnabledImage.SetActive(Singleton<GameSave>.I.SFXStatus);
        SubSettingMenu.SoundDisabledImage.SetActive(!SubSettingMenu.SoundEnabledImage.activeSelf);

        mInited = true;
    }

    /// <summary>
    /// Leaves gameplay UI by closing the in-game menu, then resets to the sub main menu with every
    /// other sub-menu closed.
    /// </summary>
    public void EnterMainMenu()
    {
        MainMenu.OpenMenu();
        IngameMenu.CloseMenu();

        SubMainMenu.OpenMenu();
        SubSettingMenu.CloseMenu();
        SubCharacterMenu.CloseMenu();
        SubFlagMenu.CloseMenu();
    }

    public void EnterSubMainMenu()
    {
        SubMainMenu.OpenMenu();
        SubSettingMenu.CloseMenu();
        SubCharacterMenu.CloseMenu();
        SubFlagMenu.CloseMenu();
    }

    public void EnterSubSettingMenu()
    {
        SubSettingMenu.OpenMenu();
    }

    /// <summary>
    /// EnterSubCharacterMenu and EnterSubFlagMenu each open one sub-menu and close the other three.
    /// </summary>
    public void EnterSubCharacterMenu()
    {
        SubSettingMenu.CloseMenu();
        SubMainMenu.CloseMenu();
        SubCharacterMenu.OpenMenu();
        SubFlagMenu.CloseMenu();
    }

    public void EnterSubFlagMenu()
    {
        SubSettingMenu.CloseMenu();
        SubMainMenu.CloseMenu();
        SubCharacterMenu.CloseMenu();
        SubFlagMenu.OpenMenu();
    }

    //INGAME MENU

    public void EnterIngameMenu()
    {
        // Swaps the main menu for the in-game menu and starts on the action sub-menu rather than
        // the dead one.
        MainMenu.CloseMenu();
        IngameMenu.OpenMenu();

        EnterSubIngameActionMenu();
    }

    public void EnterSubIngameActionMenu()
    {
        SubIngameActionMenu.OpenMenu();
        SubIngameDeadMenu.CloseMenu();
    }

    public void EnterSubIngameDeadMenu()
    {
        SubIngameActionMenu.CloseMenu();
        SubIngameDeadMenu.OpenMenu();

        // The death is counted first, so the total includes this run. The loop then offers the
        // first gift-locked character that is still locked and whose LockValue is at most that
        // total. For example, with LockValue 10 and nine earlier deaths, the count becomes 10 and
        // that character goes to SetGift. The break limits it to one gift per death.
        int deadCount = Singleton<GameSave>.I.IncreaseDeadCount();

        var characterConfigList = ItemConfig.sCharacterConfig;
        foreach(var characterConfig in characterConfigList)
        {
            if(characterConfig.LockType != cBaseItem.eLockType.Lock_Gift || Singleton<GameSave>.I.IsCharacterUnlocked(characterConfig.ItemId))
                continue;

            if(characterConfig.LockValue <= deadCount)
            {
                SubIngameDeadMenu.SetGift(characterConfig);
                break;
            }
        }
    }

    public void UpdateCurrentScore(int score)
    {
        SubIngameActionMenu.ScoreText.text = score.ToString();
        // The dead menu copies the action menu's text, so both always show the same score.
        SubIngameDeadMenu.ScoreText.text = SubIngameActionMenu.ScoreText.text;
    }

    public void UpdateHighestScore()
    {
        SubMainMenu.HighScoreText.text = Singleton<GameSave>.I.GetHighestScore().ToString();
        SubIngameActionMenu.HighScoreText.text = SubMainMenu.HighScoreText.text;
        SubIngameDeadMenu.HighScoreText.text = SubMainMenu.HighScoreText.text;
    }

    public void UpdateGold()
    {
        // Money is read from the save once, and the text is copied to the other four labels.
        SubMainMenu.MoneyText.text = Singleton<GameSave>.I.GetCurrentMoney().ToString();
        SubCharacterMenu.MoneyText.text = SubMainMenu.MoneyText.text;
        SubFlagMenu.MoneyText.text = SubMainMenu.MoneyText.text;
        SubIngameActionMenu.MoneyText.text = SubMainMenu.MoneyText.text;
        SubIngameDeadMenu.MoneyText.text = SubMainMenu.MoneyText.text;
    }

    public void ShopPopupInfo(string info)
    {
        // Only fills and shows the popup; nothing in this class hides it again.
        PopupInfo.InfoText.text = info;
        PopupInfo.gameObject.SetActive(true);
    }

    public void TriggerEnterEffect(Action enterCallback)
    {
        // Every run resets rotation and scale, so a second trigger starts from the same pose
        // rather than from where the last one ended.
        Quaternion rotation = Quaternion.Euler(0f, 0f, 0f);
        Vector3 scale = Vector3.one;
        for (int i = 0; i < EnterMenuEffectObjects.Length; i++)
        {
            // A per-iteration copy for the closures. Capturing i itself would give every callback
            // its value after the loop, so the index == 0 test would never match.
            int index = i;
            var image = EnterMenuEffectObjects[index];

            image.gameObject.SetActive(true);
            image.color = GameConfig.EnterEffect_Color;
            image.transform.localRotation = rotation;
            image.transform.localScale = scale;

            // Each image fades in over PreEnterMenu_Time. Only the first image's completion calls
            // enterCallback, so the menu switch runs once, while the screen is covered. Every
            // image then rotates to -359 degrees and scales to EnterEffect_Scale over
            // EnterMenu_Time, and deactivates itself when done.
            image.DOFade(1f, GameConfig.PreEnterMenu_Time).OnComplete(() =>
            {
                if(index == 0 && enterCallback != null)
                {
                   enterCallback();
                }

                image.transform.DOLocalRotate(new Vector3(0f, 0f, -359f), GameConfig.EnterMenu_Time, RotateMode.FastBeyond360);
                image.transform.DOScale(GameConfig.EnterEffect_Scale, GameConfig.EnterMenu_Time).OnComplete(() =>
                {
                    image.gameObject.SetActive(false);
                });
            });
        }
    }

    public bool IsEnterEffectActive()
    {
        // The first image is deactivated when its scale tween completes. This therefore stays true
        // from the start of TriggerEnterEffect until its last step ends. The array must not be
        // empty.
        return EnterMenuEffectObjects[0].gameObject.activeSelf;
    }

    public void YoEffect()
    {
        // Two sequences run on the same transform. One swings rotation to -3 then -6 degrees; the
        // other pulses scale to 1.15 and back to 1. Both take 0.35 s then 0.25 s, and SetLoops(-1)
        // repeats each endlessly.
        mYoEffect = new Sequence[2];

        mYoEffect[0] = DOTween.Sequence();
        mYoEffect[0].Append(SubMainMenu.YoImage.transform.DOLocalRotate(new Vector3(0f, 0f, -3f), 0.35f));
        mYoEffect[0].Append(SubMainMenu.YoImage.transform.DOLocalRotate(new Vector3(0f, 0f, -6f), 0.25f));
        mYoEffect[0].SetLoops(-1);

        mYoEffect[1] = DOTween.Sequence();
        mYoEffect[1].Append(SubMainMenu.YoImage.transform.DOScale(new Vector3(1.15f, 1.15f, 0f), 0.35f));
        mYoEffect[1].Append(SubMainMenu.YoImage.transform.DOScale(new Vector3(1f, 1f, 0f), 0.25f));
        mYoEffect[1].SetLoops(-1);
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        // Saving on pause, on focus loss and on quit means progress is written however the app is
        // left.
        if (pauseStatus)
        {
            if (mInited)
                SaveGameManager.Instance.Save(true, true);
        }
    }

    private void OnApplicationFocus(bool focusStatus)
    {
        if (!focusStatus)
        {
            if (mInited)
                SaveGameManager.Instance.Save(true, true);
        }
    }

    private void OnApplicationQuit()
    {
        if (mInited)
            SaveGameManager.Instance.Save(true, true);
    }
}
