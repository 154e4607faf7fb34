using System.Collections;
using UnityEngine;

/// <summary>
/// One-shot effect copy: shown by Play, then destroyed with its object.
/// </summary>
public class FXDestroySelf : MonoBehaviour {
	// ------------------------------------------------------------------
	public float Duration = 1f;
	// ------------------------------------------------------------------
	public void Play() {
		gameObject.SetActive(true);
		StartCoroutine(destroyAfterPlay());
	}
	// ------------------------------------------------------------------
	private IEnumerator destroyAfterPlay() {
		yield return new WaitForSeconds(Duration);
		Destroy(gameObject);
	}
	// ------------------------------------------------------------------
}
