/*
 * Price and identity data. uniqueID marks unique shop items and converter keys.
 */
using UnityEngine;

public class ShopItem : MonoBehaviour
{
    public bool _isSellable = false;
    public bool isUnique;
    public string uniqueID;
    public int price = 10;
    public int sellPrice =10;
}
