/*
 * Kills a player entering the trigger unless it is already more than 0.17 past the centre in its
 * travel direction. With the centre at x 2 and moving right, x 2.1 dies and x 2.2 survives.
 */
using UnityEngine;

public class TriangleObstacle : MonoBehaviour
{
    private const float offset = 0.17f;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            Player player = other.gameObject.GetComponent<Player>();
            if (
                (player.IsMoveRight && player.transform.position.x <= transform.position.x + offset) ||
                (!player.IsMoveRight && player.transform.position.x >= transform.position.x - offset)
            )
            {
                player.Die();
            }
        }
    }
}
