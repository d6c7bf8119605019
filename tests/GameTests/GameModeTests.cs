/*
 * Drives the game-mode map from stored progress. Each test writes position, experience, pending
 * points and unlocks into World.work through setUp, loads GameMode, then taps and reads the
 * screen. The buttons start the right scene and set iGameMode, or first offer the unlocked
 * variants. Pending points fill the gauge in a demo that a tap skips, and a full gauge clears the
 * area.
 */
using UnityEngine;
using Xunit;

public class GameModeTests {
	/// <summary>
	/// Indexed by iGameMode: 0 Pyramid, 1 and 2 Klondike, 3 to 5 Spider, 6 Poker.
	/// </summary>
	static readonly string[] scenes = {"GamePyramid", "GameKlondike", "GameKlondike", "GameSpider", "GameSpider", "GameSpider", "GamePoker"};

	// where the player stands (demos of reaching the area already seen), and what is unlocked: 1 the second
	// Klondike and Spider, 2 also four-suit Spider, 3 also Poker
	static void setUp(int area, int nowExp, int maxExp, int restPts, int unlocked = 0, int statusDemo = 1) {
		WorkMB w = World.work;
		w.progress["world"] = 0; w.progress["area"] = area; w.progress["nowExp"] = nowExp; w.progress["maxExp"] = maxExp;
		// restPts are points the map's demo still adds to nowExp; with 0 the gauge stands still.
		w.progress["restPts"] = restPts; w.progress["restPtsOld"] = 0; w.progress["statusDemo"] = statusDemo;
		w.unlock["KLONDIKE2"] = w.unlock["SPIDER2"] = unlocked >= 1 ? 1 : 0;
		w.unlock["SPIDER4"] = unlocked >= 2 ? 1 : 0;
		w.unlock["POKER"] = unlocked >= 3 ? 1 : 0;
	}

	// a touch on the map: skips the running demo
	static void skip() { World.tap(0, 750); }

	[Fact]
	public void gameModeShowsTheGaugeAndItsButtonsLeadOn() {
		setUp(1, 120, 400, 0);
		World.load("GameMode");
		string s = World.screen();
		// Area 1 shows as Level:1-2, and without the unlock Poker's button is absent here.
		Assert.Contains("\"Level:1-2\"", s);
		Assert.Contains("\"120/400\"", s);
		Assert.DoesNotContain("bPoker2en", s);
		World.tapOn("image bPyramid2en");
		Assert.Equal("GamePyramid", Engine.LoadedScene);
		Assert.Equal(0, World.work.iGameMode);

		World.load("GameMode");
		World.tapOn("button \"ACHIEVEMENTS\"");
		Assert.Equal("Achievement", Engine.LoadedScene);
		World.tapOn("button \"Results\"");
		Assert.Contains("Played:", World.screen());
		World.tapOn("button \"Achievements\"");
		Assert.Contains("button \"Results\"", World.screen());
		World.tapOn("button \"Back to games\"");
		Assert.Equal("GameMode", Engine.LoadedScene);
		Engine.Back();
		World.wait(1);
		Assert.Equal("Title", Engine.LoadedScene);
	}

	[Theory]
	[InlineData(0, 0, "bKlondike2en", null, 1)]
	[InlineData(0, 1, "bKlondike2en", "1 deck", 1)]
	[InlineData(0, 1, "bKlondike2en", "2 decks", 2)]
	[InlineData(0, 1, "bSpider2en", "2 suits", 4)]
	[InlineData(0, 2, "bSpider2en", "4 suits", 5)]
	[InlineData(3, 0, "bPoker2en", null, 6)]
	[InlineData(0, 3, "bPoker2en", null, 6)]
	public void aButtonStartsItsGameOrOffersItsUnlockedVariants(int area, int unlocked, string image, string variant, int mode) {
		setUp(area, 0, 300, 0, unlocked);
		World.load("GameMode");
		World.tapOn("image " + image);
		if(variant != null) {
			string s = World.screen();
			Assert.Equal("GameMode", Engine.LoadedScene);
			// The chooser lists four-suit Spider only from unlock level 2 on.
			Assert.Equal(unlocked >= 2, s.Contains("\"4 suits\""));
			World.tapOn("button \"" + variant + "\"");
		}
		Assert.Equal(scenes[mode], Engine.LoadedScene);
		Assert.Equal(mode, World.work.iGameMode);
	}

	[Fact]
	public void pointsFillTheGaugeAndAFullGaugeClearsTheArea() {
		setUp(0, 150, 300, 0);
		World.load("GameMode");
		Assert.Contains("sprite soldier (0,550)", World.screen());	// at the end of the gauge's road from the first look

		setUp(0, 100, 300, 100);
		World.load("GameMode");
		World.wait(30);
		Assert.Matches("\"1[1-9][0-9]/300\"", World.screen());
		skip();
		// With 100 pending on 100 of 300, the gauge reads between 110 and 199 midway, and a skip
		// ends it at 200 with nothing left pending.
		Assert.Contains("\"200/300\"", World.screen());
		Assert.Equal(200, World.work.progress["nowExp"]);
		Assert.Equal(0, World.work.progress["restPts"]);

		setUp(0, 250, 300, 130);
		World.load("GameMode");
		skip();
		// 250 + 130 = 380 overfills 300, so the area clears and the 80 left over start area 1's
		// gauge of 400.
		Assert.Contains("\"AREA CLEAR!\"", World.screen());
		skip();
		World.wait(3);
		Assert.Equal(1, World.work.progress["area"]);
		skip();
		string s = World.screen();
		Assert.Contains("\"Level:1-2\"", s);
		Assert.Contains("\"80/400\"", s);
	}

	[Theory]
	[InlineData(1, "undo", "Undo")]
	[InlineData(2, "skeleton", "Skeleton")]
	public void theFourthAreaIsTheBossAndBeatingItGivesAnItem(int seed, string item, string name) {
		// The points are written as three parts: 100 fills area 2's gauge of 500, and the last 20
		// remain in the new level's gauge once the boss is beaten.
		setUp(2, 400, 500, 100 + 800 + 20);
		int items = World.work.item[item];
		World.load("GameMode");
		skip();
		skip();
		World.wait(60);
		string s = World.screen();
		Assert.Contains("sprite pngBossA1", s);
		Assert.Contains("\"BOSS APPEARS!\"", s);
		// The unlabelled button at (-7,440) is where Battle.start taps to open the boss battle.
		Assert.Contains("button \"\" (-7,440)", s);
		skip();
		skip();
		Assert.Contains("\"BOSS DEFEATED!\"", World.screen());
		// Seeded just before the tap that picks the reward, so seed 1 gives Undo and seed 2 gives
		// Skeleton.
		Random.InitState(seed);
		skip();
		Assert.Equal(items + 1, World.work.item[item]);
		Assert.Contains("\"You got " + name + "!", World.screen());
		World.wait(210);
		skip();
		s = World.screen();
		Assert.Contains("\"Level:2-1\"", s);
		Assert.Contains("\"20/500\"", s);
		Assert.DoesNotContain("bPoker2en", s);
	}
}
