using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The lobby's showdown button with the time left in the current showdown period. A period
/// lasts GameData.ShowdownOpenDuration and ends at the user's ShowdownClose cool time.
/// </summary>
public class UIShowdownButton : MonoBehaviour {

	public Button Button;
	public Text RemainTime;

	/// <summary>
	/// Start of the current period; clears at or after it count for this period.
	/// </summary>
	public DateTime OpenTime {
		get {
			renewPeriod();
			App app = App.Instance;
			return app.UserProperty.CoolTimeDic[eCoolTime.ShowdownClose] - app.GameData.ShowdownOpenDuration;
		}
	}

	public void ShowdownButtonInitialize() {
		SetTime();
	}

	public void SetTime() {
		renewPeriod();
		App app = App.Instance;
		TimeSpan remain = app.UserProperty.CoolTimeDic[eCoolTime.ShowdownClose] - app.CurrentTime;
		this.RemainTime.text = app.Lang.TimeSecToHHMMSS((int)remain.TotalSeconds);
	}

	// Once a period has closed (or none was ever opened) a new one starts now, so the clears of
	// the old period no longer mask its stages.
	private void renewPeriod() {
		App app = App.Instance;
		if (app.UserProperty.CoolTimeDic[eCoolTime.ShowdownClose] <= app.CurrentTime)
			app.UserProperty.CoolTimeDic[eCoolTime.ShowdownClose] = app.CurrentTime + app.GameData.ShowdownOpenDuration;
	}
}
