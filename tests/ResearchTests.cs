// Issue 7: gold and gems, creature / battle / product research, inventions and the account level.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ResearchTests
{
	const string zombieRow = "Scene_Lobby/FirmingZombieUI/Item (101)/";
	static App app;
	static UserProperty up;

	// Boots to the title, lets the test set the user's values, then enters the lobby.
	static LobbyPage toLobby(System.Action<UserProperty> setup = null) {
		app = Game.Start();
		Game.RunUntil(() => Game.IsActive("Scene_Title/StartButton"), 60f);
		up = app.UserProperty;
		if (setup != null)
			setup(up);
		// As a load does.
		app.GameData.RefreshStatusValues();
		return Game.ToLobby();
	}

	static void open(string button) {
		Game.Click("ResearchButton");
		Game.Click(button);
		Player.Run(0.5f);
		noMissingWords();
	}

	static string text(string path) {
		return Player.Find(path).GetComponent<Text>().text;
	}

	static Button button(string path) {
		return Player.Find(path).GetComponent<Button>();
	}

	// Every text id the screen uses is in Language.json (a missing one shows as "#id").
	static void noMissingWords() {
		Assert.DoesNotMatch(@": #\d", Player.Show());
	}

	[Fact]
	public void CreatureLevelUpSpendsTheShownGoldAndGreysWhenShort() {
		LobbyPage page = toLobby(u => u.Gold.Value = 101);
		open("FirmingZombieButton");
		Assert.Equal("50", text(zombieRow + "LevelUpGold"));
		Game.Click(zombieRow + "LevelUpBttn");
		Assert.Equal(51, up.Gold.Value);
		Assert.Equal(2, up.ZombieLevelDic[101]);
		Player.Run(1f);
		Assert.Equal("2", text(zombieRow + "Level"));
		Assert.Equal("51", text("Scene_Lobby/GoldText"));
		Assert.Equal("52", text(zombieRow + "LevelUpGold"));

		// 51 gold < 52: grey and refused.
		Assert.Equal(Color.gray, button(zombieRow + "LevelUpBttn").image.color);
		Assert.False(Player.Click(zombieRow + "LevelUpBttn"));
		Assert.Equal(2, up.ZombieLevelDic[101]);
		// A gain while the panel is open turns it back on.
		Assert.True((bool)Game.Call(page, "changeGold", 100L, false, false, true));
		Assert.True(button(zombieRow + "LevelUpBttn").enabled);
	}

	[Fact]
	public void HeldLevelUpButtonRepeatsUntilReleased() {
		LobbyPage page = toLobby(u => u.Gold.Value = 1000000);
		open("FirmingZombieButton");
		// Every row copied from the template holds its own button.
		foreach (Button bttn in Game.Field<Dictionary<Button, UIFirmingZombieItem>>(page, "zomFirmLvUpBttnDic").Keys)
			Assert.Same(bttn, bttn.GetComponent<UIZombieLevelUPEventTrigger>().LevelUPButton);
		var trigger = Player.Find(zombieRow + "LevelUpBttn").GetComponent<UIZombieLevelUPEventTrigger>();
		Assert.NotNull(trigger);

		// A short tap is left to the click.
		trigger.OnPointerDown(null);
		Player.Run(0.3f);
		trigger.OnPointerUp(null);
		Player.Run(1f);
		Assert.Equal(1, up.ZombieLevelDic[101]);

		long gold = up.Gold.Value;
		trigger.OnPointerDown(null);
		Player.Run(1f);
		trigger.OnPointerUp(null);
		int level = up.ZombieLevelDic[101];
		Assert.InRange(level, 10, 30);
		Assert.True(up.Gold.Value < gold);
		Player.Run(1f);
		Assert.Equal(level, up.ZombieLevelDic[101]);
	}

	[Fact]
	public void TraitUnlocksAtLevel101AndRerollsForGems() {
		LobbyPage page = toLobby(u => { u.Gold.Value = 100000; u.ZombieLevelDic[101] = 99; });
		open("FirmingZombieButton");
		Game.Click(zombieRow + "LevelUpBttn");
		Assert.Equal(eTraitType.NoTrait, up.ZombieTraitDic[101]);
		Assert.False(Game.IsActive(zombieRow + "TraitObj"));

		Game.Click(zombieRow + "LevelUpBttn");
		Assert.Equal(101, up.ZombieLevelDic[101]);
		eTraitType trait = up.ZombieTraitDic[101];
		Assert.NotEqual(eTraitType.NoTrait, trait);
		Assert.True(Game.IsActive(zombieRow + "TraitObj"));
		Assert.Equal(app.Lang.Word((int)trait), text(zombieRow + "TraitName"));
		Assert.Equal("10", text(zombieRow + "TraitLevelUpGem"));
		noMissingWords();

		long gem = up.Gem.Value;
		Game.Click(zombieRow + "TraitChangeButton");
		Assert.Equal(gem - 10, up.Gem.Value);
		Assert.NotEqual(trait, up.ZombieTraitDic[101]);
		Assert.NotEqual(eTraitType.NoTrait, up.ZombieTraitDic[101]);

		// Too few gems: refused, nothing changes.
		trait = up.ZombieTraitDic[101];
		Assert.True((bool)Game.Call(page, "changeGem", -(up.Gem.Value - 9), false, false, true));
		Game.Call(page, "zombieLevelUpButtonRefresh");
		Assert.False(Player.Click(zombieRow + "TraitChangeButton"));
		Assert.False((bool)Game.Call(page, "changeZombieTrait", 101, 10));
		Assert.Equal(9, up.Gem.Value);
		Assert.Equal(trait, up.ZombieTraitDic[101]);
	}

	[Fact]
	public void BattleLevelUpsChangeValuesAndCosts() {
		toLobby(u => { u.Gold.Value = 1000; u.Gem.Value = 100; });
		open("FirmingBattleButton");
		const string gold = "Scene_Lobby/FirmingBattleUI/Item0/", gem = "Scene_Lobby/FirmingBattleUI/Item4/";
		Assert.Equal("100", text(gold + "LevelUpCost"));
		Game.Click(gold + "LevelUpBttn");
		Game.Click(gem + "LevelUpBttn");
		Assert.Equal(900, up.Gold.Value);
		Assert.Equal(90, up.Gem.Value);
		Assert.Equal(1, up.BattleLevelDic[eBattleFirmType.AttackPowerGold]);
		Assert.Equal(1, up.BattleLevelDic[eBattleFirmType.AttackPowerGem]);
		Assert.Equal("1", text(gold + "Level"));
		Assert.Equal("+ 5 %", text(gold + "ItemValue"));
		Assert.Equal("130", text(gold + "LevelUpCost"));
		Assert.Equal("+ 10 %", text(gem + "ItemValue"));
		Assert.Equal("20", text(gem + "LevelUpCost"));
		noMissingWords();
	}

	[Fact]
	public void ProductLevelUpsChangeValuesAndCosts() {
		toLobby(u => u.Gem.Value = 100);
		open("FirmingProductButton");
		const string inven = "Scene_Lobby/FirmingProductUI/Item0/";
		Assert.Equal("20", text(inven + "ItemValue"));
		Game.Click(inven + "LevelUpBttn");
		Game.Click("Scene_Lobby/FirmingProductUI/Item1/LevelUpBttn");
		Assert.Equal(60, up.Gem.Value);
		Assert.Equal(12, app.GameData.MaxZombieInvenCount);
		Assert.Equal(9.5f, app.GameData.NewbieProductTime);
		Player.Run(0.5f);
		Assert.Equal("30", text(inven + "ItemValue"));
		Assert.Equal("/12", text("Scene_Lobby/MaxZombieCountText"));

		// 60 gems do not cover the 100-gem row: grey and refused.
		Assert.Equal("100", text("Scene_Lobby/FirmingProductUI/Item5/ItemValue"));
		Assert.False(Player.Click("Scene_Lobby/FirmingProductUI/Item5/LevelUpBttn"));
		Assert.Equal(0, up.ProductLevelDic[eProductFirmType.DeadlyMachineUpgrade]);
		noMissingWords();
	}

	[Fact]
	public void InventionPickSpendsGemsShowsSplashAndLevelsUp() {
		LobbyPage page = toLobby(u => {
			u.Gem.Value = 1000;
			// Only one invention can still rise, so the random pick must take it.
			u.InventionLevelDic[eInvention.AddAccountLvReward] = 5;
			u.InventionLevelDic[eInvention.AddDispatchReward] = 5;
		});
		Game.Click("ResearchButton");
		Game.Click("InventionButton");
		Player.Run(0.5f);
		Assert.Equal("100", text("Scene_Lobby/InventionUI/ScrollView/PickCost"));
		Game.Click("Scene_Lobby/InventionUI/ScrollView/PickButton");
		Assert.Equal(900, up.Gem.Value);
		Assert.Equal(1, up.InventionLevelDic[eInvention.DiscountComposite]);
		Assert.Equal(0.95f, app.GameData.LobbyStatusDic[eLobbyStatus.DiscountComposite]);
		Player.Run(0.2f);
		Assert.Equal("New invention: Merge Press!", text("App/Splash/Message"));
		noMissingWords();

		const string row = "Scene_Lobby/InventionUI/ScrollView/Item (DiscountComposite)/";
		Assert.Equal("1", text(row + "Level"));
		Game.Click(row + "LevelUpBttn");
		Assert.Equal(800, up.Gem.Value);
		Assert.Equal("2", text(row + "Level"));
		Assert.Equal(0.9f, app.GameData.LobbyStatusDic[eLobbyStatus.DiscountComposite]);

		// All at max: the pick button is off and a pick spends nothing.
		up.InventionLevelDic[eInvention.DiscountComposite] = 5;
		Game.Call(page, "inventionListRefresh");
		Assert.True(Game.Field<bool>(page, "isInventionAllMax"));
		Assert.False(Player.Click("Scene_Lobby/InventionUI/ScrollView/PickButton"));
		Assert.False((bool)Game.Call(page, "addRandomInvention"));
		Assert.False((bool)Game.Call(page, "levelUpInvention", eInvention.DiscountComposite, 100));
		Assert.Equal(800, up.Gem.Value);
	}

	[Fact]
	public void SpendingGoldQueuesOneLevelUpPopupPerLevel() {
		LobbyPage page = toLobby(u => {
			u.AccountLevel = 9;
			u.Gold.Value = 200000;
			u.InventionLevelDic[eInvention.AddAccountLvReward] = 1;
		});
		Game.Field<Queue<System.Action>>(page, "accountLevelUpQueue").Clear();
		List<int> said = new List<int>();
		app.OnAccountLevelUp.Subscribe(level => said.Add(level));
		long gem = up.Gem.Value;
		Assert.False(Game.IsActive("Scene_Lobby/DispatchButton"));

		// 100,000 gold is 1,000 exp: 405 to level 10, 500 more to level 11.
		Assert.True((bool)Game.Call(page, "changeGold", -100000L, false, false, true));
		Assert.Equal(11, up.AccountLevel);
		Player.Run(1f); // the fade-in, then the buttons are live
		Assert.Equal("2,000", text("Scene_Lobby/AccountLevelUpUI/Gold"));
		Assert.Equal("200", text("Scene_Lobby/AccountLevelUpUI/BonusGold"));
		Assert.Equal("10", text("Scene_Lobby/AwarenessUI/AccountLevel"));
		Assert.Equal(102200, up.Gold.Value);
		Assert.Equal(gem + 10, up.Gem.Value);
		noMissingWords();

		Game.Click("Scene_Lobby/AccountLevelUpUI/CloseBttn");
		Player.Run(1f); // the fade-in, then the buttons are live
		Assert.Equal("2,200", text("Scene_Lobby/AccountLevelUpUI/Gold"));
		Assert.Equal("11", text("Scene_Lobby/AwarenessUI/AccountLevel"));
		Assert.Equal(102200 + 2420, up.Gold.Value);
		Assert.Equal(gem + 20, up.Gem.Value);
		Assert.True(Game.IsActive("Scene_Lobby/AccountLevelUpUI/AddInfoObject"));
		Assert.True(Game.IsActive("Scene_Lobby/AccountLevelUpUI/PlayADObj"));
		Assert.Empty(said);
		noMissingWords();

		Game.Click("Scene_Lobby/AccountLevelUpUI/CloseBttn");
		Player.Run(1f);
		Assert.False(Game.IsActive("Scene_Lobby/AccountLevelUpUI"));
		Assert.Equal(new List<int> { 11 }, said);
		Assert.True(Game.IsActive("Scene_Lobby/DispatchButton"));
		Assert.Equal("104,620", text("Scene_Lobby/GoldText"));
	}

	[Fact]
	public void MoneyAndLevelRules() {
		LobbyPage page = toLobby();
		long gold = up.Gold.Value, gem = up.Gem.Value;

		// Refused below zero: false, no change, the notice shown.
		Assert.False((bool)Game.Call(page, "changeGold", -(gold + 1), true, true, true));
		Assert.False(app.ChangeGem(-(gem + 1), true, true));
		Assert.Equal(gold, up.Gold.Value);
		Assert.Equal(gem, up.Gem.Value);
		Player.Run(0.2f);
		Assert.Equal(app.Lang.Word(1000202), text("App/Splash/Message"));
		Assert.Equal(0, up.AccountExp);

		// Spending counts toward the spending achievements.
		long spent = up.AchievementStatusDic[eAchieveItem.SpendCandy];
		Assert.True(app.ChangeGem(-gem, false, false));
		Assert.Equal(spent + gem, up.AchievementStatusDic[eAchieveItem.SpendCandy]);
		Assert.Equal(0, up.Gem.Value);

		// The end of each table: false and the level stays.
		up.BattleLevelDic[eBattleFirmType.AttackPowerGold] = app.GameData.BattleFactorDic.Count - 2;
		Assert.True(app.LevelUpAddAttackPowerRatio());
		Assert.False(app.LevelUpAddAttackPowerRatio());
		Assert.Equal(app.GameData.BattleFactorDic.Count - 1, up.BattleLevelDic[eBattleFirmType.AttackPowerGold]);
		up.ProductLevelDic[eProductFirmType.MaxNewbieStack] = app.GameData.ProductFirmDic[eProductFirmType.MaxNewbieStack].Count - 1;
		Assert.False(app.LevelUpMaxNewbieStackCount());

		// A creature at its top level is not charged.
		up.ZombieLevelDic[101] = app.GameData.ZombieMaxLevel;
		gold = up.Gold.Value;
		Assert.False((bool)Game.Call(page, "levelUpZombieLevel", 101, 1L));
		Assert.Equal(gold, up.Gold.Value);

		// The account table's last level is the top: no more level-ups.
		List<int> levels = new List<int>();
		up.AccountLevel = app.GameData.AccountDic.Count - 1;
		up.AccountExp = 0;
		app.AddExp(1e12, levels.Add);
		Assert.Equal(new List<int> { app.GameData.AccountDic.Count }, levels);
		Assert.Equal(app.GameData.AccountDic.Count, up.AccountLevel);
	}
}
