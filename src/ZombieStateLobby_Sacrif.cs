/*
 * A lobby state whose Enter only deactivates the zombie's GameObject. Doing and Exit are empty, so
 * nothing in this state reactivates it.
 */
using UnityEngine;

public class ZombieStateLobby_Sacrif : FSMState {
	// =========================================================================================== //
	public ZombieStateLobby_Sacrif(Zombie _owner) {
		this.owner = _owner;
	}
	// ------------------------------------------------------------------
	public override void Enter() {
		owner.gameObject.SetActive(false);
	}
	// ------------------------------------------------------------------
	public override void Doing() {
	}
	// ------------------------------------------------------------------
	public override void Exit() {
	}
	// ------------------------------------------------------------------
}
