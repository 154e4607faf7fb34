/*
 * The finite-state state for a zombie being held. Enter nearly freezes its animation at speed
 * 0.001, lifts it onto the UI sorting layer at order 2, and publishes it as
 * App.CurrentPickedZombie, which the trash slot reads. Exit restores the saved animation speed and
 * the default layer, and clears the picked reference.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class ZombieStateLobby_Picked : FSMState {
	// ------------------------------------------------------------------
	private float aniSpeed;
	private SortingGroup sortGroup;
	private string sortDefaultLayer;
	// ------------------------------------------------------------------
	public ZombieStateLobby_Picked(Zombie _owner) {
		this.owner = _owner;
		this.sortGroup = owner.GetComponent<SortingGroup>();
		// The default layer is captured once at construction, so Exit always returns to that
		// layer.
		this.sortDefaultLayer = sortGroup.sortingLayerName;
	}
	// ------------------------------------------------------------------
	public override void Enter() {
		owner.SetFaceDir(new Vector3(Random.value-0.5f, -1f, 0).normalized);
		this.aniSpeed = owner.Animator.speed;
		owner.Animator.speed = 0.001f;

		sortGroup.sortingLayerName = "UI";
		sortGroup.sortingOrder = 2;

		App.Instance.CurrentPickedZombie = (Zombie)this.owner;
	}
	// ------------------------------------------------------------------
	public override void Doing() {
	}
	// ------------------------------------------------------------------
	public override void Exit() {
		owner.Animator.speed = this.aniSpeed;
		App.Instance.CurrentPickedZombie = null;

		sortGroup.sortingLayerName = this.sortDefaultLayer;
		// The order resets to 0 rather than to a saved value.
		sortGroup.sortingOrder = 0;
	}
	// ------------------------------------------------------------------
}
