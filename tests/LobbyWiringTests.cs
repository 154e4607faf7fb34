// Every lobby button reaches its panel, once per click; the back key closes what it opened.
using System;
using GameServices;
using UnityEngine;
using Xunit;

public class LobbyWiringTests
{
	/// <summary>
	/// Reads App.Instance on each use, so after a new Game.Start it points to the current App, not
	/// a stale one.
	/// </summary>
	static App app => App.Instance;

	// Dispatch opens at account level 10, the showdown after stage 50.
	static LobbyPage toLobby() {
		Game.Start();
		// The callback edits the user data before the lobby is built, so both gated buttons are
		// there when it loads.
		return Game.ToLobby(u => { u.AccountLevel = 10; u.MaxClearedStage = 51; });
	}

	// Clicks the button; the panel is open and exactly one close action waits for the back key.
	static void opens(string button, string panel, int backKeys = 1) {
		Game.Click(button);
		Game.RunUntil(() => app.BackKeyExecute.Count >= backKeys, 2f, button);
		Player.Run(0.5f);
		Assert.True(Game.IsActive(panel), button + " opens " + panel);
		Assert.Equal(backKeys, app.BackKeyExecute.Count);
	}

	/// <summary>
	/// Escape must close the panel and leave the back-key stack empty.
	/// </summary>
	static void back(string panel) {
		Player.PressKey(KeyCode.Escape);
		Player.Run(1f);
		Assert.False(Game.IsActive(panel), "back closes " + panel);
		Assert.Empty(app.BackKeyExecute);
	}

	[Fact]
	public void EachButtonOpensItsPanelOncePerClick() {
		LobbyPage page = toLobby();
		Assert.False(Game.IsActive("Scene_Lobby/DispatchCancelUI"));
		Assert.False(Game.IsActive("Scene_Lobby/CandyReceivePopup"));

		// Stage select counts as open when its first select button is active.
		opens("ToBattleButton", "Scene_Lobby/StageSelectUI/RefLine/Items0/SelectButton");
		back("Scene_Lobby/StageSelectUI");
		Assert.True(Game.IsActive("ToBattleButton"));
		opens("Scene_Lobby/ShowdownButton/Button", "Scene_Lobby/ShowdownWindow");
		back("Scene_Lobby/ShowdownWindow");
		opens("RewardsButton", "Scene_Lobby/RewardsParent");
		Assert.True(Game.IsActive("Scene_Lobby/AchieveUI"));
		back("Scene_Lobby/RewardsParent");
		// Achievements and the libraries switch views inside the rewards panel and add no close
		// action. Opening a library hides AchieveUI.
		opens("AchieveButton", "Scene_Lobby/AchieveUI", 0);
		opens("LibraryZombieButton", "Scene_Lobby/LibraryZombieUI", 0);
		Assert.False(Game.IsActive("Scene_Lobby/AchieveUI"));
		opens("LibraryMonsterButton", "Scene_Lobby/LibraryMonsterUI", 0);
		// CandyShop must leave exactly one back key, so the reward views left none behind.
		opens("CandyShopButton", "Scene_Lobby/CandyShopUI");
		back("Scene_Lobby/CandyShopUI");
		opens("ConfigButton", "Scene_Lobby/OptionUI");
		back("Scene_Lobby/OptionUI");
		opens("QuestButton", "Scene_Lobby/QuestUI");
		back("Scene_Lobby/QuestUI");
		opens("ReportButton", "Scene_Lobby/ReportUI");
		back("Scene_Lobby/ReportUI");

		// Research: its sub-panels, then its back button hides them all.
		opens("ResearchButton", "Scene_Lobby/FirmingZombieUI");
		opens("FirmingBattleButton", "Scene_Lobby/FirmingBattleUI");
		opens("FirmingProductButton", "Scene_Lobby/FirmingProductUI");
		opens("InventionButton", "Scene_Lobby/InventionUI/ScrollView");
		// The research back button, not Escape, hides the sub-panels and their buttons and empties
		// the stack.
		Game.Click("FirmingBackButton");
		Assert.False(Game.IsActive("Scene_Lobby/InventionUI/ScrollView"));
		Assert.False(Game.IsActive("Scene_Lobby/SubResearchButtonParent"));
		Assert.Empty(app.BackKeyExecute);
		opens("DispatchButton", "Scene_Lobby/DispatchUI");
		Game.Click("DispatchBackButton");
		Assert.False(Game.IsActive("Scene_Lobby/DispatchUI"));
		Assert.Empty(app.BackKeyExecute);

		// Toggles: a second subscription would undo the first.
		Game.Click("GameServiceButton");
		Assert.True(Game.IsActive("Scene_Lobby/GPGSGroup"));
		Game.Click("GameServiceButton");
		Assert.False(Game.IsActive("Scene_Lobby/GPGSGroup"));
		// ScreensOpened counts the game-service screens shown, so the two clicks must add exactly
		// 2.
		int screens = PlatformGameService.ScreensOpened;
		Game.Click("LeaderboardButton");
		Game.Click("AchivementButton");
		Player.Run(0.5f);
		Assert.Equal(screens + 2, PlatformGameService.ScreensOpened);
		Application.OpenedURLs.Clear();
		Game.Click("MoreGames");
		// Clearing first makes the one-URL check show that the button has a single handler.
		Assert.Single(Application.OpenedURLs);

		// Locked auto production: the free boost once, so the timer fills without leaving.
		Game.Click("AutoProductBttn");
		// While locked, the button grants the full AutoProductTime on the timer and keeps the
		// current page.
		Assert.Equal(app.GameData.AutoProductTime, app.UserProperty.AutoProductTime);
		Assert.Same(page, app.CurrentPage);
		// Unlocked: each click toggles the pause once.
		app.UserProperty.ProductLevelDic[eProductFirmType.AutoProductTime] = 1;
		bool paused = app.UserProperty.PauseAutoProduct;
		Game.Click("AutoProductBttn");
		Assert.Equal(!paused, app.UserProperty.PauseAutoProduct);
		// Locked auto composite: the watch-ad page grants it (editor: no ad) and a new lobby loads.
		Game.Click("AutoCompositeBttn");
		// The watch-ad path loads a new LobbyPage instance, which must differ from page and have
		// its NewbieButton active.
		Game.RunUntil(() => app.CurrentPage is LobbyPage && app.CurrentPage != page && Game.IsActive("Scene_Lobby/NewbieButton"), 30f);
		Assert.Equal(app.GameData.AutoCompositeTime, app.UserProperty.AutoCompositeTimer);

		// A stage leaves for the battle scene; its exit comes back to a lobby that credits the time away.
		Player.Run(3f);
		Game.Click("ToBattleButton");
		Player.Run(1f);
		Game.Click("Scene_Lobby/StageSelectUI/RefLine/Items0/SelectButton");
		Game.RunUntil(() => Game.IsActive("Scene_Battle/ExitGameBttn"), 10f);
		Assert.IsType<BattlePage>(app.CurrentPage);
		// The stack is zeroed before 25 s in battle. Back in the lobby, 2 or 3 stacks must be
		// credited. NewbieProductTime is 10 s, so 25 s plus loading gives 2, or 3 when the loading
		// is long.
		app.UserProperty.NewbieStackCount = 0;
		Player.Run(25f);
		Game.Click("Scene_Battle/ExitGameBttn");
		Game.RunUntil(() => app.CurrentPage is LobbyPage && Game.IsActive("Scene_Lobby/NewbieButton"), 10f);
		Player.Run(1f);
		Assert.InRange(app.UserProperty.NewbieStackCount, 2, 3);
	}

