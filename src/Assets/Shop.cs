/*
 * Restocks the stands with random shop items at start and at each day end. ResetShop removes
 * unsold stand items, then fills each stand from possibleShopItems. It skips unique items that
 * were bought or were already placed this round. CharacterBehaviour calls RegisterBoughtItem after
 * a purchase so unique items never return.
 */
using System.Collections.Generic;
using UnityEngine;

public class Shop : MonoBehaviour
{
    [Header("Setup")]
    public Transform[] stands;
    public GameObject[] possibleShopItems;

    private GameObject[] currentItems;
    private GameManager gameManager;

    /// <summary>
    /// Unique IDs of purchased items. These are kept for the life of this object and block
    /// respawning.
    /// </summary>
    private HashSet<string> boughtUniqueIDs = new HashSet<string>();
    private ShopUiSctipt shopUIScript;

    private int shopValue;

    private void Awake()
    {
        gameManager = FindAnyObjectByType<GameManager>();
        // One slot per stand. It is filled by SpawnShopItems and cleared by ClearShop.
        currentItems = new GameObject[stands.Length];
        shopUIScript = FindAnyObjectByType<ShopUiSctipt>();
    }
    private void OnEnable()
    {
        gameManager._dayEnds += ResetShop;
    }
    private void OnDisable()
    {
        gameManager._dayEnds -= ResetShop;
    }
    private void Start()
    {
        ResetShop();
    }

    private void ResetShop()
    {
        ClearShop();
        SpawnShopItems();
    }

    private void ClearShop()
    {
        for (int i = 0; i < currentItems.Length; i++)
        {
            // Bought items are retagged Item, so they are skipped here and survive the reset.
            // Their slot is overwritten at spawn.
            if (currentItems[i] != null && currentItems[i].CompareTag("ShopItem"))
            {
                Destroy(currentItems[i]);
                currentItems[i] = null;
            }
        }
    }

    private void SpawnShopItems()
    {
        // Stops the same unique item from being placed on two stands in one restock.
        HashSet<string> spawnedThisRound = new HashSet<string>();

        for (int i = 0; i < stands.Length; i++)
        {
            List<GameObject> availableItems = new List<GameObject>();

            foreach (GameObject prefab in possibleShopItems)
            {
                ShopItem item = prefab.GetComponent<ShopItem>();
                if (item == null) continue;

                // A unique item is offered only if it was never bought and isn't already on
                // another stand.
                if (item.isUnique && boughtUniqueIDs.Contains(item.uniqueID))
                    continue;
                
                if (item.isUnique && spawnedThisRound.Contains(item.uniqueID))
                    continue;

                availableItems.Add(prefab);
            }

            if (availableItems.Count == 0)
            {
                Debug.LogWarning("Keine gültigen ShopItems mehr!");
                // When no item is left, the remaining stands stay empty this round.
                return;
            }

            GameObject randomPrefab =
                availableItems[Random.Range(0, availableItems.Count)];

            GameObject newItem = Instantiate(
                randomPrefab,
                stands[i].position,
                stands[i].rotation
            );

            ShopItem spawnedItem = newItem.GetComponent<ShopItem>();
            // Only the first four stands have price labels. spawnedItem is present because prefabs
            // without a ShopItem were filtered out.
            if (i == 0) shopUIScript.shop1Price = spawnedItem.price;
            if (i == 1) shopUIScript.shop2Price = spawnedItem.price;
            if (i == 2) shopUIScript.shop3Price = spawnedItem.price;
            if (i == 3) shopUIScript.shop4Price = spawnedItem.price;

            newItem.transform.SetParent(stands[i]);
            currentItems[i] = newItem;
            
            if (spawnedItem != null && spawnedItem.isUnique)
            {
                spawnedThisRound.Add(spawnedItem.uniqueID);
            }
        }
    }

    public void RegisterBoughtItem(GameObject boughtItemInstance)
    {
        ShopItem item = boughtItemInstance.GetComponent<ShopItem>();
        if (item == null) return;

        // Only unique items are remembered. Ordinary items can appear again.
        if (!item.isUnique) return;

        if (string.IsNullOrEmpty(item.uniqueID))
        {
            Debug.LogError("Unique Item hat keine uniqueID gesetzt!");
            return;
        }

        boughtUniqueIDs.Add(item.uniqueID);

        Debug.Log("Unique Item gekauft und entfernt: " + item.uniqueID);
    }

}
