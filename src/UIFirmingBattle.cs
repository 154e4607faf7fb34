using UnityEngine;

/// <summary>
/// Battle research panel with one row per battle factor.
/// </summary>
public class UIFirmingBattle : MonoBehaviour {

	public UIFirmingBattleItem[] Item;
}
