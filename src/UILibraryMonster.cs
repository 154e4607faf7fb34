using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Monster library with a tab for the normal monsters and one for the bosses; the tab buttons
/// switch between them.
/// </summary>
public class UILibraryMonster : MonoBehaviour {

	public UILibraryMonsterTab NormalTab;
	public UILibraryMonsterTab BossTab;
	public Button NormalTabBttn;
	public Button BossTabBttn;

	public GameObject RewardNoticeIcon { get; set; }
	public bool Initialized { get; private set; }
	public Func<long, bool, bool, bool, bool> ChangeGold { get; set; }

	/// <summary>
	/// Lights RewardNoticeIcon when a reward can be taken, and says so.
	/// </summary>
	public bool IsExistLibMonReward() {
		App app = App.Instance;
		List<int> killedIDs = app.UserProperty.MonsterKillCountDic.Where(pair => pair.Value > 0).Select(pair => pair.Key).ToList();
		bool exist = UIRewardUnit.IsExistReward(app.GameData.MonsterRewardDic, app.UserProperty.MonRewardTakeDateDic, killedIDs);
		this.RewardNoticeIcon.SetActive(exist);
		return exist;
	}

	public IEnumerator Initialize() {
		List<int> monsterIDs = new List<int>(App.Instance.GameData.MonsterDic.Keys);
		monsterIDs.Sort();

		// The monster table numbers the normal monsters below 3000 and the bosses from 3000 on;
		// key 0 is no monster.
		List<int> normalIDs = new List<int>();
		List<int> bossIDs = new List<int>();
		foreach (int id in monsterIDs) {
			if (id == 0)
				continue;
			if (id >= 3000)
				bossIDs.Add(id);
			else
				normalIDs.Add(id);
		}

		this.NormalTab.Initialize(normalIDs, this.ChangeGold);
		yield return null;
		this.BossTab.Initialize(bossIDs, this.ChangeGold);
		yield return null;

		this.NormalTabBttn.onClick.AddListener(() => showTab(false));
		this.BossTabBttn.onClick.AddListener(() => showTab(true));
		showTab(false);

		this.Initialized = true;
	}

	public void RefreshUI() {
		this.NormalTab.RefreshUI();
		this.BossTab.RefreshUI();
		IsExistLibMonReward();
	}

	private void showTab(bool boss) {
		this.NormalTab.gameObject.SetActive(!boss);
		this.BossTab.gameObject.SetActive(boss);
	}
}
