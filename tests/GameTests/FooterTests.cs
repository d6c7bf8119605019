// The footer (job 8) and the pause dialog (job 9), played through Pyramid (and Poker's menu, and the other games' give-up).
using UnityEngine;
using Xunit;

public class FooterTests {
	/// <summary>
	/// Read through World on each use, so they follow whichever scene is loaded at the time.
	/// </summary>
	static GameFieldMB gf { get { return World.field; } }
	static Vector2 deck { get { return PyramidTests.deck; } }

	static void menu(string item) {
		World.tapOn("button \"Menu\"");
		World.tapOn("button \"" + item);
	}

	/// <summary>
	/// Sets the player's stock of the three items before a deal; the Items dialog shows these
	/// counts, as in "Undo x1".
	/// </summary>
	static void items(int undo, int skeleton, int windeal) {
		World.work.item["undo"] = undo; World.work.item["skeleton"] = skeleton; World.work.item["windeal"] = windeal;
	}

	[Fact]
	public void footerUndoesAndItsMenuLeavesTheGame() {
		PyramidTests.deal(5);
		World.tap(deck.x, deck.y);
		World.wait(8);
		// One deck tap turns a card up, so the counter drops from x23 to x22, and Undo brings it
		// back.
		Assert.Contains("text \"x22\"", World.screen());
		World.tapOn("button \"Undo\"");
		World.wait(2);
		Assert.Contains("text \"x23\"", World.screen());
		World.tapOn("button \"Menu\"");
		Assert.Contains("button \"Same deal again\"", World.screen());
		World.tapOn("button \"Back to games\"");
		World.wait(2);
		Assert.Equal("GameMode", Engine.LoadedScene);
		Battle.start(5000);		// Poker deals anew every battle: no same deal
		World.tapOn("button \"Menu\"");
		string s = World.screen();
		Assert.Contains("button \"New game\"", s);
		Assert.Contains("button \"Back to games\"", s);
		Assert.DoesNotContain("Same deal again", s);
	}

	[Fact]
	public void undoRestoresTheTableFiveTimesAtMostOrAlwaysWithTheItem() {
		// One Undo item in stock, spent further on to lift the five-step limit.
		items(1, 0, 0);
		PyramidTests.deal(6);
		// Q and K open, eight cards in the deck, an A turned up
		PyramidTests.lay(new[] { 0, 6, 11, 1, 6, 12 }, new[] { 1, 2, 3, 4, 5, 6, 7, 8 }, 0);
		Vector2 q = PyramidTests.cell(0, 6), k = PyramidTests.cell(1, 6);
		World.drag(q.x, q.y, PyramidTests.open.x, PyramidTests.open.y);
		World.wait(12);
		// Q (12) and the open A (1) make 13 and go out: the cell empties, the deck's top card 8
		// turns up, 7 cards remain and the score is 3; Undo restores all of it.
		Assert.Equal("-1 8 7 3", gf.playField[0, 6].index + " " + gf.cardsAppear[0].index + " " + gf.suuCardsDeck + " " + gf.score);
		World.tapOn("button \"Undo\"");
		World.wait(2);
		Assert.Equal("11 0 8 0", gf.playField[0, 6].index + " " + gf.cardsAppear[0].index + " " + gf.suuCardsDeck + " " + gf.score);
		Assert.Equal(q, (Vector2)gf.cards[11].transform.position);
		Assert.False(gf.cards[11].side);
		Assert.Equal(1, gf.cards[0].fieldKind);
		World.tap(k.x, k.y);
		World.wait(12);
		// The K goes out alone, then six deck taps leave 2 in the deck; the history holds five
		// steps, so six undos bring it back only to 7, with the K still out.
		for(int i = 0; i < 6; i++) { World.tap(deck.x, deck.y); World.wait(8); }
		Assert.Contains("Undo: 5(MAX)", World.screen());
		for(int i = 0; i < 6; i++) World.tapOn("button \"Undo\"");
		Assert.Equal("-1 7", gf.playField[1, 6].index + " " + gf.suuCardsDeck);
		Assert.Contains("Undo: 0", World.screen());
		// Using the item makes Undo unlimited and spends it; two more undos then restore the last
		// deck card (7 to 8) and the K.
		World.tapOn("button \"Items\"");
		World.tapOn("button \"Undo x1\"");
		World.wait(2);
		Assert.Contains("Undo: unlimited", World.screen());
		Assert.Equal(0, World.work.item["undo"]);
		for(int i = 0; i < 2; i++) World.tapOn("button \"Undo\"");
		Assert.Equal("12 8", gf.playField[1, 6].index + " " + gf.suuCardsDeck);
	}

