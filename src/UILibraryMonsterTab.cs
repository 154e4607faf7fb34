using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One tab of the monster library: a row per monster with its kill count. A monster killed at
/// least once pays its MonsterRewardDic reward in gold, once; OnGetReward tells when.
/// </summary>
public class UILibraryMonsterTab : MonoBehaviour {

	public UILibraryItem BaseItem;

	public Broadcaster OnGetReward { get { return this.onGetReward.Broadcaster; } }

	private Broadcaster.MIC onGetReward = new Broadcaster.MIC();
	private Dictionary<int, UILibraryItem> items = new Dictionary<int, UILibraryItem>();
	private Func<long, bool, bool, bool, bool> changeGold;

	/// <summary>
	/// Builds the tab's rows; rewards are paid through changeGold.
	/// </summary>
	public void Initialize(List<int> monsterIDs, Func<long, bool, bool, bool, bool> changeGold) {
		this.changeGold = changeGold;

		foreach (int monsterID in monsterIDs)
			this.BaseItem.AddRow(this.items, "Monster", monsterID, takeReward);

		if (monsterIDs.Count == 0)
			this.BaseItem.gameObject.SetActive(false);
	}

	public void RefreshUI() {
		App app = App.Instance;
		UILibraryItem.RefreshRows(this.items, app.UserProperty.MonsterKillCountDic, app.GameData.MonsterRewardDic, app.UserProperty.MonRewardTakeDateDic, reward => app.Lang.Gold(reward.Gold, true));
	}

	private void takeReward(int monsterID) {
		App app = App.Instance;
		// Marked before the gold is added, so the save that comes with it keeps the mark.
		app.UserProperty.MonRewardTakeDateDic[monsterID] = app.CurrentTime;
		this.changeGold(app.GameData.MonsterRewardDic[monsterID].Gold, true, true, true);
		RefreshUI();
		this.onGetReward.Say();
	}
}
