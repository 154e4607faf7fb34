using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One showdown stage of the showdown window; ClearMask covers it once cleared this period.
/// </summary>
public class UIShowdownItem : MonoBehaviour {

	public int StartStageID;
	public Text StageText;
	public GameObject ClearMask;
	public Button Button;
}
