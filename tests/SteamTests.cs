using System;
using System.IO;
using System.Linq;
using ManagedSteam;
using UnityEngine;
using Xunit;

// Steam in memory through Stats (002_part): the steamstats object of Boot and MainMenu, Element in a level.
public class SteamTests : Scene {
	static readonly string Me = Environment.UserName;
	static readonly byte[] Run = { 1, 2, 3, 4, 5 };
	static Stats Steam() { return GameObject.FindWithTag("steamstats").GetComponent<Stats>(); }
	static string Text(string name) { return Find(name).GetComponent<TextMesh>().text; }
	static int Said(string line) { return Engine.log.Count(l => l == line); }
	static string Ghost() { return Application.dataPath + "/replays/s1l1.gho"; }
	static Stats Level(string level) { Load(level); return Steam(); }
	// The race details of S1L1 (finished before, so it has a flag), opened by clicking its thumb in the menu.
	static MainMenu Details() {
		PlayerPrefs.SetString("S1L1flag", "gold");
		Directory.CreateDirectory(Application.dataPath + "/replays");
		Load("MainMenu");
		Engine.Deliver(Find("S1L1"), "OnMouseDown", null);
		return Find("MainMenuScript").GetComponent<MainMenu>();
	}

	[Fact]
	public void StatsHooksSteamKeepsItsObjectAndNamesThePlayer() {
		Load("Boot");
		Stats s = Steam();
		Assert.Contains("TestStatInt = 0", Engine.log); // the stats asked for when Steam started
		Engine.Step();
		Assert.Equal(1, Said("Stats saved to the server successfully."));
		Assert.Equal(Me, s.GetUserName());
		Engine.LoadLevel("MainMenu");
		Engine.Step();
		Assert.Same(s, Steam());
		Assert.Single(GameObject.FindGameObjectsWithTag("steamstats"));
		Assert.Equal(Me, MainScript.playerName);
	}

	[Fact]
	public void MenuGetsTheGlobalBestAfterTheBoardButALevelOnlyKeepsIt() {
		SteamHost.AddEntry("S1L1", "Alice", 12345, false, null, null);
		Details();
		Engine.Step();
		Engine.Step(); // the board, then its top entries
		Assert.Equal("Global best time: 12.345", Text("DetailsGlobalTime"));
		Assert.Equal("by: Alice", Text("DetailsGlobalName"));
		Assert.Equal(1, Said("ReceivedHighScore 0 - S1L1 - Alice - 12345"));
		Wait(0.3f); // then the friends' best and the ghost
		int asked = Engine.log.Count(l => l.StartsWith("LeaderBoardFindResult"));
		Stats s = Level("S1L2");
		s.SetScore(20000);
		Engine.Step();
		Assert.Equal(asked, Engine.log.Count(l => l.StartsWith("LeaderBoardFindResult"))); // nothing asked in the level
		Assert.Contains("Previous rank: 0 - New rank: 1", Engine.log); // on the empty S1L2 board, not behind Alice
	}

	[Fact]
	public void BetterScoresTellElementAndAreKeptLocally() {
		SteamHost.AddEntry("S1L1", "Alice", 10000, false, null, null);
		Stats s = Level("S1L1");
		s.SetScore(20000);
		Engine.Step();
		Assert.Contains("Previous rank: 0 - New rank: 2", Engine.log);
		Assert.Equal(1, Said("new highscore, uploading ghost to steam"));
		Assert.Equal(20f, PlayerPrefs.GetFloat("S1L1"));
		s.SetScore(9500);
		Engine.Step();
		Assert.Equal(2, Said("new highscore, uploading ghost to steam"));
		Assert.Equal(9.5f, PlayerPrefs.GetFloat("S1L1"));
	}

	[Fact]
	public void SameRankLowerRankAndNoBoard() {
		Load("Boot");
		Engine.LoadLevel("S1L1");
		Stats s = Steam();
		s.SetScore(5000); // before the level's board is found
		Engine.Step();
		Assert.Equal(1, Said("Problem uploading Score"));
		s.SetScore(20000);
		Engine.Step();
		s.SetScore(15000); // still first, and the local time was worse
		Engine.Step();
		Assert.Equal(2, Said("new highscore, uploading ghost to steam"));
		Assert.Equal(15f, PlayerPrefs.GetFloat("S1L1"));
		PlayerPrefs.SetFloat("S1L1", 14f);
		s.SetScore(14500); // still first, but the local time was better: nothing is sent
		Engine.Step();
		Assert.Equal(2, Said("new highscore, uploading ghost to steam"));
		Assert.Equal(14f, PlayerPrefs.GetFloat("S1L1"));
		SteamHost.AddEntry("S1L1", "Alice", 10000, false, null, null);
		s.SetScore(16000); // passed by Alice since
		Engine.Step();
		Assert.Equal(1, Said("saving highscore, not uploading ghost to steam"));
		Assert.Equal(1, Said("Problem uploading Score"));
	}

