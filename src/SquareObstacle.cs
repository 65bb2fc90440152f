/*
 * Kills the player only when the first contact normal is horizontal, meaning a side hit. Landing
 * on top (0°) or hitting from below (180°) is harmless.
 */
using UnityEngine;

public class SquareObstacle : MonoBehaviour
{
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            Vector2 normal = collision.contacts[0].normal;
            float angle = Vector2.Angle(normal, Vector2.up);
            if (Mathf.Approximately(angle, 90f))
            {
                collision.gameObject.GetComponent<Player>().Die();
            }
        }
    }
}
