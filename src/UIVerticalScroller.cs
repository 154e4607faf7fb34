/*
 * A press-hold-drag controller that scrolls the main camera vertically. Pressing the collider
 * shows a gauge at the touch point. Holding within 30 pixels for 0.3 seconds arms the drag and
 * shows a guide arrow, and after that the drag moves the camera between y 1.75 and the camera's
 * starting height. Moving more than 30 pixels before the hold completes cancels the touch.
 * IsAllowed gates every input handler and toggles the collider. Start must run before
 * ScrollVertical or SetScrollReset, because it caches the camera and the limits.
 */
using UnityEngine;

public class UIVerticalScroller : MonoBehaviour {
	// -------------------------------------------------------------------------------------
	public Collider2D SelfCollider;
	public ParticleSystem StartGauge;
	public GameObject GuideArrow;
	// -------------------------------------------------------------------------------------
	private bool isAllowed = false;
	private bool isTouchedMe = false;
	private const float dragThreshold = 30f;
	private float dragDist;
	private bool isDragStarted;
	private Vector3 firstTouchInputPos = Vector3.zero;
	private Vector3 firstTouchCameraPos = Vector3.zero;
	private Vector3 dragVector;
	private Camera mainCamera;
	private float[] scrollLimit = new float[2];
	private Vector3 defaultCameraPos;
	private const float holdTime = 0.3f;
	private float elpasedHoldTime;
	// -------------------------------------------------------------------------------------
	public bool IsAllowed {
		get {
			return isAllowed;
		}
		// OnMouseUp returns early when isAllowed is false, so it is called before the flag
		// changes; that way a touch held at the moment of disabling is still cleared.
		set {
			// 막히기 전에 잡고 있던 터치를 놓는다.
			if(!value) {
				OnMouseUp();
			}
			isAllowed = value;
			if(isAllowed) {
				SelfCollider.enabled = true;
			}
			else {
				SelfCollider.enabled = false;
			}
		}
	}

	// -------------------------------------------------------------------------------------
	public void SetScrollReset() {
		mainCamera.transform.position = defaultCameraPos;
	}
	// -------------------------------------------------------------------------------------
	/// <summary>
	/// Moves the camera to y drag pixels above the lowest scroll position, within the scroll range.
	/// </summary>
	public void ScrollVertical(float y) {
		Vector3 newPos = mainCamera.transform.position;
		// Drag pixels convert at 0.0105 world units each from the lower limit. For example, y =
		// 100 gives 1.75 + 1.05 = 2.8, which is then capped at the starting height.
		newPos.y = Mathf.Min(scrollLimit[1], Mathf.Max(scrollLimit[0], scrollLimit[0] + y*0.0105f));
		mainCamera.transform.position = newPos;
	}
	// -------------------------------------------------------------------------------------
	// unity event function
	// -------------------------------------------------------------------------------------
	void Start () {
	// 변수 초기화
		mainCamera = App.Instance.MainCamera;
		scrollLimit[0] = 1.75f;
		// The upper limit is the camera's height at Start, so the camera can only scroll down from
		// where the scene placed it.
		scrollLimit[1] = mainCamera.transform.position.y;
		defaultCameraPos = mainCamera.transform.position;
		StartGauge.gameObject.SetActive(false);
		GuideArrow.SetActive(false);
	}
	// -------------------------------------------------------------------------------------
	private void OnMouseDown() {
		if(!isAllowed) return;

		elpasedHoldTime = 0;
		firstTouchInputPos = Input.mousePosition;
		isTouchedMe = true;

		Vector3 gaugePos = mainCamera.ScreenToWorldPoint(firstTouchInputPos);
		gaugePos.z = -8;
		StartGauge.transform.position = gaugePos;
		StartGauge.gameObject.SetActive(true);
		StartGauge.Emit(1);
	}
	// -------------------------------------------------------------------------------------
	private void OnMouseDrag() {
		if(!isAllowed) return;
		if(!isTouchedMe) return;

		// The vector is start minus current. Dragging 100 pixels upward gives y = -100, and the
		// camera target becomes 1.05 units below its position when the drag was armed.
		dragVector = firstTouchInputPos - Input.mousePosition;
		dragVector.x = 0;
		dragVector.z = 0;
		if(isDragStarted) {
			Vector3 newPos = firstTouchCameraPos + (dragVector*0.0105f);
			newPos.y = Mathf.Max(scrollLimit[0], newPos.y);
			newPos.y = Mathf.Min(scrollLimit[1], newPos.y);
			// Lerp clamps its factor to 1. At 60 fps the factor is 2, so the camera snaps to the
			// target, and it eases only above 120 fps.
			mainCamera.transform.position = Vector3.Lerp(mainCamera.transform.position, newPos, Time.deltaTime*120);
		}
		else {
			dragDist = dragVector.magnitude;
			// Until the drag is armed, the finger must stay within 30 pixels and accumulate 0.3
			// seconds of drag frames.
			if(dragDist <= dragThreshold) {
				elpasedHoldTime += Time.deltaTime;
				if(elpasedHoldTime < UIVerticalScroller.holdTime) {
					return;
				}
				// 드래그 시점 초기화
				firstTouchInputPos = Input.mousePosition;
				firstTouchCameraPos = mainCamera.transform.position;
				isDragStarted = true;
				// 시작 가이드 표시
				Vector3 arrowPos = mainCamera.ScreenToWorldPoint(firstTouchInputPos);
				arrowPos.z = -8;
				GuideArrow.transform.position = arrowPos;
				GuideArrow.SetActive(true);
			}
			else {
				// Movement past the threshold before the hold completes is treated as a different
				// gesture, and the touch is released.
				OnMouseUp();
			}	
		}
	}
	// -------------------------------------------------------------------------------------
	private void OnMouseUp() {
		if(!isAllowed) return;
		if(!isTouchedMe) return;

		// All hold and drag state is reset, so the next press starts a fresh hold timer.
		isTouchedMe = false;
		dragDist = 0f;
		isDragStarted = false;
		elpasedHoldTime = 0;
		StartGauge.Stop();
		StartGauge.gameObject.SetActive(false);
		GuideArrow.SetActive(false);
	}
}
