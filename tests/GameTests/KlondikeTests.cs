using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class KlondikeTests {
	static GameFieldMB gf { get { return World.field; } }
	static bool[] used;

	// Starts Klondike (1: one deck, 2: two decks) with a seeded deal and lets the deal finish.
	static void start(int mode) {
		World.work.iGameMode = mode;
		// Seeded before the scene loads, so every run deals the same cards.
		UnityEngine.Random.InitState(5);
		World.load("GameKlondike");
		// The two-deck deal lays more cards, so it needs 165 frames instead of 110.
		World.wait(mode == 1 ? 110 : 165);
	}

	static float colX(int x) { return gf.dispTopX + gf.dispCard_w / 2 + x * (gf.dispCard_w + gf.dispCardGapX); }
	/// <summary>
	/// Foundations go four to a row at height 154, each further row one card height plus 4 lower;
	/// two decks have 8, so f 4 to 7 lie in the second row.
	/// </summary>
	static Vector3 finPos(int f) { return new Vector3(colX(f % 4), 154 + f / 4 * (gf.dispCard_h + 4), 1); }
	static Vector3 pos(int i) { return gf.cards[i].transform.position; }

	// The card of a code: rank "A23456789TJQK" and kind 0..3 (kinds 0,1 and 2,3 are the two colours).
	static int card(string c, bool take = false) {
		int n = "A23456789TJQK".IndexOf(c[0]), k = c[1] - '0';
		for(int i = 0; i < gf.suuCards; i++) {
			// With take, cards already laid are skipped, so the two copies of a code in two decks
			// become different cards. Without take, the first match comes back, which is the card
			// table gave that code's first use.
			if(take && used[i] || gf.cards[i].number != n || gf.cards[i].kind != k) continue;
			used[i] = true;
			return i;
		}
		throw new ArgumentException(c);
	}

	static void put(int i, Vector3 p, bool down, int kind, int x, int y) {
		CardMB c = gf.cards[i];
		c.setSide(down); c.fieldKind = kind; c.fieldX = x; c.fieldY = y; c.countMove = 0;
		c.transform.position = c.posTarget = p;
	}

	// Lays a table: columns "K0 Q2|..." ("-" = face down), foundations "Q0|..." (A up to that card),
	// the other cards face down in the deck; nothing turned up.
	static void table(string cols, string finish) {
		used = new bool[gf.suuCards];
		// Every slot is emptied first, so no card from the seeded deal stays listed next to the
		// laid ones.
		foreach(var p in gf.playField) { p.index = -1; p.side = false; }
		foreach(var p in gf.cardsFinish) { p.index = -1; p.side = false; }
		foreach(var p in gf.cardsAppear.Concat(gf.cardsDeck)) { p.index = -1; p.side = false; }
		gf.suuCardsAppear = gf.suuCardsDeck = 0;
		string[] c = cols.Split('|'), f = finish.Split('|');
		for(int x = 0; x < c.Length; x++) {
			string[] codes = c[x].Split(' ', StringSplitOptions.RemoveEmptyEntries);
			for(int y = 0; y < codes.Length; y++) {
				bool down = codes[y][0] == '-';
				int i = card(codes[y].TrimStart('-'), true);
				gf.playField[x, y].index = i; gf.playField[x, y].side = down;
				// Column rows step down 43 from 836; move() and colX() count on this layout.
				put(i, new Vector3(colX(x), 836 - 43 * y, 1), down, 0, x, y);
			}
		}
		for(int x = 0; x < gf.cardsFinish_w; x++) {
			// "Q0" lays A to Q of kind 0: n = index of Q + 1 = 12. A missing or empty entry leaves
			// the foundation empty.
			int n = x < f.Length && f[x] != "" ? "A23456789TJQK".IndexOf(f[x][0]) + 1 : 0;
			for(int y = 0; y < n; y++) {
				int i = card("A23456789TJQK"[y] + f[x].Substring(1), true);
				gf.cardsFinish[x, y].index = i;
				put(i, finPos(x), false, 2, x, y);
			}
			gf.suuCardsFinish[x] = n;
		}
		for(int i = 0; i < gf.suuCards; i++) {
			if(used[i]) continue;
			gf.cardsDeck[gf.suuCardsDeck].index = i; gf.cardsDeck[gf.suuCardsDeck].side = true;
			gf.suuCardsDeck++;
			// Every card not laid goes face down onto the deck pile, the point tapDeck() touches.
			put(i, new Vector3(colX(gf.playField_w - 1), 154, 1), true, 3, 0, 0);
		}
	}

	// Where a card lies: c (column), a (turned up from the deck), f (foundation), d (deck), and its x.
	static string at(int i) { return "cafd"[gf.cards[i].fieldKind] + (gf.cards[i].fieldKind == 0 || gf.cards[i].fieldKind == 2 ? gf.cards[i].fieldX.ToString() : ""); }

	// Drags a card (and what lies on it) onto column "c1" (its last card) or foundation "f0".
	static void move(int i, string to) {
		int x = to[1] - '0', y = 0;
		while(to[0] == 'c' && gf.playField[x, y].index >= 0) y++;
		Vector3 p = to[0] == 'f' ? finPos(x) : y > 0 ? pos(gf.playField[x, y - 1].index) : new Vector3(colX(x), 836, 1);
		// The grab is 20 above the card's centre, so it lands on this card's uncovered part and
		// not on the card laid 43 lower on it.
		World.drag(pos(i).x, pos(i).y + 20, p.x, p.y);
		World.wait(12);
	}

	/// <summary>
	/// Six frames let the turned card settle before the next check.
	/// </summary>
	static void tapDeck() { World.tap(colX(gf.playField_w - 1), 154); World.wait(6); }

	[Theory]
	[InlineData(1, 7, 24)]
	[InlineData(2, 9, 59)]
	public void dealsColumnsWithTheLastCardOpenAndTurnsTheDeck(int mode, int w, int deck) {
		start(mode);
		Assert.Contains("Redeals left: 2", World.screen());
		Assert.Equal(w, gf.playField_w);
		for(int x = 0; x < w; x++)
			for(int y = 0; y <= x; y++) {
				Assert.True(gf.playField[x, y].index >= 0);
				Assert.Equal(y < x, gf.cards[gf.playField[x, y].index].side);
			}
		Assert.Equal(deck, gf.suuCardsDeck);
		tapDeck();
		Assert.Equal(deck - 1, gf.suuCardsDeck);
		Assert.Equal(1, gf.suuCardsAppear);
		Assert.False(gf.cards[gf.cardsAppear[0].index].side);
	}

	// Lays a table, drags a card onto a column or foundation: where it lies after.
	[Theory]
	[InlineData("K0|Q2", "", "Q2", "c0", "c0")]			// one lower, other colour
	[InlineData("K0|Q1", "", "Q1", "c0", "c1")]			// same colour
	[InlineData("K0|J2", "", "J2", "c0", "c1")]			// two lower
	[InlineData("|Q2", "", "Q2", "c0", "c1")]			// only a King to an empty column
	[InlineData("|-50 K2", "", "K2", "c0", "c0")]
	[InlineData("A0", "", "A0", "f0", "f0")]			// Ace to an empty foundation
	[InlineData("20", "", "20", "f0", "c0")]
	[InlineData("20", "A0", "20", "f0", "f0")]			// same suit one higher
	[InlineData("21", "A0", "21", "f0", "c0")]
	[InlineData("30", "A0", "30", "f0", "c0")]
	[InlineData("||||-50 30 22", "20", "30", "f0", "c4")]	// a card with cards on it
	public void placesOnlyByTheRules(string cols, string finish, string code, string to, string expect) {
		start(1);
		table(cols, finish);
		int i = card(code);
		move(i, to);
		Assert.Equal(expect, at(i));
		World.screen();
	}

	[Fact]
	public void movesAlternatingRunsOnlyAndOpensTheCardLeftBehind() {
		start(1);
		table("-70 Q2 J0|K1|K2 Q0 J1|K3", "");
		move(card("Q2"), "c1");
		Assert.Equal(new[] { "c1", "c1", "c0" }, new[] { at(card("Q2")), at(card("J0")), at(card("70")) });
		Assert.Equal(2, gf.cards[card("J0")].fieldY);
		Assert.False(gf.cards[card("70")].side);
		move(card("Q0"), "c3");
		Assert.Equal("c2", at(card("Q0")));
		World.screen();
	}

	[Fact]
	public void recyclesTheDeckTwiceThenNoMore() {
		start(1);
		// With K0, K1, K2 and A to J of kind 3 on the foundations, only Q3 and K3 are left, both
		// in the deck.
		table("", "K0|K1|K2|J3");
		int q = card("Q3"), k = card("K3");
		tapDeck();
		// Each round turns both cards up and then taps the empty deck to redeal. After the second
		// redeal, the last tap has nothing left to turn.
		for(int recycle = 2; recycle >= 0; recycle--) {
			tapDeck();
			Assert.Equal(new[] { "a", "a" }, new[] { at(q), at(k) });
			Assert.Contains("Redeals left: " + recycle, World.screen());
			tapDeck();
		}
		Assert.Equal(0, gf.suuCardsDeck);
		Assert.Equal(2, gf.suuCardsAppear);
		Assert.Contains("No cards left to deal", World.screen());
	}

	[Fact]
	public void theLastCardFromTheDeckOnTheFoundationsWinsAndTheRestGoesUpByItself() {
		World.work.recordsGame[1]["winStreak"] = "0";		// no achievement panel on the way
		start(1);
		// Only K3 is left in the deck. Once it is on its foundation, the kings left on the columns
		// must go up without being dragged.
		table("K0|K1|K2", "Q0|Q1|Q2|Q3");
		int wins = int.Parse(World.work.recordsGame[1]["cntWin"]);
		tapDeck();
		move(card("K3"), "f3");
		World.wait(130);
		Assert.All(gf.cards, c => Assert.Equal(2, c.fieldKind));
		Assert.Contains("GAME CLEAR!", World.screen());
		Assert.Equal((wins + 1).ToString(), World.work.recordsGame[1]["cntWin"]);
		World.tapOn("button \"New game\"");
		World.wait(110);
		// A new game deals a full deck again: 24 cards back in the deck.
		Assert.Equal(24, gf.suuCardsDeck);
		Assert.DoesNotContain("GAME CLEAR!", World.screen());
	}
}
