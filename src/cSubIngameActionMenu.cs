/*
 * Sub-menu holding text fields for money, score and high score.
 */
using UnityEngine;
using UnityEngine.UI;

public class cSubIngameActionMenu : cBaseMenu
{
    public Text MoneyText;
    public Text ScoreText;
    public Text HighScoreText;
}
