using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One invention row: its level, its status value at that level and the level-up button. Type is
/// set when the row is built.
/// </summary>
public class UIInventionItem : MonoBehaviour {

	public eInvention Type;

	public Text Name;
	public Text Level;
	public Text Value;
	public GameObject MaxLevelMask;
	public Button LevelUpBttn;
}
