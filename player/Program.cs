// The host program: plays the engine's part. It loads the scenes, runs the frames, feeds the
// touches and the back key typed on standard input, and prints what the screen shows.
using System;
using System.Globalization;
using UnityEngine;

public static class Program {
	public static int Main() {
		Scenes.register();
		Engine.Start("Title");
		// Two frames run before any input is read, so the Title scene has ticked before the first
		// command.
		Engine.RunFrames(2);
		string line;
		// The loop ends at end of input, on quit, or once the engine reports a quit request, and
		// Main returns 0 in every case.
		while(!Engine.QuitRequested && (line = Console.ReadLine()) != null) {
			string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if(w.Length == 0 || w[0].StartsWith("#")) continue;
			try {
				if(!command(w)) break;
			} catch(FormatException) {
				Console.WriteLine("? " + line);
			} catch(IndexOutOfRangeException) {
				Console.WriteLine("? " + line);
			}
		}
		return 0;
	}

	static float num(string s) {
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	// 一行のコマンドを実行（quit なら false）
	public static bool command(string[] w) {
		switch(w[0]) {
		case "tap":
			tap(num(w[1]), num(w[2]));
			break;
		case "drag":
			drag(num(w[1]), num(w[2]), num(w[3]), num(w[4]));
			break;
		case "back":
			Engine.Back();
			Engine.RunFrames(2);
			break;
		case "wait":
			// The frame count is truncated, so "wait 2.7" runs 2 frames.
			Engine.RunFrames((int)num(w[1]));
			break;
		case "show":
			Console.Write(Engine.ScreenText());
			break;
		case "quit":
			return false;
		default:
			Console.WriteLine("? " + string.Join(" ", w) + "  (tap X Y, drag X1 Y1 X2 Y2, back, wait N, show, quit)");
			break;
		}
		return true;
	}

	public static void tap(float x, float y) {
		Engine.PointerDown(x, y);
		Engine.RunFrames(2);
		Engine.PointerUp();
		Engine.RunFrames(2);
	}

	public static void drag(float x1, float y1, float x2, float y2) {
		Engine.PointerDown(x1, y1);
		Engine.RunFrames(2);
		for(int i = 1; i <= 10; i++) {
			// The pointer moves in ten equal steps, one frame each: from (0,0) to (100,0) it
			// visits x 10, 20, … 100 and ends exactly on the target.
			Engine.PointerMove(x1 + (x2 - x1) * i / 10, y1 + (y2 - y1) * i / 10);
			Engine.RunFrames(1);
		}
		Engine.PointerUp();
		Engine.RunFrames(2);
	}
}
