// Poker, the boss battle (GamePokerMB), and the sounds of a battle (SoundMB).
using UnityEngine;
using Xunit;

// The battle's steps as a player takes them (AchievementTests uses them too).
public static class Battle {
	// Starts the battle with the game-mode screen's Poker button in the boss area and waits for the deal;
	// returns the screens seen on the way.
	public static string start(int maxExp) {
		WorkMB gw = World.work;
		gw.progress["world"] = 0;
		// Area 3 is the boss area, where the game-mode screen offers Poker.
		gw.progress["area"] = 3;
		gw.progress["statusDemo"] = 1;
		// No points are waiting, so the screen plays no gauge demo before the tap.
		gw.progress["nowExp"] = gw.progress["restPts"] = gw.progress["restPtsOld"] = 0;
		gw.progress["maxExp"] = maxExp;
		gw.progress["get3cards"] = gw.progress["getSFlush"] = gw.progress["getRFlush"] = 0;
		World.load("GameMode");
		World.tap(-7, 440);
		return waitFor("sprite card_hold");
	}

	// The dealt five become the given cards ("As Td ..": rank A23456789TJQK, suit shdc).
	public static void deal(string hand) {
		GameFieldMB gf = World.field;
		string[] c = hand.Split(' ');
		for(int x = 0; x < 5; x++) {
			int i = gf.playField[x, 0].index;
			// Only rank and suit change: the cards stay in their slots, so this must run after the
			// deal and before a draw.
			gf.cards[i].initCard(i, "shdc".IndexOf(c[x][1]), "A23456789TJQK".IndexOf(c[x][0]));
		}
	}

	// Lets frames pass until the screen shows the text; the screens seen, joined.
	public static string waitFor(string text) {
		string seen = "";
		// At most 100 rounds of 4 frames. Every screen is kept, so text that shows only briefly
		// still counts.
		for(int i = 0; i < 100 && !seen.Contains(text); i++) {
			World.wait(4);
			seen += World.screen();
		}
		Assert.Contains(text, seen);
		return seen;
	}

	// Taps the first n cards (each moves up to be held) as a player does, one after the other.
	public static void hold(int n) {
		for(int x = 0; x < n; x++) {
			// Cards sit 108 apart around x 0: -216, -108, 0, 108, 216.
			World.tap(-216 + 108 * x, 412);
			World.wait(10);
		}
	}
}

public class PokerTests {
	[Fact]
	public void holdDrawTwiceHitTheBossAndClearTheStage() {
		Random.InitState(3);
		Assert.Contains("text \"BATTLE START!\"", Battle.start(5000));
		GameFieldMB gf = World.field;
		int wins = gf.info["cntWin"];
		Battle.deal("9s 9d 9c 9h 2s");
		int fifth = gf.playField[4, 0].index;
		Battle.hold(4);
		// A held card moves from row 0 to row 1 of its column.
		Assert.Equal(-1, gf.playField[0, 0].index);
		Assert.True(gf.playField[0, 1].index >= 0);
		// On row 168, x 162 draws and x 0 shows down.
		World.tap(162, 168);
		Battle.waitFor("text \"Draws left: 1\"");
		Battle.waitFor("sprite card_hold");
		Assert.NotEqual(fifth, gf.playField[4, 0].index);
		Battle.hold(4);
		World.tap(162, 168);
		Battle.waitFor("text \"FOUR OF A KIND!!\"");
		string s = Battle.waitFor("sprite num32_5");
		Assert.Contains("sprite num32_2", s);
		Assert.Contains("sprite pngBossA2", s);
		Assert.Contains("line (-250,900)-(0,900)", s);
		Assert.DoesNotContain("GAME CLEAR!", s);

		Battle.waitFor("sprite card_hold");
		// A second four of a kind adds another 2500: 2500 + 2500 = 5000, which meets maxExp and
		// ends the battle.
		Battle.deal("Qs Qd Qc Qh 2s");
		World.tap(0, 168);
		s = Battle.waitFor("button \"Next\"");
		Assert.Contains("text \"GAME CLEAR!\"", s);
		Assert.Contains("text \"Wins\"", s);
		Assert.Contains("text \"" + (wins + 1) + "\"", s);
		Assert.DoesNotContain("Win streak", s);
		World.tapOn("button \"Next\"");
		World.wait(2);
		Assert.Equal("GameMode", Engine.LoadedScene);
		// The battle's points wait in restPts until the game-mode gauge adds them.
		Assert.Equal(5000, World.work.progress["restPts"]);
	}

