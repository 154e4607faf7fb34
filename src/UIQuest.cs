using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

/// <summary>
/// Quest window. The quests follow the creature types in order: the quest is to make the first
/// type not made yet, and making it completes the quest.
/// </summary>
public class UIQuest : MonoBehaviour {

	public Button BackgroundBttn;
	public Text QuestName;

	private LobbyPage page;
	private GameObject questButton;
	private int shownQuestID;
	private IDisposable backgroundCanceler;

	/// <summary>
	/// A quest is under way once the tutorial has reached the quests (step 110, where the lobby
	/// starts showing the quest button) and one remains.
	/// </summary>
	public static bool HasActiveQuest() {
		return App.Instance.UserProperty.Tutorial >= 110 && IsRemainQuest();
	}

	public static bool IsRemainQuest() {
		int questID;
		return tryGetCurrentQuest(out questID);
	}

	public void Initialize(LobbyPage page, GameObject questButton) {
		this.page = page;
		this.questButton = questButton;

		int questID;
		tryGetCurrentQuest(out questID);
		showQuest(questID);
	}

	/// <summary>
	/// When the shown quest is done the next one takes its place; after the last one the quest
	/// button goes away.
	/// </summary>
	public void CheckQuestComplete() {
		int questID;
		bool remain = tryGetCurrentQuest(out questID);
		if (remain && questID == this.shownQuestID)
			return;

		showQuest(questID);
		if (!remain)
			this.questButton.SetActive(false);
	}

	public void OpenWindow() {
		if (this.gameObject.activeSelf)
			return;

		App app = App.Instance;
		this.page.SetZombieDisableTouch();

		app.FadeInWindow(this.gameObject, 16f, true).Subscribe(next => {
			Action closeWindow = () => {
				this.backgroundCanceler.Dispose();
				this.page.SetZombieEnableTouch();
				app.FadeOutWindow(this.gameObject, 24f, true).Subscribe();
			};

			// A background click pops the close pushed for the back key before closing.
			app.BackKeyExecute.Push(closeWindow);
			this.backgroundCanceler = this.BackgroundBttn.OnClickAsObservable()
				.First()
				.Subscribe(back => {
					app.BackKeyExecute.Pop();
					closeWindow();
				});
		});
	}

	private void showQuest(int questID) {
		this.shownQuestID = questID;
		this.QuestName.text = questID == 0 ? string.Empty : App.Instance.Lang.Word(questID);
	}

	// The current quest is the lowest creature type whose make count is still 0.
	private static bool tryGetCurrentQuest(out int questID) {
		App app = App.Instance;
		List<int> zombieIDs = new List<int>(app.GameData.ZombieDic.Keys);
		zombieIDs.Sort();

		foreach (int zombieID in zombieIDs) {
			int madeCount;
			app.UserProperty.ZombieMakeCountDic.TryGetValue(zombieID, out madeCount);
			if (madeCount == 0) {
				questID = zombieID;
				return true;
			}
		}

		questID = 0;
		return false;
	}
}
