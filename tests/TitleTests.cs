// Boot to the title and into the lobby on each platform, the offline retry popup, and
// the data one run saves for the next.
using System;
using System.Reflection;
using UnityEngine;
using Xunit;

public class TitleTests
{
	const string Popup = "App/PopupWindow/ButtonRow/";

	[Theory]
	[InlineData("editor", typeof(TitlePage_Unity))]
	[InlineData("android", typeof(TitlePage_Mobile))]
	public void TitleLeadsToTheLobbyAndTheNextRunFindsTheSavedMoney(string platform, Type titleType) {
		App app = Game.Start(null, "UNITY_PLATFORM=" + platform);
		Assert.IsType(titleType, app.CurrentPage);
		Game.ToLobby();
		app.ChangeGold(234, false, false);
		app.ChangeGem(5, false, false);
		// Saved 25 s ago with no stack: the title credits two 10 s newbie periods.
		app.UserProperty.NewbieStackCount = 0;
		typeof(UserProperty).GetField("lastSavedTime", BindingFlags.Instance | BindingFlags.NonPublic)
			.SetValue(app.UserProperty, app.CurrentTime.AddSeconds(-25));
		app.UserProperty.SaveAllData(false);

		app = Game.Start(Game.DataPath, "UNITY_PLATFORM=" + platform);
		Game.RunUntil(() => Game.IsActive("Scene_Title/StartButton"), 30f, "the title");
		Assert.Equal(2, app.UserProperty.NewbieStackCount);
		Game.ToLobby();
		Assert.Equal("1,234", Game.Text("Scene_Lobby/GoldText"));
		Assert.Equal("205", Game.Text("Scene_Lobby/GemText"));
	}

	[Theory]
	[InlineData("editor")]
	[InlineData("android")]
	public void OfflineRetryPopupComesBackUntilContinue(string platform) {
		App app = Game.Start(null, "UNITY_PLATFORM=" + platform, "UNITY_REACHABILITY=none");
		Game.RunUntil(() => Game.IsActive(Popup + "MButton"), 15f, "the retry popup");
		Game.Click(Popup + "MButton");
		Assert.False(Game.IsActive(Popup + "MButton"));
		Game.RunUntil(() => Game.IsActive(Popup + "MButton"), 15f, "the retry popup again");
		// Exit asks first; its cancel brings the retry popup back.
		Game.Click(Popup + "LButton");
		Game.Click("App/GameExitWindow/ButtonRow/RButton");
		Game.Click(Popup + "RButton");
		Game.ToLobby();
		Assert.IsType<LobbyPage>(app.CurrentPage);
		Assert.False(Application.quitRequested);
	}

	[Fact]
	public void RetryAfterTheNetworkCameBackLeavesTheBackKeyWorking() {
		App app = Game.Start(null, "UNITY_REACHABILITY=none");
		Game.RunUntil(() => Game.IsActive(Popup + "MButton"), 15f, "the retry popup");
		Game.Network(true);
		Player.Run(1f);
		Game.Click(Popup + "MButton");
		Game.ToLobby();
		Player.PressKey(KeyCode.Escape);
		Player.Frame();
		Assert.True(Game.IsActive("App/GameExitWindow"));
	}
}
