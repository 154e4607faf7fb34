/// <summary>
/// Pawn states, and the animation states a pawn reports through OnFinishAnimeState.
/// </summary>
public enum ePawnState {
	Lobby_Create,
	Lobby_Stroll,
	Lobby_Picked,
	Lobby_Sacrif,
	Wakeup
}
