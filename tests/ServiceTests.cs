/*
 * Tests the hooks to outside services: leaderboards, store and web links, interstitial ads and the
 * score report. Most checks read the Game's log, where those calls write their lines, along with
 * static signed-in and ad-ready flags. The score report test runs a real HTTP listener on the
 * loopback address and lets the game fetch from it.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class ServiceTests {

	[Fact]
	public void Leaderboards () {
		Game game = new Game().Do("click label-score-allmaps");
		Assert.Contains("PlayGameServices show leaderboards", game.Log);
		// signed out: sign in first, then retry until signed in
		game = new Game();
		// Signing out first makes the leaderboard click start a sign-in and retry, not show the
		// board.
		PlayGameServices.signedIn = false;
		game.Do("click label-score-mode");
		Assert.DoesNotContain("show leaderboards", game.Log);
		// The flag is set to false again so the retries still find the player signed out.
		PlayGameServices.signedIn = false;
		// 2.5 s of retries while signed out never shows the board; it shows within 1 s once signed
		// in.
		game.Do("wait 2.5");
		Assert.DoesNotContain("show leaderboards", game.Log);
		PlayGameServices.signedIn = true;
		game.Do("wait 1");
		Assert.Contains("PlayGameServices show leaderboards", game.Log);
		// nothing in preview mode
		game = new Game();
		// In preview platform mode the leaderboard button does nothing.
		game.gMgr.platformMode = "preview";
		game.Do("click Button-GCmenu", "wait 3");
		Assert.DoesNotContain("show leaderboards", game.Log);
	}

	[Fact]
	public void WebAndReview () {
		Game game = new Game().Do("click Button-web", "click Button-review");
		Assert.Contains("OpenURL http://game.example/onespearsavage/?ref=ingame", game.Log);
		Assert.Contains("OpenURL https://play.google.com/store/apps/details?id=APP_ID_PLACEHOLDER", game.Log);
	}

	[Fact]
	public void ReviewOpensTheStoreOfItsPlatformModeOnly () {
		Game game = new Game();
		game.gMgr.platformMode = "ios";
		game.Do("click Button-review");
		Assert.Contains("OpenURL itms-apps://itunes.apple.com/app/idAPP_ID_PLACEHOLDER", game.Log);
		game.gMgr.platformMode = "preview";
		game.Do("click Button-review");
		// Splitting on "OpenURL" gives two parts only when there was exactly one open, so the
		// preview click added none.
		Assert.Equal(2, game.Log.Split("OpenURL").Length);
	}

	[Fact]
	public void Ads () {
		Game game = new Game();
		// the third game over requests one; it arrives a second later and shows on the title
		for (int i = 0; i < 3; i++) {
			game.Play().Do("key Escape");
		}
		Assert.Contains("AdMob request interstitial YOUR_ADMOB_INTERSTITIAL_UNIT_ID", game.Log);
		// The ad is not ready straight after the request.
		Assert.False(AdMobAndroid.isInterstitalReady());
		game.Do("click Button-Back", "wait 2");
		Assert.Contains("AdMob shows an interstitial", game.Log);
		// one that arrives in a game stays ready, and the game over shows it
		game.Play().Calm();
		// An interstitial requested by hand during play becomes ready about 1 s later.
		AdMobAndroid.requestInterstital("unit");
		game.Do("wait 1.1");
		Assert.True(AdMobAndroid.isInterstitalReady());
		game.Do("key Escape");
		Assert.False(AdMobAndroid.isInterstitalReady());
		// Three parts after the split means two interstitials were shown in all.
		Assert.Equal(3, game.Log.Split("AdMob shows an interstitial").Length);
	}

	[Fact]
	public void ScoreServerReports () {
		// Binding to port 0 lets the system choose a free port, which is released and then given
		// to the HTTP listener.
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		int port = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		HttpListener server = new HttpListener();
		server.Prefixes.Add("http://localhost:" + port + "/");
		server.Start();
		int requests = 0;
		// Serves exactly one request, counts it and echoes the query string, so the log line shows
		// which URL was fetched.
		Task serve = Task.Run(() => {
			HttpListenerContext c = server.GetContext();
			requests++;
			byte[] body = Encoding.UTF8.GetBytes("stored " + c.Request.Url.Query);
			c.Response.OutputStream.Write(body, 0, body.Length);
			c.Response.Close();
		});
		Game game = new Game();
		// FireForget fetches fireUrl on its own once the game runs a frame.
		FireForget report = game.gMgr.gameObject.AddComponent<FireForget>();
		report.fireUrl = "http://localhost:" + port + "/scoreh/?score=1";
		game.Do("wait 0.2");
		// Waits at most 5 s for the request so the test cannot hang.
		serve.Wait(5000);
		server.Stop();
		Assert.Equal(1, requests);
		Assert.Contains("WWW Ok!: stored ?score=1", game.Log);
		// After reporting, the component removes itself.
		Assert.Null(game.gMgr.GetComponent<FireForget>());
	}
}
