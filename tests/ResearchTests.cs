// Gold and gems, creature / battle / product research, inventions and the account level.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ResearchTests
{
	const string zombieRow = "Scene_Lobby/FirmingZombieUI/Item (101)/";
	static App app => App.Instance;
	static UserProperty up => App.Instance.UserProperty;

	static void open(string button) {
		Game.Click("ResearchButton");
		Game.Click(button);
		Player.Run(0.5f);
		noMissingWords();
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
		Game.Start();
		Game.ToLobby(u => u.Gold.Value = 101);
		open("FirmingZombieButton");
		Assert.Equal("50", Game.Text(zombieRow + "LevelUpGold"));
		Game.Click(zombieRow + "LevelUpBttn");
		Assert.Equal(51, up.Gold.Value);
		Assert.Equal(2, up.ZombieLevelDic[101]);
		Player.Run(1f);
		Assert.Equal("2", Game.Text(zombieRow + "Level"));
		Assert.Equal("51", Game.Text("Scene_Lobby/GoldText"));
		Assert.Equal("52", Game.Text(zombieRow + "LevelUpGold"));

		// 51 gold < 52: grey and refused.
		Assert.Equal(Color.gray, button(zombieRow + "LevelUpBttn").image.color);
		Assert.False(Player.Click(zombieRow + "LevelUpBttn"));
		Assert.Equal(2, up.ZombieLevelDic[101]);
		// A gain while the panel is open turns it back on.
		Player.PressKey(KeyCode.Alpha1);
		Player.Frame();
		Assert.True(button(zombieRow + "LevelUpBttn").enabled);
	}

	[Fact]
	public void HeldLevelUpButtonRepeatsUntilReleased() {
		Game.Start();
		LobbyPage page = Game.ToLobby();
		open("FirmingZombieButton");
		// Every row copied from the template holds its own button.
		foreach (Button bttn in Game.Field<Dictionary<Button, UIFirmingZombieItem>>(page, "zomFirmLvUpBttnDic").Keys)
			Assert.Same(bttn, bttn.GetComponent<UIZombieLevelUPEventTrigger>().LevelUPButton);
		GameObject levelUp = Player.Find(zombieRow + "LevelUpBttn");

		// A short tap is left to the click.
		Player.Press(levelUp);
		Player.Run(0.3f);
		Player.Release();
		Player.Run(1f);
		Assert.Equal(1, up.ZombieLevelDic[101]);

		Player.Press(levelUp);
		Player.Run(0.75f);
		Player.Release();
		int level = up.ZombieLevelDic[101];
		Assert.InRange(level, 4, 15);
		Player.Run(1f);
		Assert.Equal(level, up.ZombieLevelDic[101]);

		// Each level is paid; the repeat stops when the gold runs short (57 < 90).
		Player.Press(levelUp);
		Player.Run(2f);
		Player.Release();
		Assert.Equal(21, up.ZombieLevelDic[101]);
		Assert.Equal(57, up.Gold.Value);
	}

	[Fact]
	public void CreatureRowsStackDownAndMakeRoomForATraitPanel() {
		Game.Start();
		Game.ToLobby(u => { u.ZombieMakeCountDic[104] = 1; u.ZombieLevelDic[102] = 150; u.ZombieTraitDic[102] = eTraitType.Power; });
		open("FirmingZombieButton");
		System.Func<int, float> y = id => Player.Find("Scene_Lobby/FirmingZombieUI/Item (" + id + ")").transform.localPosition.y;
		// A 160 row takes 180; the trait panel under 102 adds its 100.
		Assert.Equal(y(101) - 180f, y(102), 3);
		Assert.Equal(y(102) - 280f, y(103), 3);
		Assert.Equal(y(103) - 180f, y(104), 3);
	}

	[Fact]
	public void TraitUnlocksAtLevel101AndRerollsForGems() {
		Game.Start();
		// The account level-up on the way adds 5 gems: 19, and 9 after one reroll.
		Game.ToLobby(u => { u.Gold.Value = 100000; u.Gem.Value = 14; u.ZombieLevelDic[101] = 99; });
		open("FirmingZombieButton");
		Game.Click(zombieRow + "LevelUpBttn");
		Assert.Equal(eTraitType.NoTrait, up.ZombieTraitDic[101]);
		Assert.False(Game.IsActive(zombieRow + "TraitObj"));
		Assert.False(Player.Click("TraitChangeButton"));

		Game.Click(zombieRow + "LevelUpBttn");
		Assert.Equal(101, up.ZombieLevelDic[101]);
		eTraitType trait = up.ZombieTraitDic[101];
		Assert.NotEqual(eTraitType.NoTrait, trait);
		Assert.True(Game.IsActive(zombieRow + "TraitObj"));
		Assert.Equal(app.Lang.Word((int)trait), Game.Text(zombieRow + "TraitObj/TraitName"));
		Assert.Equal("10", Game.Text(zombieRow + "TraitObj/TraitLevelUpGem"));
		noMissingWords();

		long gem = up.Gem.Value;
		Game.Click(zombieRow + "TraitObj/TraitChangeButton");
		Assert.Equal(gem - 10, up.Gem.Value);
		Assert.NotEqual(trait, up.ZombieTraitDic[101]);
		Assert.NotEqual(eTraitType.NoTrait, up.ZombieTraitDic[101]);

		// Too few gems: refused, nothing changes.
		trait = up.ZombieTraitDic[101];
		Assert.False(Player.Click(zombieRow + "TraitObj/TraitChangeButton"));
		Assert.Equal(9, up.Gem.Value);
		Assert.Equal(trait, up.ZombieTraitDic[101]);
	}

	[Fact]
	public void BattleLevelUpsChangeValuesAndCosts() {
		Game.Start();
		Game.ToLobby(u => { u.Gold.Value = 1000; u.Gem.Value = 100; });
		open("FirmingBattleButton");
		const string gold = "Scene_Lobby/FirmingBattleUI/Item0/", gem = "Scene_Lobby/FirmingBattleUI/Item4/";
		Assert.Equal("100", Game.Text(gold + "LevelUpCost"));
		Game.Click(gold + "LevelUpBttn");
		Game.Click(gem + "LevelUpBttn");
		Assert.Equal(900, up.Gold.Value);
		Assert.Equal(90, up.Gem.Value);
		Assert.Equal(1, up.BattleLevelDic[eBattleFirmType.AttackPowerGold]);
		Assert.Equal(1, up.BattleLevelDic[eBattleFirmType.AttackPowerGem]);
		Assert.Equal("1", Game.Text(gold + "Level"));
		Assert.Equal("+ 5 %", Game.Text(gold + "ItemValue"));
		Assert.Equal("130", Game.Text(gold + "LevelUpCost"));
		Assert.Equal("+ 10 %", Game.Text(gem + "ItemValue"));
		Assert.Equal("20", Game.Text(gem + "LevelUpCost"));
		noMissingWords();
	}

	[Fact]
	public void ProductLevelUpsChangeValuesAndCosts() {
		Game.Start();
		Game.ToLobby(u => u.Gem.Value = 100);
		open("FirmingProductButton");
		const string inven = "Scene_Lobby/FirmingProductUI/Item0/";
		Assert.Equal("20", Game.Text(inven + "ItemValue"));
		Game.Click(inven + "LevelUpBttn");
		Game.Click("Scene_Lobby/FirmingProductUI/Item1/LevelUpBttn");
		Assert.Equal(60, up.Gem.Value);
		Assert.Equal(12, app.GameData.MaxZombieInvenCount);
		Assert.Equal(9.5f, app.GameData.NewbieProductTime);
		Player.Run(0.5f);
		Assert.Equal("30", Game.Text(inven + "ItemValue"));
		Assert.Equal("/12", Game.Text("Scene_Lobby/MaxZombieCountText"));

		// 60 gems do not cover the 100-gem row: grey and refused.
		Assert.Equal("100", Game.Text("Scene_Lobby/FirmingProductUI/Item5/ItemValue"));
		Assert.False(Player.Click("Scene_Lobby/FirmingProductUI/Item5/LevelUpBttn"));
		Assert.Equal(0, up.ProductLevelDic[eProductFirmType.DeadlyMachineUpgrade]);
		noMissingWords();

		// Capacity 18 to 20 for the 60 gems: the stand-in line opens.
		up.ProductLevelDic[eProductFirmType.MaxZombieInven] = 4;
		Game.Click(inven + "LevelUpBttn");
		Assert.True(Game.IsActive("StandLineButton"));
	}

	[Fact]
	public void InventionPickSpendsGemsShowsSplashAndLevelsUp() {
		Game.Start();
		Game.ToLobby(u => {
			u.Gem.Value = 1000;
			// Only one invention can still rise, so the random pick must take it.
			u.InventionLevelDic[eInvention.AddAccountLvReward] = 5;
			u.InventionLevelDic[eInvention.AddDispatchReward] = 5;
		});
		Game.Click("ResearchButton");
		Game.Click("InventionButton");
		Player.Run(0.5f);
		Assert.Equal("100", Game.Text("Scene_Lobby/InventionUI/ScrollView/PickCost"));
		Game.Click("Scene_Lobby/InventionUI/ScrollView/PickButton");
		Assert.Equal(900, up.Gem.Value);
		Assert.Equal(1, up.InventionLevelDic[eInvention.DiscountComposite]);
		Assert.Equal(0.95f, app.GameData.LobbyStatusDic[eLobbyStatus.DiscountComposite]);
		Player.Run(0.2f);
		Assert.Equal("New invention: Merge Press!", Game.Text("App/Splash/Message"));
		noMissingWords();

		const string row = "Scene_Lobby/InventionUI/ScrollView/Item (DiscountComposite)/";
		Assert.Equal("1", Game.Text(row + "Level"));
		Game.Click(row + "LevelUpBttn");
		Assert.Equal(800, up.Gem.Value);
		Assert.Equal("2", Game.Text(row + "Level"));
		Assert.Equal(0.9f, app.GameData.LobbyStatusDic[eLobbyStatus.DiscountComposite]);

		// All at max: no level-up button, the pick button is off and nothing more is spent.
		for (int level = 3; level <= 5; level++)
			Game.Click(row + "LevelUpBttn");
		Assert.Equal(500, up.Gem.Value);
		Assert.False(Game.IsActive(row + "LevelUpBttn"));
		Assert.False(Player.Click("Scene_Lobby/InventionUI/ScrollView/PickButton"));
		Assert.Equal(500, up.Gem.Value);
	}

	[Fact]
	public void SpendingGoldQueuesOneLevelUpPopupPerLevel() {
		Game.Start();
		Game.ToLobby(u => {
			u.AccountLevel = 9;
			u.Gold.Value = 200000;
			u.ZombieLevelDic[101] = 258;
			u.InventionLevelDic[eInvention.AddAccountLvReward] = 1;
		});
		open("FirmingZombieButton");
		List<int> said = new List<int>();
		app.OnAccountLevelUp.Subscribe(level => said.Add(level));
		long gem = up.Gem.Value;
		Assert.False(Game.IsActive("Scene_Lobby/DispatchButton"));

		// The level-up of a level-258 creature costs 99,572 gold, 995 exp: 405 to level 10, 500 more to level 11.
		Game.Click(zombieRow + "LevelUpBttn");
		Assert.Equal(11, up.AccountLevel);
		Player.Run(1f); // the fade-in, then the buttons are live
		Assert.Equal("2,000", Game.Text("Scene_Lobby/AccountLevelUpUI/Gold"));
		Assert.Equal("200", Game.Text("Scene_Lobby/AccountLevelUpUI/BonusObject/BonusGold"));
		Assert.Equal("10", Game.Text("Scene_Lobby/AwarenessUI/AccountLevel"));
		// The ad is offered above level 10 only.
		Assert.False(Player.Click("PlayADBttn"));
		Assert.Equal(102628, up.Gold.Value);
		Assert.Equal(gem + 10, up.Gem.Value);
		noMissingWords();

		Game.Click("Scene_Lobby/AccountLevelUpUI/CloseBttn");
		Player.Run(1f); // the fade-in, then the buttons are live
		Assert.Equal("2,200", Game.Text("Scene_Lobby/AccountLevelUpUI/Gold"));
		Assert.Equal("11", Game.Text("Scene_Lobby/AwarenessUI/AccountLevel"));
		Assert.Equal(102628 + 2420, up.Gold.Value);
		Assert.Equal(gem + 20, up.Gem.Value);
		Assert.True(Game.IsActive("Scene_Lobby/AccountLevelUpUI/AddInfoObject/AddInfoText"));
		Assert.True(Game.IsActive("Scene_Lobby/AccountLevelUpUI/PlayADObj"));
		Assert.Empty(said);
		noMissingWords();

		Game.Click("Scene_Lobby/AccountLevelUpUI/CloseBttn");
		Player.Run(1f);
		Assert.False(Game.IsActive("Scene_Lobby/AccountLevelUpUI"));
		Assert.Equal(new List<int> { 11 }, said);
		Assert.True(Game.IsActive("Scene_Lobby/DispatchButton"));
		Assert.Equal("105,048", Game.Text("Scene_Lobby/GoldText"));
	}

	[Fact]
	public void MoneyAndLevelRules() {
		Game.Start();
		Game.ToLobby(u => u.ZombieLevelDic[101] = app.GameData.ZombieMaxLevel);

		// The end of each table: false and the level stays.
		up.BattleLevelDic[eBattleFirmType.AttackPowerGold] = app.GameData.BattleFactorDic.Count - 2;
		Assert.True(app.LevelUpAddAttackPowerRatio());
		Assert.False(app.LevelUpAddAttackPowerRatio());
		Assert.Equal(app.GameData.BattleFactorDic.Count - 1, up.BattleLevelDic[eBattleFirmType.AttackPowerGold]);
		up.ProductLevelDic[eProductFirmType.MaxNewbieStack] = app.GameData.ProductFirmDic[eProductFirmType.MaxNewbieStack].Count - 1;
		Assert.False(app.LevelUpMaxNewbieStackCount());

		// A creature at its top level has no level-up button.
		open("FirmingZombieButton");
		Assert.Equal("MAX", Game.Text(zombieRow + "Level"));
		Assert.False(Game.IsActive(zombieRow + "LevelUpBttn"));

		// The account table's last level is the top: no more level-ups.
		List<int> levels = new List<int>();
		up.AccountLevel = app.GameData.AccountDic.Count - 1;
		up.AccountExp = 0;
		app.AddExp(1e12, levels.Add);
		Assert.Equal(new List<int> { app.GameData.AccountDic.Count }, levels);
		Assert.Equal(app.GameData.AccountDic.Count, up.AccountLevel);
	}
}
