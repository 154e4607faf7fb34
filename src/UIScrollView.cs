using UnityEngine;

/// <summary>
/// Base of the scrolling list windows (UIAchievement); it adds nothing of its own.
/// </summary>
public class UIScrollView : MonoBehaviour {
}
