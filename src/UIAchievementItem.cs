/*
 * Holds inspector references for one achievement row: type, name and description texts, progress
 * count and gauge, claim button and reward text.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAchievementItem : MonoBehaviour {

    public eAchieveItem Type;
    public Text Name;
    public Text Discript;
    public Text ProcessCount;
    public Slider ProcessGauge;
    public Button GetButton;
    public Text Reward;
}
