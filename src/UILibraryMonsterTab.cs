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

		for (int i = 0; i < monsterIDs.Count; i++) {
			int monsterID = monsterIDs[i];
			UILibraryItem item = i == 0 ? this.BaseItem : this.BaseItem.CloneRow();
			item.Setup(string.Format("Monster{0}", monsterID), string.Format("LibMonsterReward{0}", monsterID), () => takeReward(monsterID));
			this.items.Add(monsterID, item);
		}

		if (monsterIDs.Count == 0)
			this.BaseItem.gameObject.SetActive(false);
	}

	public void RefreshUI() {
		App app = App.Instance;
		UserProperty up = app.UserProperty;
		Dictionary<int, RewardDB> rewardDic = app.GameData.MonsterRewardDic;

		foreach (KeyValuePair<int, UILibraryItem> pair in this.items) {
			int killCount;
			up.MonsterKillCountDic.TryGetValue(pair.Key, out killCount);

			string rewardText = string.Empty;
			bool canTake = false;
			if (rewardDic.ContainsKey(pair.Key) && !UIRewardUnit.IsTaken(up.MonRewardTakeDateDic, pair.Key)) {
				rewardText = app.Lang.Gold(rewardDic[pair.Key].Gold, true);
				canTake = killCount > 0;
			}
			pair.Value.Refresh(app.Lang.Word(pair.Key), killCount, rewardText, canTake);
		}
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
