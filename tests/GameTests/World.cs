// The one running world that all tests share (WorkMB and SoundMB keep themselves with static
// flags, as on the phone): booted once at the title, each test loads its scene from there.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class World {
	/// <summary>
	/// A fresh folder for each run, so saves from other runs are not read.
	/// </summary>
	public static readonly string dataPath = Path.Combine(Path.GetTempPath(), "GameTests-" + Guid.NewGuid().ToString("N"));
	public static readonly StringWriter errors = new StringWriter();
	static bool booted;

	public static void boot() {
		if(booted) return;
		booted = true;
		// Set before Engine.Start, so the game starts with this save folder and English texts.
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataPath);
		Environment.SetEnvironmentVariable("LANG", "en_US.UTF-8");
		// Script errors go to this writer, where screen() checks them.
		Console.SetError(errors);
		Scenes.register();
		Engine.Start("Title");
		Engine.RunFrames(2);
	}

	public static WorkMB work { get { boot(); return GameObject.Find("Work").GetComponent<WorkMB>(); } }
	/// <summary>
	/// Unlike work, this does not boot; it needs a loaded scene that has a GameField.
	/// </summary>
	public static GameFieldMB field { get { return GameObject.Find("GameField").GetComponent<GameFieldMB>(); } }

	// Loads a scene from the running world, as the game's own LoadLevel does, and lets it start.
	public static void load(string scene, int frames = 3) {
		boot();
		Application.LoadLevel(scene);
		Engine.RunFrames(frames);
		Assert.Equal(scene, Engine.LoadedScene);
	}

	public static void tap(float x, float y) { Program.tap(x, y); }
	public static void drag(float x1, float y1, float x2, float y2) { Program.drag(x1, y1, x2, y2); }
	public static void wait(int frames) { Engine.RunFrames(frames); }

	// The screen as the player's show prints it; no script may have thrown on the way.
	public static string screen() {
		string err = errors.ToString();
		// Cleared before the assertion, so one error fails only the first screen() call.
		errors.GetStringBuilder().Clear();
		Assert.Equal("", err);
		return Engine.ScreenText();
	}

	// The centre of the first screen line that starts with the given text, e.g. button "Menu".
	public static Vector2 at(string start) {
		foreach(string line in screen().Split('\n')) {
			if(!line.TrimStart().StartsWith(start)) continue;
			// The last '(' is used, so parentheses earlier in the line's text are skipped.
			int open = line.LastIndexOf('('), comma = line.IndexOf(',', open), close = line.IndexOf(')', open);
			return new Vector2(float.Parse(line.Substring(open + 1, comma - open - 1)), float.Parse(line.Substring(comma + 1, close - comma - 1)));
		}
		throw new Xunit.Sdk.XunitException("not on the screen: " + start);
	}

	public static void tapOn(string start) {
		Vector2 p = at(start);
		tap(p.x, p.y);
	}
}
