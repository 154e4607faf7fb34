using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Creature library: one row per creature type with how many were made. A type made at least
/// once pays its ZombieRewardDic reward in gems, once.
/// </summary>
public class UILibraryZombie : MonoBehaviour {

	public UILibraryItem BaseItem;

	public GameObject RewardNoticeIcon { get; set; }
	public bool Initialized { get; private set; }
	public Func<long, bool, bool, bool, bool> ChangeGem { get; set; }

	private Dictionary<int, UILibraryItem> items = new Dictionary<int, UILibraryItem>();

	/// <summary>
	/// Lights RewardNoticeIcon when a reward can be taken, and says so.
	/// </summary>
	public bool IsExistLibZomReward() {
		App app = App.Instance;
		bool exist = UIRewardUnit.IsExistReward(app.GameData.ZombieRewardDic, app.UserProperty.ZomRewardTakeDateDic, madeZombieIDs());
		this.RewardNoticeIcon.SetActive(exist);
		return exist;
	}

	/// <summary>
	/// Builds the rows, one a frame. Runs under FromMicroCoroutine, so it yields only null.
	/// </summary>
	public IEnumerator Initialize() {
		List<int> zombieIDs = new List<int>(App.Instance.GameData.ZombieDic.Keys);
		zombieIDs.Sort();

		for (int i = 0; i < zombieIDs.Count; i++) {
			int zombieID = zombieIDs[i];
			UILibraryItem item = i == 0 ? this.BaseItem : this.BaseItem.CloneRow();
			item.Setup(string.Format("Zombie{0}", zombieID), string.Format("LibZombieReward{0}", zombieID), () => takeReward(zombieID));
			this.items.Add(zombieID, item);
			yield return null;
		}

		this.Initialized = true;
	}

	public void RefreshUI() {
		App app = App.Instance;
		UserProperty up = app.UserProperty;
		Dictionary<int, RewardDB> rewardDic = app.GameData.ZombieRewardDic;

		foreach (KeyValuePair<int, UILibraryItem> pair in this.items) {
			int madeCount;
			up.ZombieMakeCountDic.TryGetValue(pair.Key, out madeCount);

			string rewardText = string.Empty;
			bool canTake = false;
			if (rewardDic.ContainsKey(pair.Key) && !UIRewardUnit.IsTaken(up.ZomRewardTakeDateDic, pair.Key)) {
				rewardText = string.Format("{0:#,##0}", rewardDic[pair.Key].Gem);
				canTake = madeCount > 0;
			}
			pair.Value.Refresh(app.Lang.Word(pair.Key), madeCount, rewardText, canTake);
		}

		IsExistLibZomReward();
	}

	private void takeReward(int zombieID) {
		App app = App.Instance;
		// Marked before the gems are added, so the save that comes with them keeps the mark.
		app.UserProperty.ZomRewardTakeDateDic[zombieID] = app.CurrentTime;
		this.ChangeGem(app.GameData.ZombieRewardDic[zombieID].Gem, true, true, true);
		RefreshUI();
	}

	private List<int> madeZombieIDs() {
		List<int> ids = new List<int>();
		foreach (KeyValuePair<int, int> pair in App.Instance.UserProperty.ZombieMakeCountDic) {
			if (pair.Value > 0)
				ids.Add(pair.Key);
		}
		return ids;
	}
}
