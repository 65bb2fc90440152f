/*
 * Menu for the in-game screen, with no members beyond cBaseMenu.
 */
using UnityEngine;
using UnityEngine.UI;

public class cIngameMenu : cBaseMenu
{
}
