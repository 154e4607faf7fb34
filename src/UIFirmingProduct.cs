using UnityEngine;

/// <summary>
/// Production research panel with one row per production factor.
/// </summary>
public class UIFirmingProduct : MonoBehaviour {

	public UIFirmingProductItem[] Item;
}
