/*
 * Activates its own object and hides it again Duration seconds later; calling Play while it is
 * shown restarts the full countdown instead of keeping the earlier one.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Reusable effect: shown by Play, then deactivated again.
/// </summary>
public class FXDeactiveSelf : MonoBehaviour {
	// ------------------------------------------------------------------
	public float Duration = 1f;
	// ------------------------------------------------------------------
	public void Play() {
		gameObject.SetActive(true);
		// Without this, an earlier timer would hide a replayed effect early.
		StopAllCoroutines();
		StartCoroutine(deactivateAfterPlay());
	}
	// ------------------------------------------------------------------
	private IEnumerator deactivateAfterPlay() {
		yield return new WaitForSeconds(Duration);
		gameObject.SetActive(false);
	}
	// ------------------------------------------------------------------
}
