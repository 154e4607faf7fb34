using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds ending-scene references.
/// </summary>
public class Scene_Ending : MonoBehaviour
{
    public Canvas UICanvas;         // Global UI Canvas
    public Animator IntroAni;
    public Button StartButton;	                // Touch to Start 버튼
}