	[Fact]
	public void retryDealsTheSameCardsAndRestartANewDeal() {
		PyramidTests.deal(7);
		string dealt = PyramidTests.table();
		// cntPlay is read before both restarts; each restart counts one play, so it rises by 2,
		// and winStreak is 0 after.
		int plays = gf.info["cntPlay"];
		World.tap(deck.x, deck.y);
		menu("Same deal again");
		World.wait(210);
		Assert.Equal(dealt, PyramidTests.table());
		Assert.Equal(23, gf.suuCardsDeck);
		menu("New game");
		World.wait(210);
		Assert.NotEqual(dealt, PyramidTests.table());
		Assert.Equal(plays + 2, gf.info["cntPlay"]);
		Assert.Equal(0, gf.info["winStreak"]);
	}

	[Fact]
	public void skeletonShowsTheFaceDownCardsAndWinDealDealsAWinnableGame() {
		items(0, 1, 1);
		PyramidTests.deal(10);
		World.tapOn("button \"Items\"");
		// With no Undo items in stock, the button does not switch undo on, and flagUndo stays 0.
		World.tapOn("button \"Undo x0\"");
		World.wait(2);
		Assert.Equal(0, gf.flagUndo);
		Assert.Contains("card_side_0", World.screen());
		World.tapOn("button \"Items\"");
		World.tapOn("button \"Skeleton x1\"");
		World.wait(2);
		Assert.DoesNotContain("card_side_0", World.screen());
		World.tapOn("button \"Items\"");
		Assert.Contains("Skeleton x0", World.screen());
		World.tapOn("button \"Winning deal x1\"");
		World.wait(210);
		Assert.Equal(0, World.work.item["windeal"]);
		Assert.True(PyramidTests.playOut());
	}

	[Fact]
	public void backKeyAsksToGiveUpAndYesCountsALoss() {
		PyramidTests.deal(9);
		// A streak of 3 is set so that giving up visibly resets it to 0.
		gf.info["winStreak"] = 3;
		int plays = gf.info["cntPlay"];
		Engine.Back();
		World.wait(2);
		Assert.Contains("Give up this game?", World.screen());
		World.tapOn("button \"No\"");
		// No closes the dialog and play goes on: the deck tap below still takes a card, 23 to 22.
		Assert.DoesNotContain("window", World.screen());
		World.tap(deck.x, deck.y);
		World.wait(8);
		Assert.Equal(22, gf.suuCardsDeck);
		Engine.Back();
		World.wait(2);
		World.tapOn("button \"Yes\"");
		Assert.Equal("GameMode", Engine.LoadedScene);
		// Records are kept per mode, mode 0 being Pyramid, and stored as strings, hence the joined
		// comparison.
		Assert.Equal((plays + 1) + " 0", World.work.recordsGame[0]["cntPlay"] + " " + World.work.recordsGame[0]["winStreak"]);
	}

	[Theory]
	[InlineData("GameKlondike", 1)]
	[InlineData("GameSpider", 3)]
	[InlineData("GamePoker", 6)]
	public void yesInTheOtherGamesCountsOneLoss(string scene, int mode) {
		World.work.iGameMode = mode;
		World.load(scene, 60);
		int plays = gf.info["cntPlay"];
		Engine.Back();
		World.wait(2);
		World.tapOn("button \"Yes\"");
		Assert.Equal("GameMode", Engine.LoadedScene);
		Assert.Equal((plays + 1).ToString(), World.work.recordsGame[mode]["cntPlay"]);
	}
}
