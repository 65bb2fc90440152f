/*
 * Holds values for menu entry and scale-pulse effects, read elsewhere. The entry colour's alpha is
 * zero, and the entry scale is almost zero on x and y.
 */
using UnityEngine;

public class GameConfig
{
    public static readonly Color EnterEffect_Color = new Color32(255,174,0,0);
    public static readonly Vector3 EnterEffect_Scale = new Vector3(0.0001f, 0.0001f, 1);
    public static readonly Vector3 EnterEffect_Rotation = new Vector3(0,0,359);

    public const float PreEnterMenu_Time = 0.4f;
    public const float EnterMenu_Time = 0.7f;

    public const float ScaleEffectTime = 0.8f;
    public static readonly Vector3 ScaleEffectMin = new Vector3(0.9f, 0.9f, 1f);
    public static readonly Vector3 ScaleEffectMax = new Vector3(1.2f, 1.2f, 1f);
}
