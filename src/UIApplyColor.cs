/*
 * Sets the Target image's color to ApplyColor whenever ChangeColor is called, for example from a
 * UI event.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIApplyColor : MonoBehaviour {

    public Image Target;
    public Color ApplyColor;

    public void ChangeColor()
    {
        Target.color = ApplyColor;
    }
}
