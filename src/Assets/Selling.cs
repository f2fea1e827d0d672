using UnityEngine;

/// <summary>
/// Sell area. Items dropped inside it that are sellable are turned into money.
/// </summary>
public class Selling : MonoBehaviour
{
    BoxCollider2D box;
    UiManager uiManager;

    GameObject currItem;
    public AudioSource _sellAudio;
    public void Start()
    {
        box = GetComponent<BoxCollider2D>();
        uiManager = FindAnyObjectByType<UiManager>();
        _sellAudio = GetComponent<AudioSource>();
    }
    public void Drop()
    {
        // Prüfe bei AABB wird nur überprüft ob eine Kollision vorliegt, die rotation des characters spielt da keine rolle, keine abstoßungsvektoren
         Collider2D[] hits = Physics2D.OverlapBoxAll(box.bounds.center,
                                                 box.bounds.size,
                                                 0f);
        // check if empty
        if (hits.Length == 0)
        {
            Debug.Log("Kein Objekt im Verkaufsbereich.");
            return;
        }
        foreach (Collider2D hit in hits)
        {
            // check if the collided object has tag "Item"
            if (!hit.CompareTag("Item"))
            {
                continue;
            }
            // gets ShopItem.cs
            ShopItem shopItem = hit.GetComponent<ShopItem>();

            if (shopItem == null)
            {
                Debug.LogError("Getroffenes Objekt hat kein ShopItem!");
                continue;
            }

            // Returns instead of continuing, so no later hit is sold either.
            if (uiManager == null)
            {
                Debug.LogError("UiManager fehlt!");
                return;
            }
            // Items that are not sellable stay in the area untouched.
            if (shopItem._isSellable == true)
            {
                uiManager.moneyCount += shopItem.sellPrice;

                Destroy(hit.gameObject);
                _sellAudio.Play();
            }
        }
    }
}
