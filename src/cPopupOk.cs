/*
 * A popup that, when closed, hides itself and plays the click sound; its single listener is added
 * once in Awake.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class cPopupOk : MonoBehaviour
{
    public Text InfoText;
    public Button CloseButton;

    void Awake()
    {
        Action close = () =>
        {
            gameObject.SetActive(false);
            SingletonMono<SoundManager>.Instance.PlaySFX(SoundManager.SOUND_SFX.MENU_CLICK);
        };

        CloseButton.onClick.AddListener(() => { close(); });
    }
}
