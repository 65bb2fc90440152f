/*
 * Main sub-menu exposing money and high-score texts, a play button and an image reference.
 */
using UnityEngine;
using UnityEngine.UI;

public class cSubMainMenu : cBaseMenu
{
    public Text MoneyText;
    public Text HighScoreText;
    public Button GameplayButton;
    public GameObject YoImage;
}
