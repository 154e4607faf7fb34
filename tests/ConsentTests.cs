// The EU and KR consent windows App shows at start before the title.
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test picks the window by the DEVICE_COUNTRY setting. DE and FR bring up the EU window and
/// KR the KR window. The title must wait until consent is given.
/// </summary>
public class ConsentTests
{
	const string EU = "App/AgreementEU/";
	const string Title = "Scene_Title/StartButton";

	[Fact]
	public void EUAgreeIsStoredAndOnlyThenTheTitleFollows() {
		Game.Start(null, "DEVICE_COUNTRY=DE");
		// LearnMore opens the info page and must not close the window or count as consent.
		Game.Click(EU + "AgreeWindowObj/LearnMore");
		Assert.Equal("http://gdprinfo.example:33364/GdprServer/aosdesc.html", Application.OpenedURLs[0]);
		// Three seconds pass without a choice, and the title must still be hidden, so the title
		// waits on consent.
		Player.Run(3f);
		Assert.False(Game.IsActive("Scene_Title"));
		Game.Click(EU + "AgreeWindowObj/Agree");
		Game.RunUntil(() => Game.IsActive(Title), 30f, "the title");
		Assert.False(Game.IsActive("App/AgreementEU"));
		Assert.True(PhoneInfo.IsEUAgreementAccepted);

		// Stored: the next run goes straight to the title.
		Game.Start(Game.DataPath, "DEVICE_COUNTRY=DE");
		Assert.False(Game.IsActive("App/AgreementEU"));
		Game.RunUntil(() => Game.IsActive(Title), 30f, "the title");
	}

	[Fact]
	public void EUDisagreeThenYesShowsTheFinalWindow() {
		Game.Start(null, "DEVICE_COUNTRY=FR");
		// Disagree swaps the agree window for the quit alert; it does not close the consent flow.
		Game.Click(EU + "AgreeWindowObj/Disagree");
		Game.RunUntil(() => Game.IsActive(EU + "QuitAlertWindowObj/QuitYes"), 5f, "the quit alert");
		Assert.False(Game.IsActive(EU + "AgreeWindowObj"));
		Game.Click(EU + "QuitAlertWindowObj/QuitYes");
		Game.RunUntil(() => Game.IsActive(EU + "QuitFinalWindowObj"), 5f, "the final window");
		Assert.False(Game.IsActive(EU + "QuitAlertWindowObj"));
		// After the final window the title never comes, even after three seconds, and no consent
		// is stored.
		Player.Run(3f);
		Assert.False(Game.IsActive("Scene_Title"));
		Assert.False(PhoneInfo.IsEUAgreementAccepted);
	}

	[Fact]
	public void KRAgreeWorksOnlyWithBothBoxesTicked() {
		Game.Start(null, "DEVICE_COUNTRY=KR");
		const string window = "App/AgreementKR/WindowObj/";
		Toggle a = Player.Find(window + "CheckToggleA").GetComponent<Toggle>();
		Toggle b = Player.Find(window + "CheckToggleB").GetComponent<Toggle>();
		a.isOn = true;
		Player.Frame();
		// Player.Click must report that the click did not go through while only A is ticked.
		Assert.False(Player.Click(window + "AgreeFinal"));
		b.isOn = true;
		a.isOn = false;
		Player.Frame();
		// B alone is refused the same way.
		Assert.False(Player.Click(window + "AgreeFinal"));
		a.isOn = true;
		Player.Frame();
		// Once both are ticked the click goes through, the KR flag is stored, and the title
		// follows.
		Game.Click(window + "AgreeFinal");
		Assert.True(PhoneInfo.IsKRAgreementAccepted);
		Game.RunUntil(() => Game.IsActive(Title), 30f, "the title");
	}
}
