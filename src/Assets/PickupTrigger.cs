/*
 * Trigger that reports nearby objects to the player. Item, Hoe, Shovel and ShopItem objects become
 * the pickup candidate. Harvest objects become the hoe target and set _seedToHarvest. On exit, the
 * candidate is cleared only if it matches.
 */
using UnityEngine;

public class PickupTrigger : MonoBehaviour
{
    public CharacterBehaviour player;
    UiManager uiManager;
    public int _itemValue;

    private void Start()
    {
        uiManager = FindAnyObjectByType<UiManager>();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Item") || collision.CompareTag("Hoe") || collision.CompareTag("Shovel"))
        {
            player.SetNearbyItem(collision.transform);
        }
        if (collision.CompareTag("Harvest"))
        {
            player.SetNearbyItem(collision.transform);
            player._seedToHarvest = true;
        }
        if (collision.CompareTag("ShopItem"))
        {
            player.SetNearbyItem(collision.transform);
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("Item") || collision.CompareTag("Hoe") || collision.CompareTag("Shovel") || collision.CompareTag("ShopItem"))
        {
            player.ClearNearbyItem(collision.transform);
        }
        if (collision.CompareTag("Harvest"))
        {
            // Leaving any Harvest object clears the flag, even if another one is still in range.
            player._seedToHarvest = false;
        }
    }

}
