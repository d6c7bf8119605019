/*
 * Checks that progress, unlocks, items and play records survive a restart. A given-up game
 * triggers a save, and the last cloud save must match the local save data. A separate run of the
 * built player on a copy of the save file must then show the same level, gauge, unlocked variant,
 * record and item count.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class SaveTests {
	// The next start: the built player as a fresh process on a copy of the given save, fed the commands;
	// its input stays open, so it must end by itself (by the title's quit, or the quit command).
	public static string runPlayer(string saveFile, string lang, string commands) {
		// A fresh directory per run keeps runs apart; with a null saveFile the player starts with
		// no save.
		string dir = Path.Combine(Path.GetTempPath(), "GameTests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Path.Combine(dir, "SaveData"));
		if(saveFile != null) File.Copy(saveFile, Path.Combine(dir, "SaveData", "SaveData.txt"));
		ProcessStartInfo si = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Player.dll") + "\"") {
			RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
		// The player takes its save location and language from these variables.
		si.Environment["PERSISTENT_DATA_PATH"] = dir;
		si.Environment["LANG"] = lang;
		using(Process p = Process.Start(si)) {
			// Both output streams are drained asynchronously before input is written, so a full
			// pipe cannot stall the child.
			Task<string> output = p.StandardOutput.ReadToEndAsync(), errors = p.StandardError.ReadToEndAsync();
			p.StandardInput.Write(commands);
			p.StandardInput.Flush();
			bool ended = p.WaitForExit(20000);
			if(!ended) { p.Kill(); p.WaitForExit(); }
			// The directory is deleted before the asserts so a failed run leaves nothing behind;
			// stderr must be empty.
			Directory.Delete(dir, true);
			Assert.True(ended, "the player did not end");
			Assert.Equal("", errors.Result);
			return output.Result;
		}
	}

	[Fact]
	public void progressUnlocksItemsAndRecordsComeBackAtTheNextStart() {
		WorkMB w = World.work;
		w.progress["world"] = 0; w.progress["area"] = 1; w.progress["nowExp"] = 123; w.progress["maxExp"] = 400;
		w.progress["restPts"] = w.progress["restPtsOld"] = 0; w.progress["statusDemo"] = 1;
		w.unlock["KLONDIKE2"] = 1;
		w.item["skeleton"] = 4;
		World.load("GameMode");
		World.tapOn("image bPyramid2en");
		Engine.Back();
		World.wait(1);
		World.tapOn("button \"Yes\"");	// the game given up is counted and saved
		Assert.Equal("GameMode", Engine.LoadedScene);
		string played = w.recordsGame[0]["cntPlay"];

		List<Dictionary<string, object>> cloud = NCMB.NCMBObject.saved["SaveData"];
		// The last entry is the newest save; it must carry the user ID and every saveData pair.
		Dictionary<string, object> last = cloud[cloud.Count - 1];
		Assert.Equal(w.userID, last["userID"]);
		foreach(KeyValuePair<string, string> e in w.saveData) Assert.Equal(e.Value, last[e.Key]);

		string s = runPlayer(Path.Combine(w.pathSaveDir, "SaveData.txt"), "en_US.UTF-8",
			"tap 0 300\nwait 3\ntap 0 200\nshow\ntap 200 910\ntap 160 50\nshow\ntap -160 50\nwait 3\ntap -170 320\nwait 3\ntap 0 50\nshow\nquit\n");
		Assert.Contains("\"Level:1-2\"", s);
		Assert.Contains("\"123/400\"", s);
		Assert.Contains("button \"2 decks\"", s);
		Assert.Contains("\"Pyramid\\nPlayed: " + played + "\\n", s);
		Assert.Contains("button \"Skeleton x4\"", s);
	}
}
