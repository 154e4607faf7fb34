using System;
using UnityEngine;
using UnityEngine.Rendering;

/// <summary>
/// A creature of the player. In the lobby it is created, strolls, can be picked up by touch and
/// dropped on the trash to delete it.
/// </summary>
public class Zombie : Pawn {
	// ------------------------------------------------------------------
	public Collider2D ZomCollider;
	public Rigidbody2D Rb;
	// ------------------------------------------------------------------
	public ZombieLobbyData LobbyData { get; private set; }
	/// <summary>
	/// The saved entry this creature was made from.
	/// </summary>
	public ZombieStatus Status { get; private set; }
	public int ZombieID { get; private set; }
	/// <summary>
	/// The type ID, as the reward tables key it.
	/// </summary>
	public int ID {
		get { return ZombieID; }
	}
	// ------------------------------------------------------------------
	public void SetZombieStatus(ZombieStatus status, eScene scene) {
		this.Status = status;
		this.ZombieID = status.ZombieID;
		if(scene == eScene.Lobby) {
			this.LobbyData = new ZombieLobbyData(status);
		}
	}
	// ------------------------------------------------------------------
	/// <summary>
	/// Restores what an interrupted state may have left (touch off, raised sorting) and enters
	/// the given state.
	/// </summary>
	public void InitializeState(ePawnState state) {
		this.ZomCollider.enabled = true;
		GetComponent<SortingGroup>().sortingOrder = 0;
		SetCurrentState(state);
	}
	// ------------------------------------------------------------------
	protected override FSMState createState(ePawnState state) {
		switch(state) {
			case ePawnState.Lobby_Create:
				return new ZombieStateLobby_Create(this);
			case ePawnState.Lobby_Stroll:
				return new ZombieStateLobby_Stroll(this);
			case ePawnState.Lobby_Picked:
				return new ZombieStateLobby_Picked(this);
			case ePawnState.Lobby_Sacrif:
				return new ZombieStateLobby_Sacrif(this);
		}
		throw new ArgumentOutOfRangeException("state", state, "no zombie state");
	}
	// ------------------------------------------------------------------
	// Touch
	// ------------------------------------------------------------------
	private void OnMouseDown() {
		App app = App.Instance;
		// Only one creature is carried at a time, and only while its collider takes touches.
		if(!app.IsZombieTouchEnabled || app.CurrentPickedZombie != null || !this.ZomCollider.enabled) {
			return;
		}
		app.CurrentPickedZombie = this;
		SetCurrentState(ePawnState.Lobby_Picked);
	}
	// ------------------------------------------------------------------
	private void OnMouseDrag() {
		if(App.Instance.CurrentPickedZombie != this) {
			return;
		}
		Vector3 pos = App.Instance.MainCamera.ScreenToWorldPoint(Input.mousePosition);
		pos.z = 0;
		transform.position = pos;
	}
	// ------------------------------------------------------------------
	private void OnMouseUp() {
		if(App.Instance.CurrentPickedZombie != this) {
			return;
		}
		// Dropped on the trash: the trash asks before deleting and keeps the creature picked
		// until then. Anywhere else it strolls again.
		UIZombieTrash trash = findTrash();
		if(trash != null && trash.IsOverZombie(this)) {
			trash.RequestDeleteZombie(this);
		}
		else {
			SetCurrentState(ePawnState.Lobby_Stroll);
		}
	}
	// ------------------------------------------------------------------
	/// <summary>
	/// The trash is the creator selector's ZombieTrash object of the current lobby.
	/// </summary>
	private UIZombieTrash findTrash() {
		LobbyPage page = App.Instance.CurrentPage as LobbyPage;
		if(page == null) {
			return null;
		}
		return page.Bind.CreateSelector.ZombieTrash.GetComponent<UIZombieTrash>();
	}
	// ------------------------------------------------------------------
}
