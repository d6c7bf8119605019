using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class SpiderTests {
	static GameFieldMB gf { get { return World.field; } }

	// Starts Spider in the given mode (3, 4, 5) with a seeded deal and lets the deal finish.
	static void start(int mode) {
		World.work.iGameMode = mode;
		// Seeded before the scene loads, so every run deals the same cards.
		Random.InitState(7);
		World.load("GameSpider");
		World.wait(170);
	}

	// The card indexes of a column, top to bottom.
	static List<int> col(int x) {
		List<int> l = new List<int>();
		for(int y = 0; y < gf.playField_h && gf.playField[x, y].index >= 0; y++) l.Add(gf.playField[x, y].index);
		return l;
	}

	static Vector3 pos(int index) { return gf.cards[index].transform.position; }

	// Drags the card (and what lies on it) from its visible strip onto the last card of column x.
	static void move(int index, int x) {
		// An empty column is targeted at its top spot: columns 63 apart from -284.5, top at 847.5.
		Vector3 to = col(x).Count > 0 ? pos(col(x).Last()) : new Vector3(-284.5f + 63 * x, 847.5f, 1);
		World.drag(pos(index).x, pos(index).y + 10, to.x, to.y);
		World.wait(20);
	}

	// A table of face-up columns (card indexes) and an empty stock, as a game would reach it.
	static void table(params int[][] cols) {
		for(int x = 0; x < gf.playField_w; x++)
			for(int y = 0; y < gf.playField_h; y++) gf.playField[x, y].index = -1;
		for(int x = 0; x < cols.Length; x++)
			for(int y = 0; y < cols[x].Length; y++) {
				CardMB c = gf.cards[cols[x][y]];
				gf.playField[x, y].index = c.index;
				gf.playField[x, y].side = false;
				c.fieldX = x; c.fieldY = y; c.fieldKind = 0;
				c.setSide(false);
				// Rows 35 apart, so a drag 10 above a card's centre grabs that card.
				c.transform.position = new Vector3(-284.5f + 63 * x, 847.5f - 35 * y, 1);
			}
		// Draws until the stock reports empty (negative), leaving the stock empty.
		while(gf.drawNextCard() >= 0) {}
	}

	/// <summary>
	/// run(25, 14) gives 25, 24, ..., 14: top card first, one lower each step.
	/// </summary>
	static int[] run(int from, int to) { return Enumerable.Range(to, from - to + 1).Reverse().ToArray(); }

	[Theory]
	[InlineData(3, 1)]
	[InlineData(4, 2)]
	[InlineData(5, 4)]
	public void dealsTenColumnsMovesACardAndDealsARowFromTheStock(int mode, int suits) {
		start(mode);
		Assert.Contains("Deals left: 6", World.screen());
		Assert.Equal(suits, gf.cards.Select(c => c.kind).Distinct().Count());
		// 104 cards, 4 columns of 5 + 6 of 4 = 44 dealt, 60 left in the stock: six rows of 10.
		Assert.Equal(60, gf.suuCardsDeck);
		for(int x = 0; x < 10; x++) {
			List<int> c = col(x);
			Assert.Equal(x < 4 ? 5 : 4, c.Count);
			Assert.All(c, i => Assert.Equal(i != c.Last(), gf.cards[i].side));
		}
		// a bottom card onto a bottom card one higher, by touch
		int from = -1, to = -1;
		// Takes the first column whose bottom card is one lower than another column's bottom card.
		for(int a = 0; a < 10 && from < 0; a++)
			for(int b = 0; b < 10; b++)
				if(gf.cards[col(b).Last()].number == gf.cards[col(a).Last()].number + 1) { from = a; to = b; break; }
		int card = col(from).Last(), n = col(to).Count;
		move(card, to);
		Assert.Equal(new[] { n, n + 1 }, new[] { col(to).IndexOf(card), col(to).Count });
		Assert.False(gf.cards[col(from).Last()].side);
		// the stock: one card face up on each column
		int[] counts = Enumerable.Range(0, 10).Select(x => col(x).Count).ToArray();
		World.tap(221, 143);
		World.wait(12);
		Assert.Equal(counts.Select(k => k + 1), Enumerable.Range(0, 10).Select(x => col(x).Count));
		Assert.All(Enumerable.Range(0, 10), x => Assert.False(gf.cards[col(x).Last()].side));
		Assert.Equal(50, gf.suuCardsDeck);
		Assert.Contains("Deals left: 5", World.screen());
	}

	// Mode 5: cards 0-12, 13-25, 26-38 are three suits A, B, C (number = index % 13).
	[Fact]
	public void onlySameSuitRunsMoveAndGoOneLowerOnAnySuit() {
		start(5);
		table(new[] { 8, 7, 19 }, new[] { 21 }, new[] { 33 }, new[] { 31, 30 }, new[] { 0 }, new[] { 13 }, new[] { 26 }, new[] { 39 }, new[] { 52 }, new[] { 65 });
		move(7, 1);		// 9A 8A 7B: the mixed run 8A 7B stays
		Assert.Equal(new[] { 8, 7, 19 }, col(0));
		Assert.Equal(new[] { 21 }, col(1));
		move(19, 2);	// 7B onto 8C
		Assert.Equal(new[] { 33, 19 }, col(2));
		move(7, 1);		// 8A onto 9B
		Assert.Equal(new[] { 21, 7 }, col(1));
		move(8, 3);		// 9A onto 5C: not one lower
		Assert.Equal(new[] { 8 }, col(0));
		Assert.Equal(new[] { 31, 30 }, col(3));
		move(31, 2);	// the run 6C 5C onto 7B, as one
		Assert.Equal(new[] { 33, 19, 31, 30 }, col(2));
		move(8, 3);		// any card into an empty column
		Assert.Equal(new[] { 8 }, col(3));
		Assert.Empty(col(0));
		World.screen();
	}

	[Fact]
	public void stockDealsSixRowsThenSaysItIsEmpty() {
		start(3);
		int[] counts = Enumerable.Range(0, 10).Select(x => col(x).Count).ToArray();
		for(int i = 0; i < 6; i++) {
			World.tap(221, 143);
			World.wait(12);
		}
		Assert.Equal(counts.Select(k => k + 6), Enumerable.Range(0, 10).Select(x => col(x).Count));
		Assert.Contains("Deals left: 0", World.screen());
		World.tap(221, 143);
		Assert.Contains("No cards left to deal", World.screen());
	}

	// Mode 4: cards 0-12 and 26-38 are suit A, 13-25 suit B.
	[Fact]
	public void aKingToAceRunOfOneSuitLeavesAndAnEmptyTableWins() {
		start(4);
		// Thirteen cards K to A, but of two suits, so they must stay.
		table(run(25, 14), new[] { 0 });	// K-2 of B, A of A
		move(0, 0);
		Assert.Equal(13, col(0).Count);
		Assert.Equal(0, gf.suuCardsFinish.Sum());
		int wins = gf.info["cntWin"], plays = gf.info["cntPlay"];
		// K of B keeps a card on the table after the run of A leaves.
		table(run(12, 1), new[] { 0 }, new[] { 25 });	// K-2 of A, A of A, K of B
		move(0, 0);
		Assert.Empty(col(0));
		// One full run of 13 cards has left.
		Assert.Equal(13, gf.suuCardsFinish.Sum());
		Assert.DoesNotContain("GAME CLEAR!", World.screen());
		table(run(12, 1), new[] { 0 });
		move(0, 0);
		Assert.Empty(col(0));
		Assert.Contains("GAME CLEAR!", World.screen());
		Assert.Equal(wins + 1, gf.info["cntWin"]);
		World.wait(300);
		Assert.Contains("button \"New game\"", World.screen());
		Assert.Equal((wins + 1).ToString(), World.work.recordsGame[4]["cntWin"]);
		Assert.Equal((plays + 1).ToString(), World.work.recordsGame[4]["cntPlay"]);
	}
}
