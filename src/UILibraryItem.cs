using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of a library list: a creature or monster, its count and its reward button.
/// </summary>
public class UILibraryItem : MonoBehaviour {

	public Text Name;
	public Text Count;
	public Text Reward;
	public Button RewardButton;

	/// <summary>
	/// Makes a copy of this row beside it, for the next entry of the list.
	/// </summary>
	public UILibraryItem CloneRow() {
		GameObject newItem = UnityEngine.Object.Instantiate(this.gameObject);
		newItem.transform.SetParent(this.transform.parent);
		newItem.transform.localScale = Vector3.one;
		return newItem.GetComponent<UILibraryItem>();
	}

	/// <summary>
	/// Names the row and its reward button after the entry (buttonName lets it be clicked by
	/// name) and sets what a reward click does.
	/// </summary>
	public void Setup(string rowName, string buttonName, Action onTakeReward) {
		this.gameObject.name = rowName;
		this.RewardButton.gameObject.name = buttonName;
		this.RewardButton.onClick.RemoveAllListeners();
		this.RewardButton.onClick.AddListener(() => onTakeReward());
	}

	/// <summary>
	/// rewardText is empty when the entry has no reward left; the button shows only while the
	/// reward can be taken.
	/// </summary>
	public void Refresh(string name, int count, string rewardText, bool canTake) {
		this.Name.text = name;
		this.Count.text = string.Format("{0:#,##0}", count);
		this.Reward.text = rewardText;
		this.RewardButton.gameObject.SetActive(canTake);
	}
}
