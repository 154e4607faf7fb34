// The partner reward check behind the lobby's more-games button, and the object pools.
using System.Net;
using System.Text;
using UnityEngine;
using Xunit;

public class ComponentTests
{
	public class Pooled : MonoBehaviour
	{
	}

	[Fact]
	public void LobbyMoreGamesAddsThePartnerRewardOnce() {
		// rewards.json holds 42 candies for this UID's last 12 characters.
		App app = Game.Start(null, "UNITY_HOST_MAP=" + Game.Servers(), "DEVICE_UID=title-test-5a17e0000042");
		// Clicking StartButton closes the title's more-games window, so Game.ToLobby can go on
		// from there.
		Game.RunUntil(() => Game.IsActive("App/CrossPromotionMoreWindow/StartButton"), 30f, "the more games window");
		Game.Click("App/CrossPromotionMoreWindow/StartButton");
		Game.ToLobby();
		// Gems are read only once the lobby is up, so the title and start flow add nothing to the
		// +42 checked below.
		long gems = app.UserProperty.Gem.Value;
		for (int i = 0; i < 2; i++) {
			Game.Click("Scene_Lobby/MoreGames");
			// OpenedURLs is indexed by click. The i-th click must therefore add exactly the i-th
			// URL, with nothing else opened in between.
			Assert.Equal("market://search?q=pub:YOUR_PUBLISHER_NAME", Application.OpenedURLs[i]);
			Assert.True(app.Blocker.activeSelf);
			// Waiting for the blocker to drop before the next round makes the second click start
			// its own check instead of overlapping the first.
			Game.RunUntil(() => !app.Blocker.activeSelf, 10f, "the reward answer");
		}
		Assert.Equal(gems + 42, app.UserProperty.Gem.Value);
		// The gem label must show the new total as well as the stored value, and the splash
		// message must name the amount.
		Assert.Equal((gems + 42).ToString(), Game.Text("Scene_Lobby/GemText"));
		Assert.Contains("42", app.Splash.Message.text);
	}

	[Fact]
	public void TitleMoreButtonRewardIsKeptAndAFailedCheckOnlyLowersTheBlocker() {
		const string window = "App/CrossPromotionMoreWindow/";
		App app = Game.Start(null, "UNITY_HOST_MAP=" + Game.Servers(), "DEVICE_UID=title-test-5a17e0000043");
		Game.RunUntil(() => Game.IsActive(window + "MoreButton"), 30f, "the more games window");
		Game.Click(window + "MoreButton");
		// The reward from the title must arrive before StartButton is clicked, so this waits for
		// the blocker to fall.
		Game.RunUntil(() => !app.Blocker.activeSelf, 10f, "the reward answer");
		Game.Click(window + "StartButton");
		Game.ToLobby();
		// Both later runs also start from fresh data and end with 200, so 243 means this UID's 43
		// gems survived StartButton and the move to the lobby.
		Assert.Equal(243, app.UserProperty.Gem.Value);

		// The host map points the reward host at port 1 on loopback, which the test never serves.
		// The request fails, the blocker must still drop, and the gem count stays at 200.
		app = Game.Start(null, "UNITY_HOST_MAP=http://rewards.example:33364=http://127.0.0.1:1");
		Game.ToLobby();
		Game.Click("Scene_Lobby/MoreGames");
		Game.RunUntil(() => !app.Blocker.activeSelf, 10f, "the failed check");
		Assert.Equal(200, app.UserProperty.Gem.Value);

		// A server that answers with a page instead of a number.
		using (HttpListener page = new HttpListener()) {
			int port = Game.FreePort();
			page.Prefixes.Add("http://127.0.0.1:" + port + "/");
			page.Start();
			// BeginGetContext is called only once, so the listener answers only the first request.
			// That request gets a small HTML body and no number.
			page.BeginGetContext(result => {
				HttpListenerResponse response = page.EndGetContext(result).Response;
				byte[] body = Encoding.UTF8.GetBytes("<html>busy</html>");
				response.OutputStream.Write(body, 0, body.Length);
				// Closing the response ends the reply, so the game's request completes instead of
				// waiting.
				response.Close();
			}, null);
			app = Game.Start(null, "UNITY_HOST_MAP=http://rewards.example:33364=http://127.0.0.1:" + port);
			Game.ToLobby();
			Game.Click("Scene_Lobby/MoreGames");
			Game.RunUntil(() => !app.Blocker.activeSelf, 10f, "the unreadable answer");
			// An answer that can't be read must leave VelrovoDoorResponse inactive and pay
			// nothing.
			Assert.False(Game.IsActive("VelrovoDoorResponse"));
			Assert.Equal(200, app.UserProperty.Gem.Value);
		}
	}

	[Fact]
	public void PoolReusesPushedObjectsAndGrowsByAllocCount() {
		Game.Start();
		var prefab = new GameObject("Prefab").AddComponent<Pooled>();
		var holder = new GameObject("Holder").AddComponent<PositionObjectPool<Pooled>>();
		holder.Initialize(prefab, 1, 2);
		Assert.Equal(1, holder.transform.childCount);

		// The object comes back active and placed at the given position, so x is 3.
		Pooled first = holder.PopBattleObj(new Vector2(3f, 4f));
		Assert.True(first.gameObject.activeSelf);
		Assert.Equal(3f, first.transform.position.x);
		holder.PushBattleObj(first);
		Assert.False(first.gameObject.activeSelf);
		// The pushed object is inactive and is the one handed out again, not a new clone.
		Assert.Same(first, holder.PopBattleObj(Vector2.zero));

		// first is still out, so no object is free and this pop makes the pool grow by its second
		// argument, 2.
		Pooled second = holder.PopBattleObj(Vector2.zero);
		Assert.NotSame(first, second);
		Assert.Equal(3, holder.transform.childCount);
		// The spare from that growth serves this pop, so the child count stays at 3.
		Assert.NotSame(second, holder.PopBattleObj(Vector2.zero));
		Assert.Equal(3, holder.transform.childCount);
	}
}
