/// <summary>
/// Lobby view of a creature's saved status; changes are written straight into that status.
/// </summary>
public class ZombieLobbyData {
	// ------------------------------------------------------------------
	private ZombieStatus status;
	// ------------------------------------------------------------------
	public ZombieLobbyData(ZombieStatus _status) {
		this.status = _status;
	}
	// ------------------------------------------------------------------
	/// <summary>
	/// The creature's type ID.
	/// </summary>
	public int ID {
		get { return status.ZombieID; }
	}
	public bool IsLock {
		get { return status.IsLock; }
		set { status.IsLock = value; }
	}
	public bool IsDispatched {
		get { return status.IsDispatched; }
		set { status.IsDispatched = value; }
	}
	// ------------------------------------------------------------------
}
