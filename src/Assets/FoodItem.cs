/*
 * Eating data read by CharacterBehaviour when this item is consumed.
 */
using UnityEngine;

public class FoodItem : MonoBehaviour
{
    public bool _isDevilFruit;
    public float hungerRestore = 20f;
    public bool _isAlk;
}