	[Fact]
	public void GetHighScoreReadsTheGlobalOrTheFriendsBest() {
		SteamHost.AddEntry("S1L1", "Alice", 10000, false, null, null);
		SteamHost.AddEntry("S1L1", "Bob", 11000, true, null, null);
		SteamHost.AddEntry("S1L1", "Carol", 12000, true, null, null);
		Stats s = Level("S1L1");
		s.GetHighScore();
		Engine.Step();
		Assert.Equal(10000, s.currentLevelHighScore);
		Assert.Equal("Alice", s.currentLevelHighScoreName);
		s.globalLeaderboards = false;
		s.GetHighScore();
		Engine.Step();
		Assert.Equal(11000, s.currentLevelHighScore);
		Assert.Equal("Bob", s.currentLevelHighScoreName);
	}

	[Fact]
	public void MenuDownloadsTheGhostAboveThePlayer() {
		SteamHost.AddEntry("S1L1", "Alice", 10000, false, Run, "S1L1.stm");
		SteamHost.AddEntry("S1L1", "Bob", 9000, false, new byte[] { 9 }, "S1L1.stm");
		SteamHost.AddEntry("S1L1", Me, 20000, false, null, null);
		MainMenu m = Details();
		Wait(0.2f);
		Assert.Equal("Ghost challenge: 10 ", Text("DetailsGhostTime"));
		Assert.Equal("by: Alice", Text("DetailsGhostName"));
		Assert.Equal(Run, File.ReadAllBytes(Ghost()));
		Assert.Equal("RACE!", m.raceTM.text);
		Assert.Equal("Alice", PlayerPrefs.GetString("S1L1gtbname"));
		Engine.Tap("escape"); Wait(1);
		Directory.Delete(Application.dataPath + "/replays", true); // the ghost can't be written
		Engine.Deliver(Find("S1L1"), "OnMouseDown", null); Wait(0.4f);
		Assert.False(Steam().getGhost);
		Assert.Equal("Last ghost downloaded: 10", Text("DetailsGhostTime"));
	}

	[Fact]
	public void NoGhostShowsAtOnceWithNobodyAroundAndAfterThreeTriesPastARunlessEntry() {
		SteamHost.AddEntry("S1L1", "Alice", 10000, false, null, null); // the player has no entry, so none is around it
		MainMenu m = Details();
		Wait(0.4f);
		Assert.Equal(0, Said("Download error, UGCResult called with empty object"));
		Assert.Equal("No ghost available", Text("DetailsGhostTime"));
		Assert.Equal("RACE!", m.raceTM.text);
		Assert.False(File.Exists(Ghost()));
		SteamHost.AddEntry("S1L1", Me, 20000, false, null, null);
		Engine.Tap("escape"); Wait(1);
		Engine.Deliver(Find("S1L1"), "OnMouseDown", null); Wait(0.4f);
		Assert.Equal(3, Said("Download error, UGCResult called with empty object")); // Alice ahead has no run
		SteamHost.AddEntry("S1L1", "Bob", 9000, false, Run, "S1L1.stm");
		Engine.Tap("escape"); Wait(1);
		Engine.Deliver(Find("S1L1"), "OnMouseDown", null); Wait(0.4f);
		Assert.Equal("by: Bob", Text("DetailsGhostName")); // a new search starts over, then asks two places up
	}

	[Fact]
	public void AFinishedRunIsSharedOnTheBoardWhereTheGhostDownloadFindsIt() {
		Stats s = Level("S1L1");
		s.SetScore(9000); // as Element does at the finish: a new best uploads the run
		Engine.Step();
		Engine.Step();
		Assert.Equal(1, Said("Attaching Leaderboard Data"));
		Details();
		Wait(0.2f);
		Assert.Equal("You are the current leader!", Text("DetailsGhostTime")); // first: the ghost is the player's own
		Assert.Equal(File.ReadAllBytes(Application.dataPath + "/replays/S1L1.dat"), File.ReadAllBytes(Ghost()));
	}

	[Fact]
	public void AchievementsAreStoredAtOnceAndDownloadProgressRises() {
		SteamHost.AddEntry("S1L1", "Alice", 10000, false, Run, "S1L1.stm");
		SteamHost.AddEntry("S1L1", Me, 20000, false, null, null);
		Details();
		Stats s = Steam();
		s.SetAchievement("ACH_60seconds");
		Engine.Step();
		Assert.Equal(1, Said("Achievement saved to the server successfully."));
		float[] seen = new float[8];
		for (int i = 0; i < seen.Length; i++) { seen[i] = s.GetDownloadProgress(); Engine.Step(); }
		Assert.Equal(new[] { 0f, 0.6f, 1f }, seen.Distinct().Select(p => (float)Math.Round(p, 1)));
	}

	[Fact]
	public void LeaderboardAndWebpageOpenTheOverlay() {
		Details();
		Wait(1);
		Engine.Tap("down");
		Engine.Step();
		Engine.Tap("return");
		Engine.Step();
		Assert.Equal("http://steamcommunity.com/stats/Element4l/leaderboards/S1L1", SteamHost.LastOverlayUrl);
		Engine.Deliver(Find("WebpageButton"), "OnMouseDown", null);
		Assert.Equal("http://musician.example/element4l", SteamHost.LastOverlayUrl);
	}
}
