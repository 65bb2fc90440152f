/*
 * Settings sub-menu exposing close, sound and ads buttons, plus the two images that show the sound
 * state.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class cSubSettingMenu : cBaseMenu
{
    public Button CloseButton;
    public Button SoundButton;
    public Button AdsButton;

    public GameObject SoundEnabledImage;
    public GameObject SoundDisabledImage;
}
