using UnityEngine;

/// <summary>
/// Sits on each level prefab's root: once the level starts, its pieces start and play begins.
/// </summary>
public class Level : MonoBehaviour
{
    void Start()
    {
        BroadcastMessage("OnLevelStart");
        SingletonMono<GameplayState>.I.State = GameplayState.eState.Play;
    }
}
