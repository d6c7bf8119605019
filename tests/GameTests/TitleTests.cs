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
		Engine.Back();
		World.wait(2);
		Assert.Contains("window", World.screen());
		World.tapOn("button \"No\"");
		Assert.DoesNotContain("window", World.screen());
		Assert.False(Engine.QuitRequested);
	}
}
