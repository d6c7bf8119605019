// Achievements (WorkMB's lists and checks, ManagerMB.checkAndSetAchievement) and the Achievement scene.
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class AchievementTests {
	static void clearFlags(WorkMB.GAME_MODE mode) {
		// Sets every achievement flag of the mode to "0" in its records, keyed by the
		// achievement's index as text, so the test starts with that mode's achievements unmet.
		foreach(WorkMB.AchieveListOne a in World.work.achieveListGames[mode]) World.work.recordsGame[(int)mode][a.index.ToString()] = "0";
	}

	[Fact]
	public void threeOfAKindUnlocksPokerAndTheScreenShowsIt() {
		WorkMB gw = World.work;
		// POKER starts locked, so the check after the deal sees it go from 0 to 1.
		gw.unlock["POKER"] = 0;
		clearFlags(WorkMB.GAME_MODE.POKER);
		Battle.start(100000);
		// Three sevens in the dealt hand make the three of a kind this achievement asks for.
		Battle.deal("7s 7d 8c 7h Ks");
		World.tap(0, 168);
		string s = Battle.waitFor("text \"Achieved: Make three of a kind\\nPoker Solitaire is unlocked\"");
		Assert.Contains("sound se_unlock", s);
		Assert.Equal(1, gw.unlock["POKER"]);

		gw.progress["area"] = 0;
		World.load("GameMode");
		World.tapOn("button \"ACHIEVEMENTS\"");
		World.wait(2);
		s = World.screen();
		Assert.Contains("text \"Poker Solitaire\\nAchieved: Make three of a kind\\n<color=red>Poker Solitaire is unlocked</color>\"", s);
		Assert.Contains("text \"Poker Solitaire\\nNot yet: Make a royal flush\"", s);
		// Engine.Back runs one frame with the back key held; the waits after it give the scene
		// load time to finish before LoadedScene and the Poker image are checked.
		Engine.Back();
		World.wait(3);
		Assert.Equal("GameMode", Engine.LoadedScene);
		Assert.Contains("image bPoker2en", World.screen());
	}

	// A win's records meet an achievement once; it unlocks the game it names.
	[Theory]
	[InlineData("GameKlondike", WorkMB.GAME_MODE.KLONDIKE, "winStreak", 2, "KLONDIKE2")]
	[InlineData("GameSpider", WorkMB.GAME_MODE.SPIDER1, "cntWin", 1, "SPIDER2")]
	[InlineData("GameSpider", WorkMB.GAME_MODE.SPIDER2, "cntWin", 1, "SPIDER4")]
	public void aWinMeetsAnAchievementOnceAndUnlocks(string scene, WorkMB.GAME_MODE mode, string key, int value, string unlocks) {
		WorkMB gw = World.work;
		gw.iGameMode = (int)mode;
		gw.unlock[unlocks] = 0;
		clearFlags(mode);
		World.load(scene);
		ManagerMB gman = GameObject.Find("Manager").GetComponent<ManagerMB>();	// as the win path calls it
		// Worked case for KLONDIKE: winStreak 1 meets nothing (-1) and KLONDIKE2 stays locked;
		// winStreak 2 meets achievement 0 and unlocks it; a repeat call returns -1 because the
		// flag is now set.
		World.field.info[key] = value - 1;
		Assert.Equal(-1, gman.checkAndSetAchievement(World.field));
		Assert.Equal(0, gw.unlock[unlocks]);
		World.field.info[key] = value;
		Assert.Equal(0, gman.checkAndSetAchievement(World.field));
		Assert.Equal(1, gw.unlock[unlocks]);
		Assert.Equal(-1, gman.checkAndSetAchievement(World.field));

		// Reloading the scene with the same value still gives -1.
		World.load(scene);	// the flags come back from the records
		World.field.info[key] = value;
		Assert.Equal(-1, GameObject.Find("Manager").GetComponent<ManagerMB>().checkAndSetAchievement(World.field));
	}

	[Fact]
	public void lockedGamesShowLockedAndResultsShowTheRecords() {
		WorkMB gw = World.work;
		foreach(string m in new[] {"KLONDIKE2", "SPIDER2", "SPIDER4", "POKER"}) gw.unlock[m] = 0;
		// playTime 75 seconds reads 0:01:15 and bestTime 3725 seconds reads 1:02:05 (3600 + 120 +
		// 5); 3 wins in 4 plays gives 75.0%.
		var r = gw.recordsGame[(int)WorkMB.GAME_MODE.PYRAMID];
		r["WIN_STREAK2"] = "1";
		r["WIN_STREAK3"] = "0";
		r["cntPlay"] = "4";
		r["cntWin"] = "3";
		r["winStreak"] = "2";
		r["maxStreak"] = "3";
		r["playTime"] = "75";
		r["bestTime"] = "3725";
		World.load("Achievement");
		string s = World.screen();
		Assert.Contains("text \"Pyramid\\nAchieved: 2 wins in a row\"", s);
		Assert.Contains("text \"Pyramid\\nNot yet: 3 wins in a row\"", s);
		Assert.Equal(11, Regex.Matches(s, "An achievement of a locked game").Count);

		World.tapOn("button \"Results\"");
		World.wait(2);
		s = World.screen();
		Assert.Contains("text \"Pyramid\\nPlayed: 4\\nWon: 3\\n\\nWin rate: 75.0%\"", s);
		Assert.Contains("text \"\\nWin streak: 2\\nBest streak: 3\\nLast clear time 0:01:15\\nBest time 1:02:05\"", s);
		// The four games locked above give four "Not unlocked yet" lines.
		Assert.Equal(4, Regex.Matches(s, "Not unlocked yet").Count);
	}
}
