using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Dispatch window: one row per creature that may go, chosen by clicking its row up to the
/// account level's allowed count, and the minutes set within that level's limit.
/// </summary>
public class UIDispatch : MonoBehaviour {

	public Button GoButton;
	public UIDispatchItem BaseItem;
	public Text ChosenCount;
	public Text MinuteText;
	public Button MinuteDownBttn;
	public Button MinuteUpBttn;

	/// <summary>
	/// The chosen creatures; GoButton hands them to the lobby's startDispatch.
	/// </summary>
	public List<Zombie> CandidZombie { get; } = new List<Zombie>();
	public int CurrentSetMinute { get; private set; }

	// items[i] shows candidates[i]; items[0] is BaseItem itself.
	private List<UIDispatchItem> items = new List<UIDispatchItem>();
	private List<Zombie> candidates = new List<Zombie>();
	private int allowCount;
	private int maxMinute;

	private void Awake() {
		this.MinuteDownBttn.onClick.AddListener(() => changeMinute(-1));
		this.MinuteUpBttn.onClick.AddListener(() => changeMinute(1));
	}

	public void RefreshInfo() {
		App app = App.Instance;
		DispatchDB limit = app.GameData.DispatchDic[app.UserProperty.AccountLevel];
		this.allowCount = limit.AllowCount;
		this.maxMinute = limit.Minutes;
		// The first opening starts at the limit; later ones keep the last setting within it.
		this.CurrentSetMinute = this.CurrentSetMinute > 0 ? Mathf.Min(this.CurrentSetMinute, this.maxMinute) : this.maxMinute;

		// Creatures already away or locked stay home. Nothing is chosen when the window opens.
		this.candidates.Clear();
		foreach (Zombie zom in app.GetCurrentZombies()) {
			if (zom.LobbyData.IsDispatched || zom.LobbyData.IsLock)
				continue;
			this.candidates.Add(zom);
		}
		this.CandidZombie.Clear();

		if (this.items.Count == 0)
			setupItem(this.BaseItem);

		for (int i = 0; i < this.candidates.Count; i++) {
			UIDispatchItem item = i < this.items.Count ? this.items[i] : createItem();
			item.gameObject.SetActive(true);
			item.Name.text = app.Lang.Word(this.candidates[i].ZombieID);
			item.Check.SetActive(false);
		}
		// Rows left from a longer list are hidden.
		for (int i = this.candidates.Count; i < this.items.Count; i++)
			this.items[i].gameObject.SetActive(false);

		refreshChosenCount();
		refreshMinute();
	}

	private UIDispatchItem createItem() {
		GameObject newItem = UnityEngine.Object.Instantiate(this.BaseItem.gameObject);
		newItem.transform.SetParent(this.BaseItem.transform.parent);
		newItem.transform.localScale = Vector3.one;
		return setupItem(newItem.GetComponent<UIDispatchItem>());
	}

	private UIDispatchItem setupItem(UIDispatchItem item) {
		int index = this.items.Count;
		item.gameObject.name = string.Format("Item ({0})", index + 1);
		// Each row's button has a name of its own, so a row can be clicked by name.
		item.SelectButton.gameObject.name = string.Format("DispatchZombie{0}", index + 1);
		item.SelectButton.onClick.RemoveAllListeners();
		item.SelectButton.onClick.AddListener(() => toggleChoice(index));
		this.items.Add(item);
		return item;
	}

	// A click chooses the row's creature, or unchooses it; beyond the allowed count it is ignored.
	private void toggleChoice(int index) {
		Zombie zom = this.candidates[index];
		if (this.CandidZombie.Remove(zom)) {
			this.items[index].Check.SetActive(false);
		}
		else if (this.CandidZombie.Count < this.allowCount) {
			this.CandidZombie.Add(zom);
			this.items[index].Check.SetActive(true);
		}
		refreshChosenCount();
	}

	// One minute a click, between 1 and the level's limit.
	private void changeMinute(int delta) {
		this.CurrentSetMinute = Mathf.Min(this.maxMinute, Mathf.Max(1, this.CurrentSetMinute + delta));
		refreshMinute();
	}

	private void refreshChosenCount() {
		this.ChosenCount.text = string.Format("{0}/{1}", this.CandidZombie.Count, this.allowCount);
	}

	private void refreshMinute() {
		this.MinuteText.text = App.Instance.Lang.TimeSecToHHMMSS(this.CurrentSetMinute * 60);
	}
}
