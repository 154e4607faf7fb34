using UnityEngine;

/// <summary>
/// Effect prefabs.
/// </summary>
public class FXElements : MonoBehaviour {
	public FXDestroySelf OverloadCompositeFX;
}
