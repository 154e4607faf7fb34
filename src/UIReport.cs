using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

/// <summary>
/// The player's record: creatures, gold, gems, account level, best stage, creatures made and
/// monsters killed. Its background (or the back key) closes it.
/// </summary>
public class UIReport : MonoBehaviour {

	public Button BackgroundBttn;
	public Text ZombieCount;
	public Text Gold;
	public Text Gem;
	public Text AccountLevel;
	public Text BestStage;
	public Text MadeCount;
	public Text KillCount;

	private IDisposable backgroundCanceler;

	/// <summary>
	/// Fills the record from the user's data. The lobby calls it as the report opens, so it also
	/// sets up the close once per opening.
	/// </summary>
	public void Refresh() {
		App app = App.Instance;
		UserProperty up = app.UserProperty;

		this.ZombieCount.text = up.ZombieList.Count.ToString();
		this.Gold.text = app.Lang.Gold(up.Gold.Value, false);
		this.Gem.text = string.Format("{0:#,##0}", up.Gem.Value);
		this.AccountLevel.text = up.AccountLevel.ToString();
		this.BestStage.text = up.MaxClearedStage.ToString();
		this.MadeCount.text = string.Format("{0:#,##0}", sum(up.ZombieMakeCountDic));
		this.KillCount.text = string.Format("{0:#,##0}", sum(up.MonsterKillCountDic));

		if (this.backgroundCanceler != null)
			return;

		Action closeWindow = () => this.gameObject.SetActive(false);

		// A background click pops the close pushed for the back key before closing.
		app.BackKeyExecute.Push(closeWindow);
		this.backgroundCanceler = this.BackgroundBttn.OnClickAsObservable()
			.First()
			.Subscribe(back => {
				app.BackKeyExecute.Pop();
				closeWindow();
			});
	}

	private void OnDisable() {
		// However the report was hidden, the next opening sets up its close again.
		if (this.backgroundCanceler != null) {
			this.backgroundCanceler.Dispose();
			this.backgroundCanceler = null;
		}
	}

	private static long sum(Dictionary<int, int> counts) {
		long total = 0;
		foreach (int count in counts.Values)
			total += count;
		return total;
	}
}
