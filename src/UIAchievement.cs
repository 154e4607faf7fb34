/*
 * Achievement scroll view that adds an inspector array of achievement item components to its base
 * class.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAchievement : UIScrollView {

	public UIAchievementItem[] Item;
}
