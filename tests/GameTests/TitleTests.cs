/*
 * Drives the title screen in two ways: in the shared test world, where START opens the GameMode
 * scene and the back key raises a quit window whose No and Yes buttons are checked in turn; and in
 * a separate player run with a Japanese locale, whose printed screens are searched for Japanese
 * texts.
 */
using UnityEngine;
using Xunit;

public class TitleTests {
	[Fact]
	public void startButtonOpensGameModeAndBackKeyAsksToQuit() {
		World.load("Title");
		Assert.Contains("button \"START\"", World.screen());
		World.tapOn("button \"START\"");
		Assert.Equal("GameMode", Engine.LoadedScene);

		World.load("Title");
		// Back raises the quit window only after some frames, so the test waits two before reading
		// the screen.
		Engine.Back();
		World.wait(2);
		Assert.Contains("window", World.screen());
		World.tapOn("button \"No\"");
		Assert.DoesNotContain("window", World.screen());
		Assert.False(Engine.QuitRequested);
		// After No, a second Back must raise the window again before Yes can request the quit.
		Engine.Back();
		World.wait(2);
		World.tapOn("button \"Yes\"");
		Assert.True(Engine.QuitRequested);
	}

	// A phone set to Japanese: every screen opens with the Japanese texts and button pictures, and the
	// title's quit ends the player.
	[Fact]
	public void theScreensOpenInJapanese() {
		string save = System.IO.Path.GetTempFileName();
		System.IO.File.WriteAllText(save, "{\"userID\":\"t\",\"item\":\"{}\",\"unlock\":\"{\\\"KLONDIKE2\\\":\\\"1\\\",\\\"SPIDER2\\\":\\\"1\\\",\\\"SPIDER4\\\":\\\"1\\\"}\","
			+ "\"progress\":\"{\\\"area\\\":\\\"3\\\",\\\"nowExp\\\":\\\"790\\\",\\\"maxExp\\\":\\\"800\\\",\\\"restPts\\\":\\\"30\\\",\\\"statusDemo\\\":\\\"1\\\"}\"}");
		// The player reads this temporary save, and the file is deleted once its output is
		// captured.
		string s = SaveTests.runPlayer(save, "ja_JP.UTF-8", "show\nback\nshow\ntap 90 430\ntap 0 300\nwait 10\nshow\ntap 0 750\nwait 5\nshow\n"
			+ "wait 220\ntap 170 320\nshow\ntap 200 910\nshow\ntap 160 50\nshow\ntap -160 50\nwait 3\ntap -170 320\nwait 3\ntap 0 50\nshow\n"
			+ "back\nshow\ntap -90 430\nwait 3\nback\nback\ntap -90 430\n");
		System.IO.File.Delete(save);
		// Each text may come from any show in the command script, since the whole output is
		// searched at once.
		foreach(string ja in new[] {"トランプ ソリティア集", "アプリを終了しますか？", "image bPoker2 (", "ボス撃破！", "を手に入れた！", "4スート",
			"ピラミッド\\n未達成", "ピラミッド\\nプレイ回数", "スケルトン ×", "ゲームをあきらめますか？"}) Assert.Contains(ja, s);
		Assert.DoesNotContain("2en (", s);
	}
}
