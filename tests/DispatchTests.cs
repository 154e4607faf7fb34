// Dispatch sends creatures away for minutes, counts down, pays gold (level scale, invention
// bonus) and maybe candy, or returns them unpaid when called back; it lasts over a restart.
using UnityEngine;
using Xunit;

public class DispatchTests
{
	static App app => App.Instance;

	// Account level 10 (two may go for up to 10 minutes) with a level-23 Newbie (2 gold a minute,
	// scale 2) and a level-16 Brute (18 a minute, scale 2); the second dispatch invention (+20%).
	static void toLobby() {
		Game.Start();
		Game.ToLobby(up => {
			up.AccountLevel = 10;
			up.ZombieList[1].ZombieID = 103;
			up.ZombieLevelDic[101] = 23;
			up.ZombieLevelDic[103] = 16;
			up.InventionLevelDic[eInvention.AddDispatchReward] = 2;
		});
	}

	// Opens the window, chooses both creatures, sets the minutes and sends them.
	static void send(int minutesDown) {
		Game.Click("DispatchButton");
		Game.Click("DispatchZombie1");
		Game.Click("DispatchZombie2");
		Game.Click("DispatchZombie1");
		Game.Click("DispatchZombie1");
		Assert.Equal("2/2", Game.Text("Scene_Lobby/DispatchUI/ChosenCount"));
		for (int i = 0; i < minutesDown; i++)
			Game.Click("MinuteDownBttn");
		Game.Click("Scene_Lobby/DispatchUI/GoButton");
		Player.Run(1f);
	}

	static void assertAway(bool away) {
		foreach (Zombie zom in app.GetCurrentZombies()) {
			Assert.Equal(away, zom.LobbyData.IsDispatched);
			Assert.Equal(!away, zom.gameObject.activeSelf);
		}
	}

	[Fact]
	public void FinishedDispatchPaysPerMinuteSumTimesMinutesScaledWithBonus() {
		toLobby();
		long gold = app.UserProperty.Gold.Value, gem = app.UserProperty.Gem.Value;
		send(1);
		Assert.False(Game.IsActive("Scene_Lobby/DispatchUI"));
		assertAway(true);
		Assert.StartsWith("00:08:5", Game.Text("Scene_Lobby/DispatchRemainTime"));

		Player.Run(9 * 60 - 5);
		Assert.Equal(gold, app.UserProperty.Gold.Value);
		// It ends while the call-back window is open: that window goes.
		Game.Click("DispatchButton");
		Game.RunUntil(() => Game.IsActive("Scene_Lobby/DispatchCompleteUI"), 10f, "the complete window");
		Assert.False(Game.IsActive("Scene_Lobby/DispatchCancelUI"));
		// (2×2 + 18×2) × 9 minutes = 360, bonus 20% = 72.
		Assert.Equal("360", Game.Text("Scene_Lobby/DispatchCompleteUI/Gold"));
		Assert.Equal("72", Game.Text("Scene_Lobby/DispatchCompleteUI/BonusObj/BonusGold"));
		Assert.Equal(gold + 432, app.UserProperty.Gold.Value);
		Player.Run(3f);
		Assert.Equal(app.Lang.Gold(gold + 432, false), Game.Text("Scene_Lobby/GoldText"));
		// Candy, when it comes, is 1 to 3 for 9 minutes and shown.
		long candy = app.UserProperty.Gem.Value - gem;
		Assert.InRange(candy, 0, 3);
		Assert.Equal(candy > 0, Game.IsActive("Scene_Lobby/DispatchCompleteUI/GemTextObj"));
		assertAway(false);
		Assert.False(Game.IsActive("Scene_Lobby/DispatchRemainTime"));

		Player.PressKey(KeyCode.Escape);
		Player.Run(1f);
		Assert.False(Game.IsActive("Scene_Lobby/DispatchCompleteUI"));
		Assert.Empty(app.BackKeyExecute);
	}

	[Fact]
	public void CalledBackDispatchReturnsCreaturesUnpaid() {
		toLobby();
		long gold = app.UserProperty.Gold.Value;
		send(0);
		// With every creature away there is nobody to fight.
		Game.Click("ToBattleButton");
		Assert.False(Game.IsActive("Scene_Lobby/StageSelectUI"));

		Game.Click("DispatchButton");
		Game.Click("Scene_Lobby/DispatchCancelUI/No");
		assertAway(true);
		Game.Click("DispatchButton");
		Game.Click("Scene_Lobby/DispatchCancelUI/Yes");
		Assert.False(Game.IsActive("Scene_Lobby/DispatchCancelUI"));
		Assert.False(Game.IsActive("Scene_Lobby/DispatchRemainTime"));
		assertAway(false);

		Player.Run(11 * 60);
		Assert.False(Game.IsActive("Scene_Lobby/DispatchCompleteUI"));
		Assert.Equal(gold, app.UserProperty.Gold.Value);
		Assert.Empty(app.BackKeyExecute);
	}

	[Fact]
	public void DispatchGoesOnAfterARestartAndPaysAtOnceWhenOverMeanwhile() {
		toLobby();
		send(0);
		app.UserProperty.SaveAllData();
		string data = Game.DataPath;

		Game.Start(data);
		Game.ToLobby();
		assertAway(true);
		Assert.True(Game.IsActive("Scene_Lobby/DispatchRemainTime"));

		Game.Start(data);
		long gold = 0;
		Game.ToLobby(up => {
			up.Dispatch.ScheduledFinishTime = app.CurrentTime.AddMinutes(-1);
			up.InventionLevelDic[eInvention.AddDispatchReward] = 0;
			gold = up.Gold.Value;
		});
		Assert.True(Game.IsActive("Scene_Lobby/DispatchCompleteUI"));
		// Without the invention no bonus line.
		Assert.False(Game.IsActive("BonusGold"));
		Assert.Equal(gold + 400, app.UserProperty.Gold.Value);
		assertAway(false);
	}
}
