using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the payout of a finished dispatch: gold, the bonus line and the candy line.
/// </summary>
public class UIDispatchComplete : MonoBehaviour {

	public Button BackgroundBttn;
	public Text Gold;
	public GameObject BonusObj;
	public Text BonusGold;
	public GameObject GemTextObj;
	public Text Gem;
}
