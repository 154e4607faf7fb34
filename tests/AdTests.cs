// The shop's ad offers (rewarded video, buff, cooldown), their result codes, banners,
// interstitials and the level-up popup's ad.
using System;
using System.Reflection;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

public class AdTests
{
	static App app;

	static void shop(params string[] settings) {
		app = Game.Start(null, settings);
		Game.ToLobby();
		Game.Click("CandyShopButton");
		Player.Run(1f);
	}

	static string offer(int i) => "Scene_Lobby/CandyShopUI/Item" + i + "/BuyButton";

	// Clicks an offer and waits for its result; true when an ad played (the app paused meanwhile).
	static bool watch(int i) {
		bool paused = false;
		Game.Click(offer(i));
		Game.RunUntil(() => { paused |= Time.timeScale == 0f; return !app.Blocker.activeSelf; }, 10f, "the ad's end");
		return paused;
	}

	[Fact]
	public void OfferPlaysAnAdGrantsItsBuffAndIsRefusedUntilTheCooldownEnds() {
		shop("UNITY_PLATFORM=android");
		UserProperty up = app.UserProperty;
		long gem = up.Gem.Value;

		Assert.True(watch(1));
		Assert.True(CommonResources.IsUnderBuffAttack);
		Assert.Equal(app.CurrentTime.AddMinutes(30), up.CoolTimeDic[eCoolTime.ADAttBuff], TimeSpan.FromSeconds(2));
		Player.Run(1.5f);
		Assert.StartsWith("29:5", Game.Text("Scene_Lobby/BuffIconAttack/Time"));
		Assert.StartsWith("29:5", Game.Text("Scene_Lobby/CandyShopUI/Item1/GoodsDiscript"));
		Assert.False(Player.Click(offer(1)), "refused during the cooldown");

		Assert.True(watch(3));
		Assert.Equal(gem + 100, up.Gem.Value);
		Assert.False(Player.Click(offer(3)));

		// At the end of the cooldown the icon goes, the buff ends and the offer is back.
		up.CoolTimeDic[eCoolTime.ADAttBuff] = app.CurrentTime.AddSeconds(1);
		Player.Run(1.5f);
		Assert.False(Game.IsActive("Scene_Lobby/BuffIconAttack"));
		Assert.False(CommonResources.IsUnderBuffAttack);
		Assert.True(watch(1));
	}

	[Fact]
	public void EditorGrantsWithoutAnAdOfflineOffersAreGreyAndOnlineAgainGrantOnce() {
		shop();
		Assert.False(watch(0));
		Assert.True(CommonResources.IsUnderBuffGold);
		Assert.True(Game.IsActive("Scene_Lobby/BuffIconGold"));
		Assert.True(RewardBasedVideoAd.Instance.IsLoaded(), "no ad shown");

		// Offline: the title's store popup is passed with Continue.
		app = Game.Start(null, "UNITY_PLATFORM=android", "UNITY_REACHABILITY=none");
		Game.RunUntil(() => Game.IsActive("App/PopupWindow/ButtonRow/RButton"), 15f);
		Game.Click("App/PopupWindow/ButtonRow/RButton");
		Game.ToLobby();
		Game.Click("CandyShopButton");
		Player.Run(1f);
		for (int i = 0; i < 4; i++)
			Assert.False(Player.Click(offer(i)));

		// Back online, the reopened shop connects the store; an offer then grants once.
		Game.Network(true);
		Game.Click("CandyBackButton");
		Game.Click("CandyShopButton");
		Game.RunUntil(() => Game.IsActive("Scene_Lobby/CandyShopUI/Goods Item 4"), 5f, "the packs");
		long gem = app.UserProperty.Gem.Value;
		watch(3);
		Assert.Equal(gem + 100, app.UserProperty.Gem.Value);
	}

	[Fact]
	public void ResultCodesGrantOnlyOnRewardOrFailedLoads() {
		shop("UNITY_PLATFORM=android");
		UserProperty up = app.UserProperty;

		// 1: closed before the reward: a splash, no buff, and the offer is back.
		RewardBasedVideoAd.Instance.OnAdRewarded -= app.ADs.HandleRewardBasedAdRewarded;
		Assert.True(watch(0));
		Assert.Equal(app.Lang.Word(401000), app.Splash.Message.text);
		Assert.False(CommonResources.IsUnderBuffGold);
		Assert.True(up.CoolTimeDic[eCoolTime.ADGoldBuff] < app.CurrentTime);
		RewardBasedVideoAd.Instance.OnAdRewarded += app.ADs.HandleRewardBasedAdRewarded;

		// Other codes (2: offline at the click): the generic splash, no buff.
		Game.Network(false);
		Assert.False(watch(1));
		Game.Network(true);
		Assert.Equal(app.Lang.Word(401001), app.Splash.Message.text);
		Assert.False(CommonResources.IsUnderBuffAttack);

		// The network drops while an ad plays: the reward comes, and every reload after it fails.
		Game.Click(offer(0));
		Game.Network(false);
		Game.RunUntil(() => CommonResources.IsUnderBuffGold, 10f);
		Player.Run(3f);
		Assert.False(RewardBasedVideoAd.Instance.IsLoaded());

		// 4: loading failed twice and more: the reward is granted with a splash.
		Game.Network(true);
		Player.Run(0.5f);
		Assert.False(watch(2));
		Assert.True(CommonResources.IsUnderBuffSpeed);
		Assert.Equal(1f, app.Sound.Fx.Volumn);
		typeof(ADsManager).GetField("loadFailCount", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, 0);
	}

