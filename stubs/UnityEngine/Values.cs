// Stand-in for the Unity engine (UnityEngine): value types, Mathf, Random, Screen, Time,
// Application and Input (fed by the host through Engine).
using System;
using System.IO;

namespace UnityEngine {
	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public override string ToString() { return string.Format("({0:F1}, {1:F1})", x, y); }
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		internal static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
		public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return a * d; }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		internal static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		internal static Vector3 Unscale(Vector3 a, Vector3 s) { return new Vector3(s.x == 0 ? 0 : a.x / s.x, s.y == 0 ? 0 : a.y / s.y, s.z == 0 ? 0 : a.z / s.z); }
		public override string ToString() { return string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z); }
	}

	public struct Quaternion {
		public float x, y, z, w;
		public static Quaternion identity { get { return new Quaternion { w = 1 }; } }
	}

	public struct Color {
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public Color(float r, float g, float b) : this(r, g, b, 1) {}
		public override string ToString() { return string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
	}

	public struct Rect {
		public float x { get; set; }
		public float y { get; set; }
		public float width { get; set; }
		public float height { get; set; }
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		internal bool Contains(Vector3 p) { return p.x >= x && p.x < x + width && p.y >= y && p.y < y + height; }
	}

	// translation and scale only: the game's GUI matrices have no rotation
	public struct Matrix4x4 {
		Vector3 t, s;
		internal static Matrix4x4 identity { get { return new Matrix4x4 { s = Vector3.one }; } }
		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s) { return new Matrix4x4 { t = pos, s = s }; }
		internal Vector3 MultiplyPoint(Vector3 p) { return Vector3.Scale(s, p) + t; }
		internal Vector3 InverseMultiplyPoint(Vector3 p) { return Vector3.Unscale(p - t, s); }
	}

	public static class Mathf {
		public const float PI = (float)Math.PI;
		public static float Abs(float f) { return Math.Abs(f); }
		public static int Abs(int i) { return Math.Abs(i); }
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Tan(float f) { return (float)Math.Tan(f); }
		public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
		public static int RoundToInt(float f) { return (int)Math.Round(f); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
	}

	public static class Random {
		static System.Random rng = new System.Random();
		public static float value { get { return (float)rng.NextDouble(); } }
		// max exclusive
		public static int Range(int min, int max) { return min >= max ? min : rng.Next(min, max); }
		public static void InitState(int seed) { rng = new System.Random(seed); }
	}

	public static class Screen {
		/// <summary>
		/// Fixed at 640 by 960 in this stub, whereas Unity reports the actual screen or window
		/// size.
		/// </summary>
		public static int width { get { return 640; } }
		public static int height { get { return 960; } }
	}

	public static class Time {
		/// <summary>
		/// Always a sixtieth of a second here, while Unity returns the measured duration of the
		/// last frame.
		/// </summary>
		public static float deltaTime { get { return 1f / 60; } }
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum KeyCode { None = 0, Escape = 27 }
	public enum RuntimePlatform { Android = 11 }
	public enum SystemLanguage { English = 10, Japanese = 22 }

	public static class Application {
		// takes effect at the end of the frame
		public static void LoadLevel(string name) { Engine.pendingScene = name; }
		public static void Quit() { Engine.quit = true; }
		/// <summary>
		/// Always Android in this stub, unlike Unity, which reports the platform actually running.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static SystemLanguage systemLanguage {
			// Only English or Japanese, chosen from the LANG environment variable, where Unity
			// asks the operating system and knows many more languages.
			get { return (Environment.GetEnvironmentVariable("LANG") ?? "").StartsWith("ja") ? SystemLanguage.Japanese : SystemLanguage.English; }
		}
		public static string persistentDataPath {
			get {
				string p = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				if(!string.IsNullOrEmpty(p)) return p;
				return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "PyramidSolitaire");
			}
		}
	}

	// the state of the current frame, set by Engine from the host's pointer and back key
	public static class Input {
		internal static bool held, wasHeld, back;
		internal static Vector3 pointer;	// field coordinates
		internal static bool released { get { return wasHeld && !held; } }
		/// <summary>
		/// Only Escape can read as down here, and only through the back flag, whereas Unity tracks
		/// every key.
		/// </summary>
		public static bool GetKey(KeyCode key) { return key == KeyCode.Escape && back; }
		/// <summary>
		/// Only button 0 can be down in this stub, while Unity also reports buttons 1 and 2.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && held; }
		// screen pixels, origin bottom-left
		public static Vector3 mousePosition { get { return new Vector3(pointer.x + Screen.width / 2, pointer.y, 0); } }
	}
}
