using UnityEngine;

/// <summary>
/// Creature research panel. Item is the row template the lobby copies for each creature type.
/// </summary>
public class UIFirmingZombie : MonoBehaviour {

	public UIFirmingZombieItem Item;
}
