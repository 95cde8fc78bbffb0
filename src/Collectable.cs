/*
 * Hands this item to a player whose collider starts overlapping its trigger.
 */
using UnityEngine;

public class Collectable : MonoBehaviour
{
    public Place Place;

    private void OnTriggerEnter2D(Collider2D other)
    {
        Player player = other.GetComponent<Player>();
        if (player != null)
        {
            player.Carry(this);
        }
    }
}
