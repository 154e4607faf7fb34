using UnityEngine;

/// <summary>
/// Payload of App.OnZombieComposite: where two creatures merged and the type ID they had.
/// </summary>
public class ZombieCompositeInfo {
	public Vector3 Pos;
	public int ZomID;
}
