// Achievements, stage select, showdown, libraries and the other lobby panels.
using System;
using System.Linq;
using GameServices;
using UnityEngine;
using Xunit;

public class PanelTests
{
	static App app => App.Instance;
	static UserProperty up => App.Instance.UserProperty;

	/// <summary>
	/// Escape plus one second of game time, with no check of its own.
	/// </summary>
	static void back() {
		Player.PressKey(KeyCode.Escape);
		Player.Run(1f);
	}

	[Fact]
	public void AchievementPastItsGoalPaysItsGemsOnce() {
		Game.Start();
		LobbyPage page = Game.ToLobby(u => u.AchievementStatusDic[eAchieveItem.SpendGold] = 4800);
		Assert.False(page.Bind.NoticeRewardAchieve.activeSelf);
		// Spending counts toward it; a refused spend does not, and says why.
		Assert.True(app.ChangeGold(-300, false, false));
		Assert.False(app.ChangeGold(-1000000, false, true));
		Assert.Equal(app.Lang.Word(1000201), app.Splash.Message.text);
		Game.Click("RewardsButton");
		Player.Run(0.5f);
		UIAchievementItem item = page.Bind.AchieveUI.Item.Single(i => i.Type == eAchieveItem.SpendGold);
		Assert.Equal(3, page.Bind.AchieveUI.Item.Length);
		Assert.Equal("5100 / 5000", item.ProcessCount.text);
		Assert.True(page.Bind.NoticeRewardAchieve.activeSelf);
		// PlayTime's goal has not been reached, so its get button stays disabled.
		Assert.False(page.Bind.AchieveUI.Item.Single(i => i.Type == eAchieveItem.PlayTime).GetButton.enabled);

		long gem = up.Gem.Value;
		// The reward is claimed twice: once by clicking through the hierarchy and once by invoking
		// onClick directly. Gems still rise by only 20, and progress keeps the amount over the
		// goal: 5100 - 5000 = 100.
		Game.Click("Scene_Lobby/AchieveUI/Item1/GetButton");
		item.GetButton.onClick.Invoke();
		Assert.Equal(gem + 20, up.Gem.Value);
		Assert.Equal(100, up.AchievementStatusDic[eAchieveItem.SpendGold]);
		Assert.Equal("100 / 5000", item.ProcessCount.text);
		Assert.False(item.GetButton.enabled);
		Assert.False(page.Bind.NoticeRewardAchieve.activeSelf);
	}

	[Fact]
	public void StageSelectOpensStagesUpToTheOneAfterBestClearedAndStartsTheChosenOne() {
		Game.Start();
		// With 50 cleared, stage 51 is open and 61 is locked. Clicking the locked one must leave
		// the lobby page in place.
		LobbyPage page = Game.ToLobby(u => u.MaxClearedStage = 50);
		Game.Click("ToBattleButton");
		Player.Run(1f);
		const string line2 = "Scene_Lobby/StageSelectUI/Line (3)/";
		Assert.Equal("51", Game.Text(line2 + "Items0/StageText"));
		Assert.False(Game.IsActive(line2 + "Items0/LockIcon"));
		Assert.Equal("61", Game.Text(line2 + "Item (2)/StageText"));
		Assert.True(Game.IsActive(line2 + "Item (2)/LockIcon"));
		Game.Click(line2 + "Item (2)/SelectButton");
		Player.Run(1f);
		Assert.Same(page, app.CurrentPage);

		Game.Click(line2 + "Items0/SelectButton");
		Game.RunUntil(() => Game.IsActive("Scene_Battle/StageCount"), 10f, "the battle");
		Assert.IsType<BattlePage>(app.CurrentPage);
		// Choosing stage 51 sets the requested start stage and the battle's stage label.
		Assert.Equal(51, app.GameData.RequestStartStage);
		Assert.Equal("51", Game.Text("Scene_Battle/StageCount"));
		Assert.Equal(2, Player.Find("Scene_Battle").GetComponent<Scene_Battle>().BannerBack.BackSet.Length);
		Assert.Empty(app.BackKeyExecute);

		Game.Click("ExitGameBttn");
		Game.RunUntil(() => Game.IsActive("Scene_Lobby/NewbieButton"), 30f, "the lobby");
		Assert.IsType<LobbyPage>(app.CurrentPage);
		Assert.False(Game.IsActive("Scene_Battle"));
	}

