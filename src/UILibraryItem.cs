using System;
using System.Collections.Generic;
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
	/// Adds the row of entry id to items: this row for the first entry, a copy beside it for the
	/// next. The row is named kind + id and its reward button "Lib" + kind + "Reward" + id (so it
	/// can be clicked by name); a reward click calls onTakeReward(id).
	/// </summary>
	public void AddRow(Dictionary<int, UILibraryItem> items, string kind, int id, Action<int> onTakeReward) {
		UILibraryItem item = this;
		if (items.Count > 0) {
			GameObject newItem = UnityEngine.Object.Instantiate(this.gameObject);
			newItem.transform.SetParent(this.transform.parent);
			newItem.transform.localScale = Vector3.one;
			item = newItem.GetComponent<UILibraryItem>();
		}
		item.gameObject.name = kind + id;
		item.RewardButton.gameObject.name = "Lib" + kind + "Reward" + id;
		item.RewardButton.onClick.RemoveAllListeners();
		item.RewardButton.onClick.AddListener(() => onTakeReward(id));
		items.Add(id, item);
	}

	/// <summary>
	/// Shows each row's name and count; its reward (rewardText) while rewardDic has one not taken
	/// yet, and the reward button only while that reward can be taken (a count above 0).
	/// </summary>
	public static void RefreshRows(Dictionary<int, UILibraryItem> items, Dictionary<int, int> counts, Dictionary<int, RewardDB> rewardDic, Dictionary<int, DateTime> takeDateDic, Func<RewardDB, string> rewardText) {
		foreach (KeyValuePair<int, UILibraryItem> pair in items) {
			int count;
			counts.TryGetValue(pair.Key, out count);

			UILibraryItem item = pair.Value;
			bool rewardLeft = rewardDic.ContainsKey(pair.Key) && !UIRewardUnit.IsTaken(takeDateDic, pair.Key);
			item.Name.text = App.Instance.Lang.Word(pair.Key);
			item.Count.text = string.Format("{0:#,##0}", count);
			item.Reward.text = rewardLeft ? rewardText(rewardDic[pair.Key]) : string.Empty;
			item.RewardButton.gameObject.SetActive(rewardLeft && count > 0);
		}
	}
}
