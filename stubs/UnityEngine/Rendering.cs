// Stand-in for the Unity engine (UnityEngine): renderers, sprites, text and sound assets, audio,
// the camera and the immediate-mode GUI (GUI.ModalWindow, Button, Label).
using System.Collections.Generic;

namespace UnityEngine {
	public class Renderer : Component {
		public bool enabled { get; set; } = true;
		public int sortingOrder { get; set; }
	}

	public class SpriteRenderer : Renderer {
		public Sprite sprite { get; set; }
		public Color color { get; set; } = new Color(1, 1, 1, 1);
	}

	// positions are in world space
	public class LineRenderer : Renderer {
		internal Vector3[] positions = new Vector3[2];
		internal float startWidth = 1, endWidth = 1;
		internal Color startColor = new Color(1, 1, 1, 1), endColor = new Color(1, 1, 1, 1);
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
	}

	// a blank placeholder: only its name and size
	public class Sprite : Object {
		public Rect rect { get; internal set; }
	}

	public class TextAsset : Object {
		public string text { get; internal set; }
	}

	public class AudioClip : Object {}

	public class AudioSource : Behaviour {
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1;
		public bool loop { get; set; }
		// the host hears it as a "sound <clip>" line of Engine.ScreenText
		public void Play() { if(clip is not null) Engine.sounds.Add(clip.name); }
		/// <summary>
		/// Does nothing here; in Unity it halts the playing clip.
		/// </summary>
		public void Stop() {}
	}

	public class Camera : Behaviour {
		public float orthographicSize { get; set; } = 5;
	}

	public class GUISkin : Object {}
	public class GUIStyle {}

	// GUI coordinates: origin top-left of the 640×960 screen, through GUI.matrix
	public static class GUI {
		public delegate void WindowFunction(int id);

		public static GUISkin skin { get; set; }
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

		internal static List<string> window;	// the modal window of this frame (ScreenText lines)
		internal static List<string> shown;		// the one the last frame showed
		static bool inWindow, repaint;
		static Rect area;

		internal static void BeginFrame(bool repaintPass) { window = null; repaint = repaintPass; }
		internal static void EndFrame() { shown = window; }

		public static Rect ModalWindow(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style) {
			window = new List<string>();
			area = clientRect;
			inWindow = true;
			try {
				func(id);
			} finally {
				inWindow = false;
			}
			return clientRect;
		}

		public static void Label(Rect position, string text) {
			// Outside a modal window the label is dropped here; Unity draws it anywhere.
			if(inWindow) window.Add("  label \"" + Engine.Escape(text) + "\"");
		}

		// true in the input event of the frame the pointer is released inside it; while a modal window is open only its buttons work
		public static bool Button(Rect position, string text) {
			if(inWindow) position = new Rect(area.x + position.x, area.y + position.y, position.width, position.height);
			if(inWindow) {
				Vector3 c = matrix.MultiplyPoint(new Vector3(position.x + position.width / 2, position.y + position.height / 2, 0));
				window.Add("  button \"" + Engine.Escape(text) + "\" " + Engine.Point(new Vector3(c.x - Screen.width / 2, Screen.height - c.y, 0)));
			}
			// Only where the release falls counts here; Unity also needs the press to have begun
			// on the button.
			if(repaint || !Input.released || !inWindow && (window is not null || shown is not null)) return false;
			Vector3 p = matrix.InverseMultiplyPoint(new Vector3(Input.pointer.x + Screen.width / 2, Screen.height - Input.pointer.y, 0));
			return position.Contains(p);
		}
	}
}
