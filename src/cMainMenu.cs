/*
 * Main menu exposing three button references and nothing more.
 */
using UnityEngine;
using UnityEngine.UI;

public class cMainMenu : cBaseMenu
{
    public Button SettingButton;
    public Button CharacterButton;
    public Button FlagButton;
}