	[Fact]
	public void ShowdownMasksStagesClearedThisPeriodAndStartsAnother() {
		Game.Start();
		LobbyPage page = Game.ToLobby(u => {
			up.MaxClearedStage = 60;
			up.CoolTimeDic[eCoolTime.ShowdownClose] = app.CurrentTime.AddHours(12);
			up.ShowdownClearDateDic[111] = app.CurrentTime.AddHours(-1);
			up.ShowdownClearDateDic[121] = app.CurrentTime.AddHours(-13);
		});
		const string window = "Scene_Lobby/ShowdownWindow/";
		Assert.StartsWith("11:59:", Game.Text("Scene_Lobby/ShowdownButton/RemainTime"));
		Game.Click("Scene_Lobby/ShowdownButton/Button");
		Player.Run(1f);
		Assert.Equal(app.GameData.ShowdownStageIDs, page.Bind.ShowdownWindow.Items.Select(i => i.StartStageID));
		Assert.True(Game.IsActive(window + "Item (2)/ClearMask"));
		Assert.False(Game.IsActive(window + "Item (3)/ClearMask"));
		// A stage masked as cleared does not start; the lobby page stays.
		Game.Click("Showdown111");
		Player.Run(1f);
		Assert.Same(page, app.CurrentPage);
		back();

		// A new period: last period's clears no longer mask.
		up.CoolTimeDic[eCoolTime.ShowdownClose] = app.CurrentTime;
		Game.Click("Scene_Lobby/ShowdownButton/Button");
		Player.Run(1f);
		Assert.False(Game.IsActive(window + "Item (2)/ClearMask"));
		Assert.StartsWith("23:59:", Game.Text("Scene_Lobby/ShowdownButton/RemainTime"));
		Game.Click("Showdown121");
		Game.RunUntil(() => Game.IsActive("Scene_Battle/StageCount"), 10f, "the showdown");
		// A showdown stage runs in a ShowdownPage, not a BattlePage.
		Assert.IsType<ShowdownPage>(app.CurrentPage);
		Assert.Equal("121", Game.Text("Scene_Battle/StageCount"));
	}

	[Fact]
	public void LibrariesPayEachRewardOnce() {
		Game.Start();
		LobbyPage page = Game.ToLobby(u => {
			// 102 has been made once and 3001 killed twice. 103 was never made, so it has no
			// reward button.
			up.ZombieMakeCountDic[102] = 1;
			up.MonsterKillCountDic[3001] = 2;
		});
		Assert.True(page.Bind.RewardNoticeIcon.activeSelf);
		Game.Click("RewardsButton");
		Game.Click("LibraryZombieButton");
		Game.RunUntil(() => Game.IsActive("Scene_Lobby/LibraryZombieUI"), 5f, "the creature library");
		Assert.True(page.Bind.NoticeRewardLibZom.activeSelf);
		Assert.False(Game.IsActive("LibZombieReward103"));
		long gem = up.Gem.Value;
		Game.Click("LibZombieReward101");
		Game.Click("LibZombieReward102");
		// Together the creature rewards for 101 and 102 pay 15 gems, and each button hides once
		// claimed.
		Assert.Equal(gem + 15, up.Gem.Value);
		Assert.False(Game.IsActive("LibZombieReward101"));
		Assert.False(page.Bind.NoticeRewardLibZom.activeSelf);

		Game.Click("LibraryMonsterButton");
		Game.RunUntil(() => Game.IsActive("Scene_Lobby/LibraryMonsterUI"), 5f, "the monster library");
		Game.Click("BossTabBttn");
		Assert.False(Game.IsActive("Scene_Lobby/LibraryMonsterUI/NormalTab"));
		long gold = up.Gold.Value;
		Game.Click("LibMonsterReward3001");
		// The monster reward pays the gold listed for 3001 in MonsterRewardDic.
		Assert.Equal(gold + app.GameData.MonsterRewardDic[3001].Gold, up.Gold.Value);
		Assert.False(Game.IsActive("LibMonsterReward3001"));
		Assert.False(page.Bind.NoticeRewardLibMon.activeSelf);
		back();
		Assert.False(page.Bind.RewardNoticeIcon.activeSelf);

		// Taken stays taken.
		Game.Start(Game.DataPath);
		page = Game.ToLobby();
		Assert.False(page.Bind.RewardNoticeIcon.activeSelf);
	}

