/*
 * Runs one timed message at a time: Show activates the object and starts a coroutine that waits,
 * places and styles the text, waits again, then clears it and deactivates the object; a new Show
 * cancels any running sequence.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Floating message at a world position: appears after a delay and hides after its duration.
/// </summary>
public class UIPopupMsgElement : MonoBehaviour {
	// ------------------------------------------------------------------
	public enum eMoveType {
		Stop
	}
	// ------------------------------------------------------------------
	public Text MsgText;
	// ------------------------------------------------------------------
	public void Show(string text, int fontSize, Color color, Vector3 worldPos, float delay, float duration) {
		gameObject.SetActive(true);
		StopAllCoroutines();
		StartCoroutine(showMessage(text, fontSize, color, worldPos, delay, duration));
	}
	// ------------------------------------------------------------------
	private IEnumerator showMessage(string text, int fontSize, Color color, Vector3 worldPos, float delay, float duration) {
		// Cleared first so that a cut-off earlier message isn't visible during the delay.
		MsgText.text = string.Empty;
		yield return new WaitForSeconds(delay);

		transform.position = worldPos;
		MsgText.fontSize = fontSize;
		MsgText.color = color;
		MsgText.text = text;
		yield return new WaitForSeconds(duration);

		MsgText.text = string.Empty;
		gameObject.SetActive(false);
	}
	// ------------------------------------------------------------------
}
