// The cross promotion "more games" window at the title, with the list/icon server of
// stubs/servers (cdn/new_morelist/hard/morelist.json).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class CrossPromotionTests
{
	const string Window = "App/CrossPromotionMoreWindow";
	const string Start = "Scene_Title/StartButton";
	// For Canada exactly twelve games of the served list pass, so every run shows the same ones.
	static readonly string[] caGames = { "01", "02", "03", "04", "05", "06", "07", "08", "09", "11", "12", "14" };

	/// <summary>
	/// CA is added after the caller's settings. The wait is for the button with index 11, so all
	/// twelve buttons exist. The start button must stay hidden while the window is up, and every
	/// button must already have its icon sprite.
	/// </summary>
	static App StartToWindow(string dataPath, params string[] settings) {
		App app = Game.Start(dataPath, settings.Concat(new[] { "DEVICE_COUNTRY=CA" }).ToArray());
		Game.RunUntil(() => Game.IsActive(Window + "/GameButtons11.GoMarketButton"), 30f, "the more-games window");
		Assert.False(Game.IsActive(Start));
		Assert.All(app.CrossPromotionMoreWindow.GameButtons, set => Assert.NotNull(set.GoMarketButton.image.sprite));
		return app;
	}

	/// <summary>
	/// Builds one list entry with the field names the served list uses. IMG_URL has no extension,
	/// and the icon URL asserted below adds ".png".
	/// </summary>
	static Dictionary<string, object> Item(string name, string allow = "", string deny = "") {
		return new Dictionary<string, object> {
			{ "AOS_PACKAGE", name }, { "AOS_ALLOW_CONTRY_CODE", allow }, { "AOS_DENY_CONTRY_CODE", deny },
			{ "IMG_URL", "https://cdn.example/icons/" + name } };
	}

	[Fact]
	public void PatchListKeepsTwelveGamesForTheCountry() {
		// Lower-case "de" is checked against lists written in either case. The test expects g2 to
		// pass through "FR,DE" and "denied" to be dropped by "fr,de", so matching must ignore
		// case. With no reachability nothing downloads, and g3 counts as installed.
		Game.Start(null, "DEVICE_COUNTRY=de", "UNITY_REACHABILITY=none", "DEVICE_PACKAGES=g3");
		MgPatch patch = new MgPatch();
		patch.Initialize();
		// The entries are added twice. With count 11 the passing names are g0 to g10, which is
		// eleven, so the result is LIST_EMPTY and the list is emptied. The second round adds
		// everything again with g11, which makes twelve and gives SUCCESS.
		for (int count = 11; count <= 12; count++) {
			patch.Add(Item(Game.Field<string>(patch, "m_strCurrentAppName")));  // the game itself
			// Names containing "/" or ".." must not pass, and neither must the app's own package.
			patch.Add(Item("a/b"));
			patch.Add(Item(".."));
			// Allowed only in US and FR, so it is dropped for de. "denied" names de in its deny
			// list.
			patch.Add(Item("allowedElsewhere", allow: "US,FR"));
			patch.Add(Item("denied", deny: "fr,de"));
			patch.Add(Item("g0", allow: "us,de"));
			patch.Add(Item("g1", deny: "US"));
			patch.Add(Item("g2", allow: "FR,DE", deny: "US"));
			for (int i = 3; i < count; i++)
				patch.Add(Item("g" + i));
			if (count == 11) {
				Assert.Equal(EMgPatcherResult.LIST_EMPTY, patch.ListPulling());
				Assert.Empty(patch);
			}
		}
		Assert.Equal(EMgPatcherResult.SUCCESS, patch.ListPulling());
		// Comparing sorted keys checks that exactly g0 to g11 remain, in any order.
		Assert.Equal(Enumerable.Range(0, 12).Select(i => "g" + i).OrderBy(k => k), patch.Keys.OrderBy(k => k));
		Assert.Equal("market://details?id=g0", patch["g0"].StoreUrl);
		Assert.Equal("https://cdn.example/icons/g0.png", patch["g0"].IconDownloadUrl);
		// DEVICE_PACKAGES named g3, so only g3 is marked installed.
		Assert.True(patch["g3"].IsInstalled);
		Assert.False(patch["g4"].IsInstalled);
	}

	[Fact]
	public void TitleShowsTwelveGamesThatOpenTheirStorePages() {
		// Android platform with com.example.game05 installed, so the store URLs use the market
		// scheme.
		App app = StartToWindow(null, "UNITY_HOST_MAP=" + Game.Servers(), "UNITY_PLATFORM=android", "DEVICE_PACKAGES=com.example.game05");
		UICrossPromotion_MoreGame.ButtonSet[] sets = app.CrossPromotionMoreWindow.GameButtons;
		for (int i = 0; i < 12; i++) {
			Game.Click(Window + "/GameButtons" + i + ".GoMarketButton");
			// The got-it mark must be visible exactly on the button whose click opened the
			// installed game's page.
			Assert.Equal(Application.OpenedURLs.Last() == "market://details?id=com.example.game05", sets[i].GotItObj.activeSelf);
		}
		// The sorted URLs must equal the twelve CA games, so each button opened a different game
		// and each game opened once.
		Assert.Equal(caGames.Select(g => "market://details?id=com.example.game" + g), Application.OpenedURLs.OrderBy(u => u));
		Game.Click(Window + "/MoreButton");
		Assert.Equal("market://search?q=pub:YOUR_PUBLISHER_NAME", Application.OpenedURLs.Last());

		// The cache holds MoreGame/<package>/<icon>.bytes for each game, plus History.json, which
		// maps each package to its icon file name.
		string cache = Path.Combine(Game.DataPath, "MoreGame");
		string history = File.ReadAllText(Path.Combine(cache, "History.json"));
		foreach (string g in caGames) {
			Assert.True(File.Exists(Path.Combine(cache, "com.example.game" + g, "game" + g + ".bytes")), "icon " + g);
			Assert.Contains("\"com.example.game" + g + "\":\"game" + g + ".bytes\"", history);
		}

		// Closing the window lets the title go on to its start button.
		Game.Click(Window + "/Close");
		Game.RunUntil(() => Game.IsActive(Start), 30f, "the start button");
		Assert.False(Game.IsActive(Window));
	}

	[Fact]
	public void OnIosTheGamesOpenTheirAppStorePages() {
		StartToWindow(null, "UNITY_HOST_MAP=" + Game.Servers(), "UNITY_PLATFORM=ios");
		Game.Click(Window + "/GameButtons0.GoMarketButton");
		// On iOS the same click opens an app store link instead of a market URL.
		Assert.StartsWith("http://itunes.apple.com/app/id90000000", Application.OpenedURLs.Last());
	}

	[Fact]
	public void LaterRunsTakeIconsFromTheCache() {
		string hosts = Game.Servers();
		StartToWindow(null, "UNITY_HOST_MAP=" + hosts);
		string dataPath = Game.DataPath, cache = Path.Combine(dataPath, "MoreGame");
		// Every cached icon gets an old write time, so any fresh download would show up as a
		// changed time.
		DateTime old = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		foreach (string file in Directory.GetFiles(cache, "*.bytes", SearchOption.AllDirectories))
			File.SetLastWriteTimeUtc(file, old);

		// Second run: the icons it has are not downloaded again.
		StartToWindow(dataPath, "UNITY_HOST_MAP=" + hosts);
		// The second run reuses every cached icon, and none is written again.
		Assert.All(Directory.GetFiles(cache, "*.bytes", SearchOption.AllDirectories),
			file => Assert.Equal(old, File.GetLastWriteTimeUtc(file)));

		// The server names a new icon for game01, whose download fails: the cached one is shown.
		string folder = Path.Combine(cache, "com.example.game01");
		// After the rename and the edit to History.json, the cache knows game01 only as
		// old01.bytes, so the served game01.bytes looks new. The host map sends that icon's URL to
		// a dead port.
		File.Move(Path.Combine(folder, "game01.bytes"), Path.Combine(folder, "old01.bytes"));
		string historyFile = Path.Combine(cache, "History.json");
		File.WriteAllText(historyFile, File.ReadAllText(historyFile).Replace("\"game01.bytes\"", "\"old01.bytes\""));
		// StartToWindow still requires a sprite on every button, so the old icon must be used; the
		// old file must also remain.
		StartToWindow(dataPath, "UNITY_HOST_MAP=https://cdn.example/new_morelist/icons/game01=http://127.0.0.1:1/x;" + hosts);
		Assert.True(File.Exists(Path.Combine(folder, "old01.bytes")));
	}

	[Fact]
	public void WithoutAListOrIconsTheTitleGoesOnToStart() {
		string hosts = Game.Servers();
		// Three failure cases: no list server at all, a country with fewer than twelve games, and
		// a first run where no icon downloads.
		foreach (string[] settings in new[] {
			new[] { "UNITY_HOST_MAP=https://cdn.example=http://127.0.0.1:1" },                           // no server at all
			new[] { "UNITY_HOST_MAP=" + hosts, "DEVICE_COUNTRY=RU" },                                       // fewer than twelve games
			new[] { "UNITY_HOST_MAP=https://cdn.example/new_morelist/icons=http://127.0.0.1:1/x;" + hosts } // first run, no icon arrives
		}) {
			Game.Start(null, settings);
			// In every case the title must reach its start button without the window ever being
			// shown.
			Game.RunUntil(() => Game.IsActive(Start), 30f, "the start button with " + string.Join(" ", settings));
			Assert.False(Game.IsActive(Window));
		}
	}
}
