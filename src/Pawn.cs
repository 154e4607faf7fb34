using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the creatures: runs one FSM state at a time (Doing every frame) and reports the end of
/// its animation states.
/// </summary>
public abstract class Pawn : MonoBehaviour {
	// ------------------------------------------------------------------
	public Animator Animator;
	// ------------------------------------------------------------------
	/// <summary>
	/// No clips are played here, so the current animation state counts as finished after this
	/// many seconds.
	/// </summary>
	private const float animeLength = 1f;
	// ------------------------------------------------------------------
	private Dictionary<ePawnState, FSMState> states = new Dictionary<ePawnState, FSMState>();
	private FSMState currentState;
	private ePawnState currentStateType;
	private ePawnState animeState;
	private float animeTime;
	private Broadcaster<ePawnState>.MIC onFinishAnimeState = new Broadcaster<ePawnState>.MIC();
	// ------------------------------------------------------------------
	public Broadcaster<ePawnState> OnFinishAnimeState {
		get { return onFinishAnimeState.Broadcaster; }
	}
	// ------------------------------------------------------------------
	protected abstract FSMState createState(ePawnState state);
	// ------------------------------------------------------------------
	/// <summary>
	/// Exits the current state and enters the given one; with isRestart false a state that is
	/// already current keeps running.
	/// </summary>
	public void SetCurrentState(ePawnState state, bool isRestart = true) {
		if(!isRestart && currentState != null && currentStateType == state) {
			return;
		}

		FSMState next;
		if(!states.TryGetValue(state, out next)) {
			next = createState(state);
			states.Add(state, next);
		}

		if(currentState != null) {
			currentState.Exit();
		}
		currentState = next;
		currentStateType = state;
		// The Create state ends on its WakeUp animation; the other states report themselves.
		animeState = (state == ePawnState.Lobby_Create) ? ePawnState.Wakeup : state;
		animeTime = 0;
		currentState.Enter();
	}
	// ------------------------------------------------------------------
	/// <summary>
	/// Turns the body left or right toward dir; a dir with no sideways part keeps the facing.
	/// </summary>
	public void SetFaceDir(Vector3 dir) {
		if(dir.x == 0) {
			return;
		}
		Vector3 scale = Animator.transform.localScale;
		scale.x = Mathf.Abs(scale.x) * (dir.x < 0 ? -1f : 1f);
		Animator.transform.localScale = scale;
	}
	// ------------------------------------------------------------------
	protected virtual void Update() {
		if(currentState == null) {
			return;
		}
		currentState.Doing();

		animeTime += Time.deltaTime;
		if(animeTime >= animeLength) {
			animeTime = 0;
			onFinishAnimeState.Say(animeState);
		}
	}
	// ------------------------------------------------------------------
}
