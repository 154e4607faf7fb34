using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One battle research row, identified by its eBattleFirmType. IsMaxLevel is runtime-only.
/// </summary>
public class UIFirmingBattleItem : MonoBehaviour {

	public eBattleFirmType Itemtype;

	public Text Level;
	public Text ItemValue;
	public GameObject MaxLevelMask;
	public Button LevelUpBttn;
	public Text LevelUpCost;
	public Text LevelUpValue;

	public bool IsMaxLevel { get; set; }
}
