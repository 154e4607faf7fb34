/// <summary>
/// One state of a pawn's state machine; the pawn runs Doing every frame between Enter and Exit.
/// </summary>
public abstract class FSMState {
	// ------------------------------------------------------------------
	public Pawn owner;
	// ------------------------------------------------------------------
	public abstract void Enter();
	public abstract void Doing();
	public abstract void Exit();
	// ------------------------------------------------------------------
}