	[Fact]
	public void HeldDragScrollsTheLobbyDownWithinItsLimits() {
		Game.Start();
		Game.ToLobby();
		// Presses the scroller, holds for half a second, moves by dy for one frame, then releases.
		Action<float> drag = dy => {
			Player.Press(Player.Find("App/VerticalScroller"));
			Player.Run(0.5f);
			Player.MousePosition += new Vector3(0f, dy, 0f);
			Player.Frame();
			Player.Release();
		};
		drag(300f);
		// From the top at 6.7, a 300-pixel drag lowers the camera by 3.15. 1000 more pixels stop
		// at 1.75, and a 3000-pixel drag back stops at 6.7.
		Assert.Equal(6.7 - 3.15, app.MainCamera.transform.position.y, 3);
		drag(1000f);
		Assert.Equal(1.75, app.MainCamera.transform.position.y, 3);
		drag(-3000f);
		Assert.Equal(6.7, app.MainCamera.transform.position.y, 3);
	}

	[Fact]
	public void EditorKeysWork() {
		toLobby();
		UserProperty up = app.UserProperty;
		int level = up.AccountLevel;
		long gold = up.Gold.Value, gem = up.Gem.Value;
		// L adds one level, Alpha1 adds gold and Alpha2 adds gems.
		foreach (KeyCode key in new[] { KeyCode.L, KeyCode.Alpha1, KeyCode.Alpha2 }) {
			Player.PressKey(key);
			Player.Frame();
		}
		Player.Run(1f);
		Assert.Equal(level + 1, up.AccountLevel);
		// The ranges accept one press's amount and reject a doubled one: gold must rise by at
		// least 50,000,000 and less than 100,000,000.
		Assert.True(up.Gold.Value >= gold + 50000000 && up.Gold.Value < gold + 100000000);
		Assert.True(up.Gem.Value >= gem + 10000 && up.Gem.Value < gem + 20000);

		Player.PressKey(KeyCode.A);
		Player.Frame();
		Assert.True(Game.IsActive("App/Splash"));
		up.MaxClearedStage = 1;
		Player.PressKey(KeyCode.S);
		Player.Frame();
		// S raises the best cleared stage from 1 to 51, whatever it was before.
		Assert.Equal(51, up.MaxClearedStage);
		PlayerPrefs.SetString("UM_InAppPurchaseManagerproductID_RemoveAD", "1");
		Player.PressKey(KeyCode.R);
		Player.Frame();
		Assert.False(PlayerPrefs.HasKey("UM_InAppPurchaseManagerproductID_RemoveAD"));
		up.CoolTimeDic[eCoolTime.Overload] = DateTime.MaxValue;
		Player.PressKey(KeyCode.O);
		Player.Frame();
		// O ends the overload cooldown, moving it from the far future to no later than now.
		Assert.True(up.CoolTimeDic[eCoolTime.Overload] <= app.CurrentTime);
		Player.PressKey(KeyCode.P);
		Player.Run(0.5f);
		Assert.True(Game.IsActive("App/PopupWindow"));
	}
}
