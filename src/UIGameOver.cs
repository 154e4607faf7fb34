using UnityEngine;

// Component of the battle scene (Scene_Battle); the battle itself is not in these files.
public class UIGameOver : MonoBehaviour {
}