	[Fact]
	public void QuestReportOptionNoticeAndStandInLineDoWhatTheirHandlersWrite() {
		Game.Start();
		LobbyPage page = Game.ToLobby(u => {
			// Every creature ID below 110 is marked as made, which leaves 110 as the quest's
			// target.
			foreach (int id in app.GameData.ZombieDic.Keys.Where(id => id < 110))
				up.ZombieMakeCountDic[id] = 1;
			up.MonsterKillCountDic[2001] = 3;
			up.ProductLevelDic[eProductFirmType.MaxZombieInven] = 5; // capacity 20, as saved
		});
		Game.Click("QuestButton");
		Player.Run(1f);
		Assert.Equal(app.Lang.Word(110), Game.Text("Scene_Lobby/QuestUI/QuestName"));
		back();
		// Once 110 is made, the quest completes and its lobby button is hidden.
		up.ZombieMakeCountDic[110] = 1;
		Game.Click("QuestButton");
		Player.Run(1f);
		Assert.False(Game.IsActive("QuestButton"));
		back();

		Game.Click("ReportButton");
		// The figures come from the user data set above: 2 creatures live, 3 kills of 2001, and
		// the best stage.
		Assert.Equal("2", Game.Text("Scene_Lobby/ReportUI/ZombieCount"));
		Assert.Equal("10", Game.Text("Scene_Lobby/ReportUI/MadeCount"));
		Assert.Equal("3", Game.Text("Scene_Lobby/ReportUI/KillCount"));
		Assert.Equal(up.MaxClearedStage.ToString(), Game.Text("Scene_Lobby/ReportUI/BestStage"));
		back();

		Game.Click("ConfigButton");
		Player.Run(1f);
		Game.Click("BgmButton");
		Game.Click("SfxButton");
		Assert.True(app.Sound.Bgm.IsPaused);
		Assert.Equal(0f, app.Sound.Fx.Volumn);
		// The music button turns gray while the music is paused.
		Assert.Equal(Color.gray, page.Bind.OptionUI.BgmButton.image.color);
		Game.Click("BgmButton");
		Game.Click("SfxButton");
		Assert.False(app.Sound.Bgm.IsPaused);
		Assert.Equal(1f, app.Sound.Fx.Volumn);
		back();
		// Reopened, a click switches once.
		Game.Click("ConfigButton");
		Player.Run(1f);
		// After the panel is reopened, one click must pause the music. A second handler would
		// switch it back.
		Game.Click("BgmButton");
		Assert.True(app.Sound.Bgm.IsPaused);
		back();

		Game.Click("NoticeButton");
		Assert.Equal("Notice", Game.Text("App/PopupWindow/Title"));
		Game.Click("App/PopupWindow/ButtonRow/MButton");
		Assert.False(Game.IsActive("App/PopupWindow"));

		Game.Click("StandLineButton");
		float[] xs = app.GetCurrentZombies().Select(z => z.transform.position.x).OrderBy(x => x).ToArray();
		Assert.Equal(new[] { -2.325f, -1.1625f }, xs);
		Assert.Empty(app.BackKeyExecute);
	}

	[Fact]
	public void GameServicesNeedTheNetwork() {
		Game.Start(null, "UNITY_REACHABILITY=none");
		// Without the network a popup appears, and its right button lets the game go on.
		Game.RunUntil(() => Game.IsActive("App/PopupWindow/ButtonRow/RButton"), 30f, "the network popup");
		Game.Click("App/PopupWindow/ButtonRow/RButton");
		Game.ToLobby();
		int screens = PlatformGameService.ScreensOpened;
		Game.Click("GameServiceButton");
		Assert.False(Game.IsActive("Scene_Lobby/GPGSGroup"));
		Game.Click("LeaderboardButton");
		Game.Click("AchivementButton");
		Player.Run(1f);
		Assert.Equal(screens, PlatformGameService.ScreensOpened);
		// With no network the service buttons open nothing and the splash shows word 90000031.
		Assert.Equal(app.Lang.Word(90000031), app.Splash.Message.text);
	}
}
