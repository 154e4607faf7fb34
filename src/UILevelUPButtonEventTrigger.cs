using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Base of the level-up buttons that repeat while held: a press kept for holdDelay seconds runs
/// OnHoldButton until the release. A shorter tap is left to the button's own click.
/// </summary>
public abstract class UILevelUPButtonEventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {

	private const float holdDelay = 0.5f;

	public Button LevelUPButton;

	public bool IsButtonHold { get; private set; }

	public abstract IEnumerator OnHoldButton();

	public void OnPointerDown(PointerEventData eventData) {
		IsButtonHold = true;
		StartCoroutine(waitForHold());
	}

	public void OnPointerUp(PointerEventData eventData) {
		IsButtonHold = false;
		StopAllCoroutines();
	}

	private IEnumerator waitForHold() {
		yield return new WaitForSeconds(holdDelay);
		if (IsButtonHold)
			yield return OnHoldButton();
	}
}
