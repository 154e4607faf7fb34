using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Asks whether to call a running dispatch back; the lobby wires its buttons.
/// </summary>
public class UIDispatchCancel : MonoBehaviour {

	public Button Yes;
	public Button No;
	public Button BackgroundBttn;
}
