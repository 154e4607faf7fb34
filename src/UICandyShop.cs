using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds inspector references to the shop's item components, plus one more item component
/// referenced separately as BuyBaseItem.
/// </summary>
public class UICandyShop : MonoBehaviour {

    public UICandyShopItem[] Item;

    public UICandyShopItem BuyBaseItem;

}