	[Fact]
	public void anUndoOrAShowdownLeavesNoCardInAStaleSlot() {
		Battle.start(100000);
		Battle.hold(4);
		World.tap(162, 168);
		Battle.waitFor("sprite card_hold");
		Battle.hold(4);
		World.tapOn("button \"Undo\"");
		World.wait(2);
		GameFieldMB gf = World.field;
		for(int x = 0; x < 5; x++) {
			CardMB c = gf.cards[gf.playField[x, 0].index];
			Assert.Equal(x + ",0 field", c.fieldX + "," + c.fieldY + (c.fieldKind == 0 ? " field" : " gone"));
		}
		Battle.deal("9s 9d 9c 9h 2s");
		Battle.hold(4);
		World.tap(0, 168);		// show down with four held: all five leave the field for the attack
		Battle.waitFor("sprite num32_5");
		for(int x = 0; x < 5; x++) Assert.Equal(-1, gf.playField[x, 0].index);
	}

	[Theory]
	[InlineData("As Kd 9c 5h 3s", "YOU LOSE...", 0)]
	[InlineData("Ts Td 2c 5h 8s", "YOU LOSE...", 0)]
	[InlineData("2s Jd Jc 5h 8s", "JACKS OR BETTER!", 50)]
	[InlineData("As 7d Ac 5h 8s", "JACKS OR BETTER!", 50)]
	[InlineData("2s 5d 2c 5h 8s", "TWO PAIR!", 100)]
	[InlineData("7s 7d 8c 7h Ks", "THREE OF A KIND!!", 300)]
	[InlineData("3s Ad 5c 2h 4s", "STRAIGHT!!", 400)]
	[InlineData("9s Td Kc Jh Qs", "STRAIGHT!!", 400)]
	[InlineData("Ts Ad Qc Kh Js", "STRAIGHT!!", 400)]
	[InlineData("2h 7h 9h Jh Kh", "FLUSH!!", 600)]
	[InlineData("8s 3d 3c 8h 3s", "FULLHOUSE!!", 900)]
	[InlineData("9s 9d 2c 9h 9c", "FOUR OF A KIND!!", 2500)]
	[InlineData("5c 4c 3c 2c Ac", "STRAIGHT FLUSH!!", 5000)]
	[InlineData("Ks Ts Qs As Js", "ROYAL FLUSH!!!", 10000)]
	public void theShowdownRatesTheHand(string hand, string name, int pts) {
		// maxExp 100000 is high enough that no single hand ends the battle before its score is
		// read.
		Battle.start(100000);
		Battle.deal(hand);
		World.tap(0, 168);
		Battle.waitFor("text \"" + name + "\"");
		Assert.Equal(pts, World.field.score);
	}

	[Fact]
	public void soundsPlayAtTheirMoments() {
		// Two pair's 100 points meet maxExp 100, so this showdown ends the battle and Broken_Toy
		// follows se_hit01.
		string s = Battle.start(100);
		Assert.Contains("sound se_decision", s);
		Assert.Contains("sound se_card01", s);
		Battle.deal("2s 5d 2c 5h 8s");
		Battle.hold(1);
		Assert.Contains("sound se_card02", World.screen());
		World.tap(0, 168);
		Assert.DoesNotContain("sound Broken_Toy", Battle.waitFor("sound se_hit01"));
		Battle.waitFor("sound Broken_Toy");
	}
}
