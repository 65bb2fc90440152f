/*
 * Once started, moves 0.4 below its start and back forever, each leg lasting Speed + 0.2 seconds.
 */
using UnityEngine;
using DG.Tweening;

public class VerticalMoveObstacle : MonoBehaviour
{
    public float Speed;

    public void OnLevelStart()
    {
        transform.DOLocalMoveY(transform.localPosition.y - 0.4f, Speed + 0.2f).SetEase(Ease.InExpo).SetLoops(-1, LoopType.Yoyo);
    }
}
