// The candy shop over the store stand-in: unpaid and paid purchases, remove-ads
// packs, and purchases recovered at the next start.
using System;
using System.Collections.Generic;
using Billing;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTests : IDisposable
{
	// The store account outlives a restart: each test starts and leaves it empty.
	public ShopTests() => StoreService.ResetForTest();
	public void Dispose() => StoreService.ResetForTest();

	const string Pack = "com.solvovo.price10000", NoAds = "com.solvovo.removeads.price30000";

	static App app;
	static Dictionary<string, UICandyShopItem> items;

	static void openShop(string dataPath = null) {
		app = Game.Start(dataPath, "UNITY_PLATFORM=android");
		LobbyPage lobby = Game.ToLobby();
		Game.Click("CandyShopButton");
		Game.RunUntil(() => Game.IsActive("Scene_Lobby/CandyShopUI/Goods Item 4"), 5f, "the packs");
		items = Game.Field<Dictionary<string, UICandyShopItem>>(lobby, "buyCandyItems");
	}

	static Transform child(int i) => Player.Find("Scene_Lobby/CandyShopUI").transform.GetChild(i);

	// Clicks the pack and waits for the store's answer (the button back).
	static void buy(string id) {
		Button button = items[id].BuyButton;
		Game.Click("Scene_Lobby/CandyShopUI/" + items[id].name + "/BuyButton");
		Assert.False(button.enabled);
		Game.RunUntil(() => button.enabled && !app.Blocker.activeSelf, 5f, "the store");
		Player.Run(1f);
	}

	[Fact]
	public void RemoveAdsPacksComeFirstAndAnUnpaidClickGivesNothing() {
		openShop();
		// While banners are on the remove-ads packs come first.
		Assert.Equal(child(0), items["com.solvovo.removeads.price10000"].transform);
		Assert.Equal(child(1), items[NoAds].transform);

		long gem = app.UserProperty.Gem.Value, gold = app.UserProperty.Gold.Value;
		buy(Pack);
		Assert.Equal(gem, app.UserProperty.Gem.Value);
		Assert.Equal(gold, app.UserProperty.Gold.Value);
		Assert.False(Game.IsActive("Scene_Lobby/CandyReceivePopup"));
	}

	[Fact]
	public void PaidPacksAddCandiesAndGoldAndRemoveAdsStopsBanners() {
		StoreService.SetPaidForTest(Pack);
		StoreService.SetPaidForTest(NoAds);
		openShop();
		UserProperty up = app.UserProperty;
		long gem = up.Gem.Value, gold = up.Gold.Value;
		Assert.True(app.ADs.Banner.IsVisible);

		buy(Pack);
		Assert.Equal(gem + 600, up.Gem.Value);
		Assert.Equal(gold + 50000, up.Gold.Value);
		Assert.Equal("600", Game.Text("Scene_Lobby/CandyReceivePopup/Gem"));
		Assert.False(Game.IsActive("Scene_Lobby/CandyReceivePopup/RemoveADText"));
		Game.Click("Scene_Lobby/CandyReceivePopup/Okay");
		Assert.True(up.AllowADBanner);

		buy(NoAds);
		Assert.Equal(gem + 600 + 2100, up.Gem.Value);
		Assert.Equal(gold + 250000, up.Gold.Value);
		Assert.True(Game.IsActive("Scene_Lobby/CandyReceivePopup/RemoveADText"));
		Assert.False(up.AllowADBanner || app.ADs.Banner.IsVisible);
		// The remove-ads packs leave the list; the big normal packs come first.
		Assert.False(items[NoAds].gameObject.activeSelf);
		Assert.Equal(child(0), items[Pack].transform);
		Assert.Empty(StoreService.PendingPurchases);

		// A new device with the same store account has no banners either.
		openShop();
		Assert.False(app.UserProperty.AllowADBanner);
		Assert.Null(app.ADs.Banner);
	}

	[Fact]
	public void UnfinishedPurchasesAreCreditedOnceAtTheNextStart() {
		StoreService.AddPendingForTest(Pack);
		StoreService.AddPendingForTest(NoAds);
		openShop();
		UserProperty up = app.UserProperty;
		Assert.Equal(200 + 600 + 2100, up.Gem.Value);
		Assert.Equal(1000 + 250000, up.Gold.Value);
		Assert.False(up.AllowADBanner);
		Assert.Empty(StoreService.PendingPurchases);

		openShop(Game.DataPath);
		Assert.Equal(200 + 600 + 2100, app.UserProperty.Gem.Value);
	}
}
