using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One production research row, identified by its eProductFirmType.
/// </summary>
public class UIFirmingProductItem : MonoBehaviour {

	public eProductFirmType Itemtype;

	public Text ItemValue;
	public Button LevelUpBttn;
}
