/*
 * A lobby trash slot that deletes zombies dragged onto it. Awake wires pointer enter and exit on
 * the required EventTrigger. Entering while App.CurrentPickedZombie is set grows the slot and
 * marks it as hovered; exiting shrinks it again unless a deletion is pending. IsOverZombie lets
 * drop code ask whether the picked zombie is over the slot. RequestDeleteZombie locks the zombie,
 * parks it over the slot, blocks zombie touch and opens a confirm popup, with a second
 * confirmation for zombies that were already locked. Cancel and execute both restore the slot,
 * clear the pending flag and re-enable touch.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Awake fetches this component with GetComponent, so the attribute guarantees it exists.
/// </summary>
[RequireComponent(typeof(EventTrigger))]
public class UIZombieTrash : MonoBehaviour {
	// ------------------------ Inspector Section --------------------------------- //
	public GameObject TouchOverFX;
	public RectTransform ZombieParent;
	public RectTransform TrashRect;
	public FXDeactiveSelf DeleteFXObj;
	// ------------------------ Field Section --------------------------------- //
	private bool isOverSlot
    {
        get; set;
    }
    public bool IsTouchEnter
    {
        get
        {
			return this.isOverSlot;
        }
    }
	private bool isPickedZombie {
		get{ return (null != this.pickedZombie);  }
	}
	private Zombie pickedZombie {
		get{ return App.Instance.CurrentPickedZombie; }
	}

	/// <summary>
	/// this.App 레퍼런스 캐싱
	/// </summary>
	private bool requested = false;
	private App App;
	
	private void Awake() {
		this.App = App.Instance;
		
        this.TouchOverFX.SetActive(false);
        this.DeleteFXObj.gameObject.SetActive(true);
		EventTrigger trigger = this.GetComponent<EventTrigger>();

		EventTrigger.Entry eventEnter = new EventTrigger.Entry();
		eventEnter.eventID = EventTriggerType.PointerEnter;
		eventEnter.callback.AddListener((data) => { OnPointerEnterDelegate((PointerEventData)data); });
		trigger.triggers.Add(eventEnter);

		EventTrigger.Entry eventExit = new EventTrigger.Entry();
		eventExit.eventID = EventTriggerType.PointerExit;
		eventExit.callback.AddListener((data) => { OnPointerExitDelegate((PointerEventData)data); });
		trigger.triggers.Add(eventExit);
	}
	// -----------------------------------------------------------------------
	public bool IsOverZombie(Zombie zom) {
		// The check passes only for the currently picked zombie while the pointer is over the
		// slot.
		if(this.pickedZombie == zom && isOverSlot) {
			return true;
		}
		return false;
	}
	// -----------------------------------------------------------------------
	// 외부 이벤트 연결용 함수
	// -----------------------------------------------------------------------
	public void OnPointerEnterDelegate(PointerEventData data) {
		// Entering with nothing picked changes nothing, so isOverSlot stays false.
		if(isPickedZombie) {
			// The slot coroutines are stopped first so a grow and a shrink never fight over
			// sizeDelta.
			StopAllCoroutines();
			StartCoroutine(ExtendSlot());
		}
		else {
			return;
		}

		this.isOverSlot = true;
        this.TouchOverFX.SetActive(true);
	}
	// -----------------------------------------------------------------------
	public void OnPointerExitDelegate(PointerEventData data) {
		// The hover flag clears even during a pending deletion, and only the visuals are kept.
		this.isOverSlot = false;

		if(!this.requested) {
            this.TouchOverFX.SetActive(false);
			StopAllCoroutines();
			StartCoroutine(RestoreSlot());
		}
	}
	// -----------------------------------------------------------------------
	public void RequestDeleteZombie(Zombie target) {
		this.requested = true;

		// 삭제 팝업 도중 터치로 선택되는 것 방지. 만일을 대비하여 메뉴 복귀시 이전 상태를 되돌리도록 한다.
		bool isLocked = target.LobbyData.IsLock;
		target.LobbyData.IsLock = true;

		int zombieID = this.pickedZombie.LobbyData.ID;
		// The offset comes from the picked zombie's ID. For example, ID 130 gives -(5) * 0.25 =
		// -1.25, while any ID of 124 or below is floored at -1 and gives +0.25.
		float toY = -(Mathf.Max(-1, zombieID - 125)) * 0.25f;
		Vector2 zombiePos = new Vector2(0, toY);
        this.ZombieParent.anchoredPosition = zombiePos; // 선택된 좀비가 휴지통 아이콘 위에 커버되어 외부 클릭으로 인한
        // The target's world position is snapped onto the repositioned parent anchor.
        target.transform.position = this.ZombieParent.position;
        // 외부 클릭으로 명당 구제 등에 의해 선택이 취소되는 것을 방지하기 위해 터치 방지
        App.Instance.SetZombieDisableTouch();
		ShowPopupDelZombie(target, isLocked);
	}
	// -----------------------------------------------------------------------
	// 입력 결과	
	// -----------------------------------------------------------------------
	private IEnumerator ExtendSlot() {
		int zombieID = this.pickedZombie.LobbyData.ID;
		// The slot grows 0.8 per ID step above 125, starting from 30. For example, ID 130 gives 34
		// by 34, and IDs of 125 or below give 30.
		float tSize = (Mathf.Max(0, zombieID - 125)) * 0.8f + 30;
		Vector2 targetSize = new Vector2(tSize, tSize);
		Vector2 slotSize = this.TrashRect.sizeDelta;
		float diff = (targetSize - slotSize).magnitude;

		// Unscaled time keeps the animation running even when Time.timeScale is zero. The loop
		// snaps to the exact size once it is within 0.02.
		while(diff > 0.02f) {
			slotSize = Vector2.Lerp(slotSize, targetSize, Time.unscaledDeltaTime * 15);
			this.TrashRect.sizeDelta = slotSize;
			diff = (targetSize - slotSize).magnitude;
			yield return null;
		}
		this.TrashRect.sizeDelta = targetSize;
	}
	// -----------------------------------------------------------------------
	private IEnumerator RestoreSlot() {
		// The default size is 24 by 24. The shrink eases at rate 40, faster than the grow at rate
		// 15, and stops within 0.05.
		Vector2 defaultSize = new Vector2(24f, 24f);
		Vector2 slotSize = this.TrashRect.sizeDelta;
		float diff = (defaultSize - slotSize).magnitude;

		while(diff > 0.05f) {
			slotSize = Vector2.Lerp(slotSize, defaultSize, Time.unscaledDeltaTime * 40);
			this.TrashRect.sizeDelta = slotSize;
			diff = (defaultSize - slotSize).magnitude;
			yield return null;
		}
		this.TrashRect.sizeDelta = defaultSize;
	}
	// -----------------------------------------------------------------------
	private void ShowPopupDelZombie(Zombie target, bool isLocked) {
		UIWindowInfo delBeast = new UIWindowInfo();
		delBeast.Title = this.App.Lang.Word(99999910);
		delBeast.Content = this.App.Lang.Word(99999911);
		delBeast.UseMargin = false;
		delBeast.MBActive = false;
		delBeast.RBActive = true;
		delBeast.RBttnText = this.App.Lang.Word(99999912);
		// The right button confirms. A zombie that was locked before the request goes to a second
		// warning popup instead of being deleted at once.
		delBeast.RBttnAction = delegate() {
			if(isLocked) {
				ShowPopupDelLockedZombie(target);
			}
			else {
				ExecuteDeleteZombie(target);
			}
		};
		delBeast.LBActive = true;
		delBeast.LBttnText = this.App.Lang.Word(90002);
		delBeast.LBttnAction = delegate() {
			CancelDeleteZombie(target, isLocked);
		};
		delBeast.WidthSize = 150;
		delBeast.HeightSize = 100;
		// The back action reuses the cancel button's handler, so backing out restores the zombie
		// exactly as cancel does.
		delBeast.BackAction = delegate() {
			delBeast.LBttnAction();
		};
		this.App.ShowPopupWindow(delBeast);
	}
	// -----------------------------------------------------------------------
	private void ShowPopupDelLockedZombie(Zombie target) {
		UIWindowInfo delBeast = new UIWindowInfo();
		delBeast.Title = this.App.Lang.Word(99999910);
		delBeast.Content = this.App.Lang.Word(99999913);
		delBeast.UseMargin = false;
		delBeast.MBActive = false;
		delBeast.RBActive = true;
		delBeast.RBttnText = this.App.Lang.Word(99999912);
		delBeast.RBttnAction = delegate() {
			ExecuteDeleteZombie(target);
		};
		delBeast.LBActive = true;
		delBeast.LBttnText = this.App.Lang.Word(90002);
		delBeast.LBttnAction = delegate() {
			// This popup is reached only for zombies that were locked, so cancelling restores the
			// lock to true.
			CancelDeleteZombie(target, true);
		};
		delBeast.WidthSize = 150;
		delBeast.HeightSize = 110;
		delBeast.BackAction = delegate() {
			delBeast.LBttnAction();
		};
		this.App.ShowPopupWindow(delBeast);
	}
	// -----------------------------------------------------------------------
	/// <summary>
	/// 삭제 취소
	/// </summary>
	private void CancelDeleteZombie(Zombie target, bool isLocked) {
		// The saved lock is restored and the zombie is sent back to strolling, which releases it
		// from the slot.
		target.LobbyData.IsLock = isLocked;
		target.SetCurrentState(ePawnState.Lobby_Stroll, false);
        StopAllCoroutines();
        StartCoroutine(RestoreSlot());
		this.App.SetZombieEnableTouch();
		this.requested = false;
        this.TouchOverFX.SetActive(false);
	}
	// -----------------------------------------------------------------------
	/// <summary>
	/// 좀비 삭제 수행
	/// </summary>
	/// <param name="target">Target.</param>
	private void ExecuteDeleteZombie(Zombie target) {
		this.App.RemoveUserZombies(target);
		// The picked reference is cleared by hand, because the removed zombie's own state exit is
		// not invoked here.
		this.App.CurrentPickedZombie = null;
		StopAllCoroutines();
		StartCoroutine(RestoreSlot());
        this.DeleteFXObj.Play();
		this.App.SetZombieEnableTouch();
		this.requested = false;
        this.TouchOverFX.SetActive(false);
		this.App.ShowSplash(App.Instance.Lang.Word(99999914));
		// This assumes the current page is the lobby; the cast throws for any other page type.
		LobbyPage page = (LobbyPage)this.App.CurrentPage;
		page.Bind.CurrentZomCountText.text = this.App.UserProperty.ZombieList.Count.ToString();
	}
}