	[Fact]
	public void AnAdThatNeverOpensIsGivenUpWithoutAReward() {
		shop("UNITY_PLATFORM=android");
		// The plugin reports nothing after Show: no open, reward or close.
		var ad = RewardBasedVideoAd.Instance;
		EventHandler<EventArgs> open = (EventHandler<EventArgs>)Delegate.CreateDelegate(typeof(EventHandler<EventArgs>), app.ADs, "OnOpenRewardAD");
		ad.OnAdOpening -= open;
		ad.OnAdRewarded -= app.ADs.HandleRewardBasedAdRewarded;
		ad.OnAdClosed -= app.ADs.HandleRewardBasedAdClosed;
		Game.Click(offer(0));
		Game.RunUntil(() => !app.Blocker.activeSelf, 15f, "the given-up ad");
		Assert.Equal(app.Lang.Word(401000), app.Splash.Message.text);
		Assert.False(CommonResources.IsUnderBuffGold);
		Assert.Equal(1f, app.Sound.Fx.Volumn);
	}

	[Fact]
	public void BannerThatFailedToLoadIsTriedAgainInTheNextLobby() {
		app = Game.Start(null, "UNITY_PLATFORM=android");
		Game.RunUntil(() => Game.IsActive("Scene_Title/StartButton"), 60f, "the start button");
		Game.Click("Scene_Title/StartButton");
		Game.RunUntil(() => app.ADs.Banner != null, 30f, "the banner request");
		Game.Network(false);
		Player.Run(1f);
		Game.Network(true);
		Assert.False(app.ADs.IsBannerLoaded);

		Game.Click("ToBattleButton");
		Player.Run(1f);
		Game.Click("Scene_Lobby/StageSelectUI/RefLine/Items0/SelectButton");
		Game.RunUntil(() => Game.IsActive("Scene_Battle/ExitGameBttn"), 10f, "the battle");
		Game.Click("Scene_Battle/ExitGameBttn");
		Game.RunUntil(() => app.ADs.IsBannerInitialized, 30f, "the banner");
		Assert.True(app.ADs.Banner.IsVisible);
	}

	[Fact]
	public void BannerShowsInTheLobbyHidesBehindMoreGamesAndInterstitialsKeepTheirInterval() {
		app = Game.Start(null, "UNITY_PLATFORM=android");
		Game.ToLobby();
		Assert.True(app.ADs.IsBannerLoaded && app.ADs.Banner.IsVisible);

		app.CrossPromotionMoreWindow.Reaction = null;	// the title that listened is gone
		app.CrossPromotionMoreWindow.ShowMoreGame();
		Assert.False(app.ADs.Banner.IsVisible);
		Game.Click("App/CrossPromotionMoreWindow/Close");
		Assert.True(app.ADs.Banner.IsVisible);

		// Entering research shows an interstitial (the app pauses), then none for 3 minutes.
		bool paused = false;
		Game.Click("ResearchButton");
		Game.RunUntil(() => { paused |= Time.timeScale == 0f; return !app.ADs.IsInInterstitialProcess && paused; }, 5f, "the interstitial");
		Assert.Equal(app.CurrentTime, app.LastSeenInterstitialADTime, TimeSpan.FromSeconds(1));
		Game.Click("FirmingBackButton");
		Player.Run(1f);
		Game.Click("ResearchButton");
		Assert.False(app.ADs.IsInInterstitialProcess);
	}

	[Fact]
	public void LevelUpAdAddsHalfTheReward() {
		app = Game.Start(null, "UNITY_PLATFORM=android");
		Game.ToLobby(up => {
			up.AccountLevel = 10;
			up.AccountExp = app.GameData.AccountDic[10].EXP;
		});
		Assert.Equal(11, app.UserProperty.AccountLevel);
		long gold = app.UserProperty.Gold.Value, gem = app.UserProperty.Gem.Value;

		Game.Click("PlayADBttn");
		Game.RunUntil(() => !app.Blocker.activeSelf, 10f);
		Assert.Equal(gold + app.GameData.AccountDic[11].Gold / 2, app.UserProperty.Gold.Value);
		Assert.Equal(gem + app.GameData.AccountDic[11].Gem / 2, app.UserProperty.Gem.Value);
		Assert.False(Game.IsActive("Scene_Lobby/AccountLevelUpUI/PlayADObj"));
		Assert.False(Player.Click("PlayADBttn"));
	}
}
