using UnityEngine;

/// <summary>
/// Shows the chosen flag; reaching it wins the level, which builds the next one.
/// </summary>
public class FinishFlag : MonoBehaviour
{
    void Start()
    {
        GetComponent<SpriteRenderer>().sprite = SingletonMono<GameplayState>.I.FlagSprite;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            Instantiate(SingletonMono<GameplayState>.I.WinFXPrefab, transform.position, Quaternion.identity);
            other.gameObject.GetComponent<Player>().Turn();
            SingletonMono<GameplayState>.I.State = GameplayState.eState.Win;
        }
    }
}
