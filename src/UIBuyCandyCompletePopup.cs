using UnityEngine;
using UnityEngine.UI;
using UniRx;

/// <summary>
/// Holds inspector references for a purchase-complete popup: gem and gold texts, ad-removal text
/// and a confirm button.
/// </summary>
public class UIBuyCandyCompletePopup : MonoBehaviour {

    public Text Gem;
    public GameObject GoldObj;
    public Text Gold;
    public Text RemoveADText;
    public Button Okay;
}
