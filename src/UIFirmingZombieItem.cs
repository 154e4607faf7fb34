using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One creature row of the creature research list, with its trait panel. ID is set when the row
/// is built; IsMaxLevel is runtime-only.
/// </summary>
public class UIFirmingZombieItem : MonoBehaviour {

	public int ID;

	public Image Icon;
	public Text Level;
	public Text Name;
	public Text CurrentAttPower;
	public Text CurrentAttCount;

	public GameObject MaxLevelMask;
	public Button LevelUpBttn;
	public Text LevelUpGold;
	public Text LevelUpValue;

	public GameObject TraitObj;
	public Button TraitChangeButton;
	public Text TraitName;
	public Text TraitDiscript;
	public Text TraitLevelUpGem;

	public bool IsMaxLevel { get; set; }
}
