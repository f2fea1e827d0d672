/*
 * Rewrites the four price labels every frame from the prices Shop assigns when it stocks stands 0
 * to 3. A label keeps its last price when a stand stays empty.
 */
using UnityEngine;
using TMPro;

public class ShopUiSctipt : MonoBehaviour
{
    public TextMeshProUGUI shopUI1;
    public TextMeshProUGUI shopUI2;
    public TextMeshProUGUI shopUI3;
    public TextMeshProUGUI shopUI4;
    public int shop1Price;
    public int shop2Price;
    public int shop3Price;
    public int shop4Price;
    private void Update()
    {
        shopUI1.text = "     : " + shop1Price.ToString();
        shopUI2.text = "     : " + shop2Price.ToString();
        shopUI3.text = "     : " + shop3Price.ToString();
        shopUI4.text = "     : " + shop4Price.ToString();
    }
}
