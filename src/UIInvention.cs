using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Invention panel, open while ScrollView is shown. Item is the row template the lobby copies for
/// each invention; PickButton buys a random invention for PickCost gems.
/// </summary>
public class UIInvention : MonoBehaviour {

	public GameObject ScrollView;
	public UIInventionItem Item;
	public Button PickButton;
	public Text PickCost;
}
