// The lobby's creatures and their production, through LobbyPage as the game starts it.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ProductionTests
{
	static App app => App.Instance;
	static UserProperty up => App.Instance.UserProperty;
	/// <summary>
	/// Casts the current page. The cast throws if the game has left the lobby.
	/// </summary>
	static LobbyPage page => (LobbyPage)App.Instance.CurrentPage;

	int count { get { return app.GetCurrentZombies().Count; } }

	static ePawnState state(Zombie z) {
		// Game.Field reads the creature's state from its currentStateType field.
		return Game.Field<ePawnState>(z, "currentStateType");
	}

	// Buys a production research item with gems, as the player does.
	void buy(eProductFirmType item) {
		Game.Click("ResearchButton");
		Game.Click("FirmingProductButton");
		// The item's button is found by the enum's integer value in its name.
		Game.Click("Scene_Lobby/FirmingProductUI/Item" + (int)item + "/LevelUpBttn");
		Game.Click("FirmingBackButton");
	}

	[Fact]
	public void LobbyLoadsSavedCreaturesCountersAndBuffs() {
		Game.Start();
		Game.ToLobby();
		Game.Click("NewbieButton");
		// A zero timer and the one-hour gold buff have to survive the save that quitting makes.
		up.NewbieTimer = 0;
		up.CoolTimeDic[eCoolTime.ADGoldBuff] = app.CurrentTime.AddHours(1);
		// Quitting saves them.
		Player.SendApplicationQuit();
		Game.Start(Game.DataPath);
		Game.ToLobby();
		// These are the values right after one NewbieButton click: 3 creatures and a stack of 2.
		Assert.Equal("3", Game.Text("Scene_Lobby/CurrentZomCountText"));
		Assert.Equal("2", Game.Text("Scene_Lobby/CurrentStackText"));
		Assert.Equal(new[] { 101, 101, 101 }, app.GetCurrentZombies().Select(z => z.ZombieID));
		Assert.All(app.GetCurrentZombies(), z => Assert.Equal(ePawnState.Lobby_Stroll, state(z)));
		Assert.True(Game.IsActive("Scene_Lobby/BuffIconGold"));
		Assert.False(Game.IsActive("Scene_Lobby/BuffIconSpeed"));
	}

	[Fact]
	public void NewbieButtonRollsOutOrPlaysEmptyOrSaysFull() {
		Game.Start();
		Game.ToLobby();
		Game.Click("NewbieButton");
		Assert.Equal(3, count);
		Assert.Equal(2, up.NewbieStackCount);
		Assert.Equal("3", Game.Text("Scene_Lobby/CurrentZomCountText"));
		Zombie newbie = app.GetCurrentZombies().Last();
		// A new creature starts in Lobby_Create and must reach Lobby_Stroll within ten seconds.
		Assert.Equal(ePawnState.Lobby_Create, state(newbie));
		Game.RunUntil(() => state(newbie) == ePawnState.Lobby_Stroll, 10f, "the newbie to stroll");

		up.NewbieStackCount = 0;
		up.NewbieTimer = 0;
		Game.Click("NewbieButton");
		Assert.Equal(3, count);
		// With an empty stack the click adds no creature and sets the button's Empty animation
		// flag.
		Assert.True(page.Bind.NewbieButtonAni.GetBool("Empty"));

		up.NewbieStackCount = 20;
		// Clicks until the inventory is full. The check at 740 shows the cap is 10, so 7 clicks
		// take the stack from 20 to 13. The extra click at the cap spends no stack and shows the
		// full message.
		while (up.ZombieList.Count < app.GameData.MaxZombieInvenCount)
			Game.Click("NewbieButton");
		Game.Click("NewbieButton");
		Assert.Equal(10, count);
		Assert.Equal(13, up.NewbieStackCount);
		Assert.Equal(app.Lang.Indexing(eText.MaxInventoryZombieNoti), Game.Text("App/Splash/Message"));
	}

	[Fact]
	public void StackRefillsEachProductionPeriodUpToTheMaximum() {
		Game.Start();
		Game.ToLobby();
		Assert.Equal(10f, app.GameData.NewbieProductTime);
		up.NewbieStackCount = 3;
		up.NewbieTimer = 0;
		// The period is 10 s, so at 9.8 s the stack is unchanged and at 10.2 s it has risen by
		// one.
		Player.Run(9.8f);
		Assert.Equal(3, up.NewbieStackCount);
		Player.Run(0.4f);
		Assert.Equal(4, up.NewbieStackCount);
		Assert.Equal("4", Game.Text("Scene_Lobby/CurrentStackText"));
		Player.Run(10f);
		Assert.Equal(5, up.NewbieStackCount);
		// The stack stops at 5 however long time runs, and the slider stays full.
		Player.Run(30f);
		Assert.Equal(5, up.NewbieStackCount);
		Assert.Equal(1f, page.Bind.BasicProductSlider.value);
	}

	[Fact]
	public void AutoProductionMakesACreatureEachPeriodUntilPaused() {
		Game.Start();
		Game.ToLobby();
		Assert.False(Game.IsActive("Scene_Lobby/AutoProductObj"));
		buy(eProductFirmType.AutoProductTime);
		Assert.True(Game.IsActive("Scene_Lobby/AutoProductObj"));
		up.NewbieStackCount = 5;
		up.AutoProductNewbieTimer = 0;
		// Auto production with a full stack makes a creature every 20 s. At 19.8 s there are still
		// 2, and within half a second the third arrives with word 10010.
		Player.Run(19.8f);
		Assert.Equal(2, count);
		Game.RunUntil(() => Game.IsActive("Scene_Lobby/AutoProductMsg"), 0.5f);
		Assert.Equal(3, count);
		Assert.Equal(app.Lang.Word(10010), Game.Text("Scene_Lobby/AutoProductMsg"));

		// No stack: the period passes with its message and no creature.
		up.NewbieStackCount = 0;
		// A timer far below zero keeps the stack at 0 for the rest of the test, so the next period
		// finds nothing to use.
		up.NewbieTimer = -1000;
		Player.Run(2f);
		Game.RunUntil(() => Game.IsActive("Scene_Lobby/AutoProductMsg"), 20f);
		Assert.Equal(app.Lang.Word(10011), Game.Text("Scene_Lobby/AutoProductMsg"));
		Assert.Equal(3, count);

		up.NewbieStackCount = 5;
		Game.Click("AutoProductBttn");
		Assert.True(up.PauseAutoProduct);
		// While paused, 45 s (more than two periods) makes no creature.
		Player.Run(45f);
		Assert.Equal(3, count);
	}

	[Fact]
	public void AutoCompositeMergesPaysOrSaysWhyNot() {
		Game.Start();
		Game.ToLobby();
		buy(eProductFirmType.AutoCompositeTime);
		Text msg = page.Bind.AutoCompositeMsg;
		// Sets the timer 0.2 s short of the period, then waits up to a second for the result
		// message.
		Action period = () => {
			up.AutoCompositeTimer = app.GameData.AutoCompositeTime - 0.2f;
			Game.RunUntil(() => msg.gameObject.activeSelf, 1f, "the composite message");
		};
		long gold = up.Gold.Value;

		// 0: two equal creatures become one of the next grade; its cost is charged.
		period();
		Assert.Equal(app.Lang.Word(10000), msg.text);
		Assert.Equal(new[] { 102 }, app.GetCurrentZombies().Select(z => z.ZombieID));
		Assert.Equal(new[] { 102 }, up.ZombieList.Select(z => z.ZombieID));
		Assert.Equal(gold - app.GameData.ZombieDic[101].CompositeCost, up.Gold.Value);
		Assert.Equal("1", Game.Text("Scene_Lobby/CurrentZomCountText"));
		// The first of its kind is announced, with its reward.
		Game.RunUntil(() => Game.IsActive("Scene_Lobby/NewZombieArriveUI"), 2f);
		Game.Click("Scene_Lobby/NewZombieArriveUI/CloseButton");

		// 1: no pair.
		Player.Run(2f);
		period();
		Assert.Equal(app.Lang.Word(10001), msg.text);
		Assert.Equal(1, count);

		// 2: a pair, but too little gold.
		Game.Click("NewbieButton");
		Game.Click("NewbieButton");
		// Three creatures now include a pair of 101s, but 99 gold is too little. Nothing merges
		// and no gold is taken.
		up.Gold.Value = 99;
		Player.Run(2f);
		period();
		Assert.Equal(app.Lang.Word(10002), msg.text);
		Assert.Equal(3, count);
		Assert.Equal(99, up.Gold.Value);
	}

	[Fact]
	public void OverloadSpeedsProductionWhileItLasts() {
		Game.Start();
		Game.ToLobby();
		up.Gem.Value = 1000;
		int made = up.ZombieMakeCountDic[101];
		buy(eProductFirmType.Overload);
		Player.Run(1f);
		// Overload starts within a second of the purchase.
		Assert.True(CommonResources.IsInOverloadProcess);
		Player.Run(6f);
		// A stack each second, and a creature of it each 1.5 s; pairs merge.
		Assert.True(up.ZombieMakeCountDic[101] >= made + 3, "made " + up.ZombieMakeCountDic[101]);
		Assert.True(up.ZombieMakeCountDic[102] >= 1);
		// A saved overload goes on in the next lobby, and ends.
		up.SaveAllData();
		Game.Start(Game.DataPath);
		Game.ToLobby();
		Assert.True(CommonResources.IsInOverloadProcess);
		// The saved overload resumes after the reload and is over within 60 s. After that a zero
		// timer gives no stack in 5 s, back under the 10-second period.
		Player.Run(60f);
		Assert.False(CommonResources.IsInOverloadProcess);
		up.NewbieStackCount = 0;
		up.NewbieTimer = 0;
		Player.Run(5f);
		Assert.Equal(0, up.NewbieStackCount);
	}

	[Fact]
	public void CreatureDroppedOnTheTrashIsDeletedAfterConfirmation() {
		Game.Start();
		// Level 1 of DeadlyMachineUpgrade is what shows the trash.
		Game.ToLobby(u => u.ProductLevelDic[eProductFirmType.DeadlyMachineUpgrade] = 1);
		UIZombieTrash trash = page.Bind.ZombieTrash;
		Assert.True(trash.gameObject.activeInHierarchy);
		Zombie zom = app.GetCurrentZombies()[0];
		Action drop = () => {
			// Pressing a creature picks it and puts it in Lobby_Picked. Releasing it over the
			// trash must bring up the confirm popup.
			Player.Press(zom.gameObject);
			Assert.Same(zom, app.CurrentPickedZombie);
			Assert.Equal(ePawnState.Lobby_Picked, state(zom));
			Player.Over(trash.gameObject);
			Player.Release();
			Player.Frame();
			Assert.True(Game.IsActive("App/PopupWindow"));
		};

		// Released elsewhere it strolls again.
		Player.Press(zom.gameObject);
		Player.Release();
		Assert.Equal(ePawnState.Lobby_Stroll, state(zom));
		Assert.Null(app.CurrentPickedZombie);

		drop();
		// The left button cancels: both creatures remain, the dropped one strolls again, and touch
		// is enabled again.
		Game.Click("App/PopupWindow/ButtonRow/LButton");
		Assert.Equal(2, up.ZombieList.Count);
		Assert.Equal(ePawnState.Lobby_Stroll, state(zom));
		Assert.True(app.IsZombieTouchEnabled);

		drop();
		// The right button deletes: one creature is left, the object is deactivated, the counter
		// shows 1, and nothing stays picked.
		Game.Click("App/PopupWindow/ButtonRow/RButton");
		Assert.Single(up.ZombieList);
		Assert.Single(app.GetCurrentZombies());
		Assert.False(zom.gameObject.activeSelf);
		Assert.Equal("1", Game.Text("Scene_Lobby/CurrentZomCountText"));
		Assert.Null(app.CurrentPickedZombie);
		Assert.True(app.IsZombieTouchEnabled);
	}

	[Fact]
	public void CreatorSelectorSwitchesTheTypeWithItsOneTimeTutorial() {
		Game.Start();
		Game.ToLobby();
		Assert.False(Game.IsActive("Scene_Lobby/CreateSelector"));
		buy(eProductFirmType.DeadlyMachineUpgrade);
		// The upgrade switches NewbieID from 101 to 102 and shows the selector with its tutorial
		// window.
		int upgraded = app.GameData.NewbieID;
		Assert.Equal(102, upgraded);
		Assert.True(Game.IsActive("Scene_Lobby/CreateSelector"));
		Assert.True(Game.IsActive("Scene_Lobby/CreateSelctorTutorial/Window"));
		Game.Click("NewbieButton");
		Assert.Equal(upgraded, app.GetCurrentZombies().Last().ZombieID);

		// The first switch turns the upgrade off, so 101 is made. It also moves the tutorial from
		// the window to the arrow. The single 102 count is the one made before.
		Game.Click("Scene_Lobby/CreateSelector/SelectButton");
		Assert.False(up.ActiveCreatorUpgrade);
		Assert.False(Game.IsActive("Scene_Lobby/CreateSelctorTutorial/Window"));
		Assert.True(Game.IsActive("Scene_Lobby/CreateSelctorTutorial/Arrow"));
		Game.Click("NewbieButton");
		Assert.Equal(101, app.GetCurrentZombies().Last().ZombieID);
		Assert.Equal(1, up.ZombieMakeCountDic[upgraded]);

		// Switching back turns the upgrade on and marks the tutorial done, which hides the whole
		// tutorial and stays that way after the reload.
		Game.Click("Scene_Lobby/CreateSelector/SelectButton");
		Assert.True(up.ActiveCreatorUpgrade);
		Assert.True(up.TutorialCreatorUpgrade);
		Assert.False(Game.IsActive("Scene_Lobby/CreateSelctorTutorial"));
		up.SaveAllData();
		Game.Start(Game.DataPath);
		Game.ToLobby();
		Assert.True(Game.IsActive("Scene_Lobby/CreateSelector/UpgradeZombieIcon"));
		Assert.False(Game.IsActive("Scene_Lobby/CreateSelctorTutorial"));
	}

	[Fact]
	public void WakeUpCreditsTheTimeAwayOnDevicesOnly() {
		foreach (string platform in new[] { "android", "editor" }) {
			Game.Start(null, "UNITY_PLATFORM=" + platform);
			Game.ToLobby();
			up.NewbieStackCount = 0;
			// A timer far below zero stops any refill during play, so whatever appears at resume
			// comes from the time away.
			up.NewbieTimer = -1000;
			Player.Run(35f);
			// The pause saves; the time away is counted from there.
			Player.SendApplicationPause(true);
			Player.Run(35f);
			Player.SendApplicationPause(false);
			// On android the 35 s away counts as 3 periods of 10 s, so the stack is 3. In the
			// editor nothing is credited.
			Assert.Equal(platform == "android" ? 3 : 0, up.NewbieStackCount);
			if (platform == "android")
				Assert.Equal("3", Game.Text("Scene_Lobby/CurrentStackText"));
		}
	}
}
