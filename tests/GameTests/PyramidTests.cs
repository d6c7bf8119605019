// Pyramid (job 4) and the clear panel (job 10): the deal, Kings and open pairs of 13, the deck's
// two turn-overs, the win. Card i of the field is number i % 13 (0 = A ... 12 = K).
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PyramidTests {
	static GameFieldMB gf { get { return World.field; } }
	public static readonly Vector2 open = new Vector2(12, 244), deck = new Vector2(164, 154);
	/// <summary>
	/// Cells 82 apart, rows 52 lower and each row 41 further left; cell(0, 6) = (-246, 414).
	/// </summary>
	public static Vector2 cell(int x, int y) { return new Vector2(x * 82 - y * 41, 726 - 52 * y); }

	// A Pyramid deal as the game-mode screen starts it, seeded once the scene is built; waits for the deal.
	internal static void deal(int seed) {
		World.work.iGameMode = 0;
		World.load("GamePyramid", 1);
		Random.InitState(seed);
		World.wait(210);
	}

	public static int left() {
		int n = 0;
		foreach(GameFieldMB.PlayCard p in gf.playField) if(p.index >= 0) n++;
		return n;
	}

	// The pyramid's cards row by row, then the deck's and the open one.
	public static string table() {
		string s = "";
		for(int y = 0; y < 7; y++) for(int x = 0; x <= y; x++) s += gf.playField[x, y].index + " ";
		for(int i = 0; i < gf.suuCardsDeck; i++) s += gf.cardsDeck[i].index + " ";
		return s + "| " + gf.cardsAppear[0].index;
	}

	// A nearly finished table: pyramid cells {x, y, card, ...} (covered ones face down), the deck
	// (bottom first) and the open card; the other cards are out.
	internal static void lay(int[] cells, int[] stock, int top) {
		var used = new List<int>(stock) { top };
		foreach(GameFieldMB.PlayCard p in gf.playField) p.index = -1;
		// All three piles are cleared over their full 52 slots, so no card of the deal stays
		// listed.
		for(int i = 0; i < 52; i++) gf.cardsDeck[i].index = gf.cardsAppear[i].index = gf.cardsFinish[0, i].index = -1;
		for(int i = 0; i < cells.Length; i += 3) { gf.playField[cells[i], cells[i + 1]].index = cells[i + 2]; used.Add(cells[i + 2]); }
		gf.suuCardsDeck = stock.Length; gf.suuCardsAppear = 1; gf.suuCardsFinish[0] = 0;
		// Every card not named is stacked out on foundation 0, counting suuCardsFinish[0] up.
		for(int c = 0; c < 52; c++) if(!used.Contains(c)) put(gf.cardsFinish[0, gf.suuCardsFinish[0]++], c, 2, false, new Vector2(-164, 834));
		for(int i = 0; i < cells.Length; i += 3) {
			int x = cells[i], y = cells[i + 1], c = cells[i + 2];
			// A cell is face down while either cell below it (x or x + 1 in the next row) holds a
			// card. Row 6 is never covered, and y < 6 keeps row 7 from being read.
			put(gf.playField[x, y], c, 0, y < 6 && (gf.playField[x, y + 1].index >= 0 || gf.playField[x + 1, y + 1].index >= 0), cell(x, y));
			gf.cards[c].fieldX = x; gf.cards[c].fieldY = y;
		}
		for(int i = 0; i < stock.Length; i++) put(gf.cardsDeck[i], stock[i], 3, true, deck);
		put(gf.cardsAppear[0], top, 1, false, open);
		gf.cards[top].fieldY = 0;
	}

	static void put(GameFieldMB.PlayCard p, int c, int kind, bool down, Vector2 pos) {
		p.index = c; p.side = down;
		gf.cards[c].setSide(down); gf.cards[c].fieldKind = kind;
		gf.cards[c].transform.position = gf.cards[c].posTarget = new Vector3(pos.x, pos.y, 1);
	}

	// Plays on as a player would: a King or a pair of 13 among the open cards, else the deck.
	public static bool playOut() {
		// Capped at 200 steps, so a table that can never clear still ends.
		for(int n = 0; n < 200 && left() > 0; n++) {
			var cards = new List<KeyValuePair<int, Vector2>>();
			for(int y = 0; y < 7; y++) for(int x = 0; x <= y; x++) {
				int c = gf.playField[x, y].index;
				if(c >= 0 && !gf.cards[c].side) cards.Add(new KeyValuePair<int, Vector2>(c, cell(x, y)));
			}
			if(gf.suuCardsAppear > 0) cards.Add(new KeyValuePair<int, Vector2>(gf.cardsAppear[gf.suuCardsAppear - 1].index, open));
			Vector2 from = deck, to = deck;
			foreach(var a in cards) foreach(var b in cards)
				if(gf.cards[a.Key].number + gf.cards[b.Key].number == 11 || gf.cards[a.Key].number == 12) { from = a.Value; to = b.Value; }
			// No pair, no deck left and no turn-over left: the game can't go on.
			if(from.Equals(deck) && gf.suuCardsDeck == 0 && gf.cntRetryDeck == 0) return false;
			World.drag(from.x, from.y, to.x, to.y);
			World.wait(12);
		}
		return left() == 0;
	}

	[Fact]
	public void dealPlaysOutToAWin() {
		deal(2);
		Assert.Equal(28, left());
		for(int x = 0; x < 7; x++) {
			Assert.False(gf.cards[gf.playField[x, 6].index].side);
			// Row 5 has only x 0 to 5.
			Assert.True(x == 6 || gf.cards[gf.playField[x, 5].index].side);
		}
		// 52 - 28 in the pyramid - 1 open card = 23.
		Assert.Equal(23, gf.suuCardsDeck);
		Assert.Contains("text \"x23\"", World.screen());
		Assert.True(playOut());
		Assert.Contains("GAME CLEAR!", World.screen());
	}

	// Every game deals through this shuffle: any card may stay in its own slot.
	[Fact]
	public void theShuffleSometimesLeavesACardInItsOwnSlot() {
		deal(1);
		int stayed = 0;
		for(int d = 0; d < 100; d++) {
			gf.initPlayDeck_Common();
			for(int p = 0; p < 52; p++) if(gf.cardsDeck[p].index == p) stayed++;
		}
		Assert.True(stayed > 0);
	}

	[Fact]
	public void onlyAKingOrTwoOpenCardsMaking13GoOut() {
		deal(2);
		// K covered by J and Q; the deck holds a 2 under the open A
		lay(new[] { 0, 5, 12, 0, 6, 10, 1, 6, 11 }, new[] { 1 }, 0);
		// The King is covered by J and Q, so a tap must leave it.
		World.tap(cell(0, 5).x, cell(0, 5).y);
		World.wait(12);
		Assert.Equal(12, gf.playField[0, 5].index);
		// J + Q is 10 + 11 = 21, not a pair of 13, so the J must come back to its cell.
		World.drag(cell(0, 6).x, cell(0, 6).y, cell(1, 6).x, cell(1, 6).y);
		World.wait(12);
		Assert.Equal("10 11", gf.playField[0, 6].index + " " + gf.playField[1, 6].index);
		Assert.Equal(cell(0, 6), (Vector2)gf.cards[10].transform.position);
		World.drag(cell(1, 6).x, cell(1, 6).y, open.x, open.y);	// Q + open A
		World.wait(12);
		Assert.Equal("-1 2 2", gf.playField[1, 6].index + " " + gf.cards[11].fieldKind + " " + gf.cards[0].fieldKind);
		Assert.Equal(1, gf.cardsAppear[0].index);	// the deck turns the next card
		Assert.True(gf.cards[12].side);
		World.drag(open.x, open.y, cell(0, 6).x, cell(0, 6).y);	// open 2 + J: the K opens
		World.wait(12);
		Assert.Equal(-1, gf.playField[0, 6].index);
		Assert.False(gf.cards[12].side);
		World.tap(cell(0, 5).x, cell(0, 5).y);
		World.wait(12);
		Assert.Equal(0, left());
		Assert.Contains("GAME CLEAR!", World.screen());
	}

	[Fact]
	public void deckTurnsOverTwiceThenNoMore() {
		deal(3);
		gf.suuCardsDeck = 2;
		int first = gf.cardsAppear[0].index;
		string seen = "";
		for(int i = 0; i < 9; i++) {
			World.tap(deck.x, deck.y);
			World.wait(8);
			seen += gf.suuCardsDeck + "" + gf.suuCardsAppear + gf.cntRetryDeck + " ";
		}
		// Each entry reads deck, open, turn-overs left. Two taps empty the deck, the third turns
		// it over with one card open ("211"), and after the second turn-over every tap stays at
		// "030".
		Assert.Equal("122 032 211 121 031 210 120 030 030 ", seen);
		Assert.Equal(first, gf.cardsAppear[0].index);
		Assert.Contains("No cards left to deal", World.screen());
	}

	[Fact]
	public void clearPanelCountsTheWinAndGoesBackOrRestarts() {
		deal(4);
		// Preset so that one more win shows played 5, wins 3, streak 1.
		gf.info["cntPlay"] = 4; gf.info["cntWin"] = 2; gf.info["winStreak"] = 0;
		lay(new[] { 0, 6, 12 }, new int[0], 25);
		World.tap(cell(0, 6).x, cell(0, 6).y);
		World.wait(60);
		string s = World.screen();
		foreach(string t in new[] { "GAME CLEAR!", "Games played", "\"5\"", "Wins", "\"3\"", "Win streak", "\"1\"" }) Assert.Contains(t, s);
		// The New game button appears only later, so the first 60 frames show the counts alone.
		Assert.DoesNotContain("New game", s);
		World.wait(60);
		World.tapOn("button \"New game\"");
		World.wait(210);
		Assert.Equal(28, left());
		Assert.DoesNotContain("GAME CLEAR!", World.screen());
		lay(new[] { 0, 6, 12 }, new int[0], 25);
		World.tap(cell(0, 6).x, cell(0, 6).y);
		World.wait(120 + 180);	// the two-in-a-row achievement may show first
		// The second win in a row: 6 played, 4 won, streak 2.
		Assert.Equal("6 4 2", gf.info["cntPlay"] + " " + gf.info["cntWin"] + " " + gf.info["winStreak"]);
		World.tapOn("button \"Back to games\"");
		World.wait(2);
		Assert.Equal("GameMode", Engine.LoadedScene);
	}
}
