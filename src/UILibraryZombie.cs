using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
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
		List<int> madeIDs = app.UserProperty.ZombieMakeCountDic.Where(pair => pair.Value > 0).Select(pair => pair.Key).ToList();
		bool exist = UIRewardUnit.IsExistReward(app.GameData.ZombieRewardDic, app.UserProperty.ZomRewardTakeDateDic, madeIDs);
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
			this.BaseItem.AddRow(this.items, "Zombie", zombieIDs[i], takeReward);
			yield return null;
		}

		this.Initialized = true;
	}

	public void RefreshUI() {
		App app = App.Instance;
		UILibraryItem.RefreshRows(this.items, app.UserProperty.ZombieMakeCountDic, app.GameData.ZombieRewardDic, app.UserProperty.ZomRewardTakeDateDic, reward => string.Format("{0:#,##0}", reward.Gem));
		IsExistLibZomReward();
	}

	private void takeReward(int zombieID) {
		App app = App.Instance;
		// Marked before the gems are added, so the save that comes with them keeps the mark.
		app.UserProperty.ZomRewardTakeDateDic[zombieID] = app.CurrentTime;
		this.ChangeGem(app.GameData.ZombieRewardDic[zombieID].Gem, true, true, true);
		RefreshUI();
	}
}
