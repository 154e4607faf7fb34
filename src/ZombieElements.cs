using UnityEngine;
using UnityEngine.Rendering;

/// <summary>
/// The creature prefab and the creature icons (each icon sprite is named after its type ID).
/// </summary>
public class ZombieElements : MonoBehaviour {
	// ------------------------------------------------------------------
	public Zombie ZombiePrefab;
	public Sprite[] Icons;
	// ------------------------------------------------------------------
	private void Awake() {
		// The prefab carries the sorting group the lobby states look up on the creature, and
		// stays inactive: only its copies run.
		if(ZombiePrefab.GetComponent<SortingGroup>() == null) {
			ZombiePrefab.gameObject.AddComponent<SortingGroup>();
		}
		ZombiePrefab.gameObject.SetActive(false);
	}
	// ------------------------------------------------------------------
	public Sprite GetIcon(int zombieID) {
		string iconName = zombieID.ToString();
		for(int i = 0; i < Icons.Length; i++) {
			if(Icons[i].name == iconName) {
				return Icons[i];
			}
		}
		return null;
	}
	// ------------------------------------------------------------------
}
