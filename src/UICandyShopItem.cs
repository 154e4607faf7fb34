using UnityEngine;
using UnityEngine.UI;
using UniRx;

/// <summary>
/// Holds inspector references for one shop entry, such as its ad item type, icon, texts and buy
/// button, plus a sort order set at runtime.
/// </summary>
public class UICandyShopItem : MonoBehaviour {

    public eCandyShopItem CandyShopADItem;
    
    public Image Icon;
    public GameObject Deco;
    public Text GoodsName;
    public Text GoodsDiscript;
    public Button BuyButton;
    public Text Price;
    public Text ButtonTitle;

    public int SortOrder { get; set; }
}
