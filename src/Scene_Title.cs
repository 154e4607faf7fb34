using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Root of the title scene: the references TitlePage binds to.
/// </summary>
public class Scene_Title : MonoBehaviour
{
    public Canvas UICanvas;
    public Button StartButton;
    /// <summary>
    /// Shown while the title initializes.
    /// </summary>
    public GameObject InitGO;
    public Image BlackMask;
    public Animator IntroAni;
    public Animator LogoAni;
}
