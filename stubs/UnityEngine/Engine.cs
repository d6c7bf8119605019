// Stand-in for the Unity engine (UnityEngine): the engine's own loop, which the host drives (not Unity API).
// It holds the one running world: the scenes, the frame (Start, the EventSystem, Update, OnGUI, the
// destroyed objects, a pending LoadLevel), Instantiate, the pointer and back key, and the screen as text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine {
	public static class Engine {
		internal static readonly List<GameObject> roots = new List<GameObject>();	// load order
		internal static readonly List<string> sounds = new List<string>();
		internal static string pendingScene;
		internal static bool quit;
		static readonly Dictionary<string, KeyValuePair<string, Action>> scenes = new Dictionary<string, KeyValuePair<string, Action>>(StringComparer.OrdinalIgnoreCase);
		static readonly List<Object> doomed = new List<Object>();
		static List<Component> loading;	// the components added while a scene builder runs
		static bool hostHeld, pressPending, backPending;
		static Vector3 hostPointer;

		//====== the host's side ======
		// build() creates the scene's objects with new GameObject(..)/AddComponent
		public static void RegisterScene(string name, Action build) { scenes[name] = new KeyValuePair<string, Action>(name, build); }

		// loads the first scene at once (build + Awake), ready for frames
		public static void Start(string firstScene) { Load(firstScene); }

		public static void RunFrames(int n) { for(int i = 0; i < n; i++) Frame(); }

		// field coordinates; held from the next frame on
		public static void PointerDown(float x, float y) { hostPointer = new Vector3(x, y, 0); hostHeld = pressPending = true; }
		public static void PointerMove(float x, float y) { hostPointer = new Vector3(x, y, 0); }
		// released; the next frame sees the release (a click there)
		public static void PointerUp() { hostHeld = false; }

		// the Android back key (KeyCode.Escape) held for exactly one frame, which runs now
		public static void Back() { backPending = true; Frame(); }

		public static bool QuitRequested { get { return quit; } }
		public static string LoadedScene { get; private set; }

		//====== the frame ======
		static void Frame() {
			Input.wasHeld = Input.held;
			Input.held = hostHeld || pressPending;
			Input.back = backPending;
			Input.pointer = hostPointer;
			pressPending = backPending = false;

			// Start, again until none is left (objects made in a Start start in this frame too)
			for(bool again = true; again;) {
				again = false;
				// Start and Update run in hierarchy order here; Unity sets no order between
				// objects.
				foreach(GameObject g in Hierarchy()) foreach(Component c in g.components.ToArray()) {
					if(c is MonoBehaviour m && m.awoken && !m.started && m.enabled && Live(m)) {
						m.started = again = true;
						m.Call("Start");
					}
				}
			}

			// the EventSystem: the topmost (last in the hierarchy) button under the released pointer
			if(Input.released) {
				Button hit = null;
				foreach(GameObject g in Hierarchy()) foreach(Component c in g.components) {
					if(c is Button b && b.enabled && b.interactable && !b.destroyed && Under(b, Input.pointer)) hit = b;
				}
				if(hit is not null) {
					try { hit.onClick.Invoke(); } catch(Exception e) { Log(hit.name + " onClick", e); }
				}
			}

			foreach(GameObject g in Hierarchy()) foreach(Component c in g.components.ToArray()) {
				if(c is MonoBehaviour m && m.started && m.enabled && Live(m)) m.Call("Update");
			}

			// OnGUI as Unity calls it, once for each event: the frame's input, then the repaint
			foreach(bool repaint in new[] { false, true }) {
				GUI.BeginFrame(repaint);
				foreach(GameObject g in Hierarchy()) foreach(Component c in g.components.ToArray()) {
					if(c is MonoBehaviour m && m.started && m.enabled && Live(m)) {
						GUI.matrix = Matrix4x4.identity;
						m.Call("OnGUI");
					}
				}
			}
			GUI.EndFrame();

			Flush();
			if(pendingScene is not null) {
				string name = pendingScene;
				pendingScene = null;
				Load(name);
			}
		}

		// every object not kept by DontDestroyOnLoad goes; the builder runs, then Awake for each added component
		static void Load(string name) {
			if(!scenes.TryGetValue(name, out KeyValuePair<string, Action> scene)) {
				Console.Error.WriteLine("Application.LoadLevel: no scene \"" + name + "\"");
				return;
			}
			Flush();
			foreach(GameObject g in roots.ToArray()) if(!g.keep) Kill(g);
			LoadedScene = scene.Key;
			GUI.shown = null;
			List<Component> added = loading = new List<Component>();
			try {
				scene.Value();
			} finally {
				loading = null;
			}
			foreach(Component c in added) if(!c.awoken && Live(c)) Awake(c);
			Flush();
		}

		// active objects in hierarchy order (roots in load order, children in order), not being destroyed
		static List<GameObject> Hierarchy() {
			List<GameObject> list = new List<GameObject>();
			foreach(GameObject g in roots) Walk(g, list);
			return list;
		}

		static void Walk(GameObject g, List<GameObject> list) {
			if(!g.active || g.dying) return;
			list.Add(g);
			foreach(Transform t in g.transform.children) Walk(t.gameObject, list);
		}

		static bool Live(Component c) {
			if(c.destroyed || !c.gameObject.inScene || !c.gameObject.activeInHierarchy) return false;
			for(Transform t = c.transform; t is not null; t = t.par) if(t.gameObject.dying) return false;
			return true;
		}

		// the earliest made of the active objects of that name (as Unity's list of active objects runs)
		internal static GameObject Find(string name) {
			GameObject found = null;
			foreach(GameObject g in Hierarchy()) if(g.name == name && (found is null || g.serial < found.serial)) found = g;
			return found;
		}

		// a script's hook: an exception is logged and the frame goes on, as in Unity
		internal static void Run(MonoBehaviour m, MethodInfo method) {
			try {
				method.Invoke(m, BindingFlags.DoNotWrapExceptions, null, null, null);
			} catch(Exception e) {
				Log(m.GetType().Name + "." + method.Name, e);
			}
		}

		static void Log(string where, Exception e) { Console.Error.WriteLine("Exception in " + where + ": " + e); }

		//====== components and Awake ======
		internal static Component Attach(GameObject g, Type type) {
			if(type == typeof(Transform)) return g.transform;
			if(type == typeof(RectTransform)) {
				if(g.transform is RectTransform r) return r;
				Transform old = g.transform;
				RectTransform rt = new RectTransform { gameObject = g, local = old.local, scale = old.scale, par = old.par, children = old.children };
				foreach(Transform child in rt.children) child.par = rt;
				if(old.par is not null) old.par.children[old.par.children.IndexOf(old)] = rt;
				g.components[0] = g.transform = rt;
				old.destroyed = true;
				return rt;
			}
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObject = g;
			g.components.Add(c);
			if(c is Text || c is Image || c is Button) Attach(g, typeof(RectTransform));	// UI objects live in RectTransforms
			return c;
		}

		internal static void Awake(Component c) {
			if(loading is not null) {
				loading.Add(c);
			} else if(!c.awoken) {
				c.awoken = true;
				if(c is MonoBehaviour m) m.Call("Awake");
			}
		}

		// Awake for the components of an object that is now active in the scene
		internal static void AwakeTree(GameObject g) {
			if(!g.inScene || g.destroyed || !g.activeInHierarchy) return;
			foreach(Component c in g.components.ToArray()) if(!c.awoken && !c.destroyed) Awake(c);
			foreach(Transform t in g.transform.children.ToArray()) AwakeTree(t.gameObject);
		}

		//====== Destroy (at the end of the frame) ======
		internal static void Destroy(Object o) {
			if(o is null || o.destroyed) return;
			if(o is GameObject g) {
				if(!g.inScene) return;
				g.dying = true;
			} else if(!(o is Component) || o is Transform) {
				return;
			}
			doomed.Add(o);
		}

		static void Flush() {
			while(doomed.Count > 0) {
				Object[] list = doomed.ToArray();
				doomed.Clear();
				foreach(Object o in list) {
					if(o is GameObject g) {
						Kill(g);
					} else if(o is Component c && !c.destroyed) {
						c.gameObject.components.Remove(c);
						c.destroyed = true;
					}
				}
			}
		}

		static void Kill(GameObject g) {
			if(g.destroyed) return;
			if(g.transform.par is not null) g.transform.par.children.Remove(g.transform); else roots.Remove(g);
			Mark(g);
		}

		static void Mark(GameObject g) {
			g.destroyed = g.dying = true;
			foreach(Component c in g.components) c.destroyed = true;
			foreach(Transform t in g.transform.children) Mark(t.gameObject);
		}

		//====== Instantiate ======
		// a fresh deep copy (children, components, their serialized fields); Awake once the whole copy exists
		internal static Object Clone(Object original, Vector3 position, bool placed) {
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if(src is null || src.destroyed) throw new ArgumentException("Instantiate: the original is null or destroyed");
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CopyTree(src, null, map);
			copy.name = src.name + "(Clone)";
			copy.transform.local = placed ? position : src.transform.position;
			copy.transform.scale = src.transform.worldScale;
			foreach(KeyValuePair<Object, Object> kv in map) {
				if(kv.Key is Component c && !(c is Transform)) CopyFields(c, (Component)kv.Value, map);
			}
			AwakeTree(copy);
			return map[original];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map) {
			GameObject g = new GameObject(src.name, parent is null);
			if(parent is not null) {
				g.inScene = true;
				g.transform.par = parent;
				parent.children.Add(g.transform);
			}
			g.active = src.active;
			if(src.transform is RectTransform r) ((RectTransform)Attach(g, typeof(RectTransform))).sizeDelta = r.sizeDelta;
			g.transform.local = src.transform.local;
			g.transform.scale = src.transform.scale;
			map[src] = g;
			map[src.transform] = g.transform;
			foreach(Component c in src.components) if(!(c is Transform) && !c.destroyed) map[c] = Attach(g, c.GetType());
			foreach(Transform t in src.transform.children) CopyTree(t.gameObject, g.transform, map);
			return g;
		}

		// the engine's components: all their fields; scripts: their public fields of serializable types (as Unity)
		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map) {
			for(Type t = src.GetType(); t != typeof(Component); t = t.BaseType) {
				bool engine = t.Assembly == typeof(Engine).Assembly;
				foreach(FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					// Scripts' private [SerializeField] fields and fields of [Serializable]
					// classes are not copied here, though Unity copies both.
					if(f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || !engine && !(f.IsPublic && Serialized(f.FieldType))) continue;
					object v = CopyValue(f.GetValue(src), map);
					if(v is UnityEvent e) e.owner = dst;
					f.SetValue(dst, v);
				}
			}
		}

		static bool Serialized(Type t) {
			if(t.IsArray) return t.GetArrayRank() == 1 && Serialized(t.GetElementType());
			if(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serialized(t.GetGenericArguments()[0]);
			return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || typeof(UnityEvent).IsAssignableFrom(t);
		}

		// references into the copied hierarchy point at the copies
		static object CopyValue(object v, Dictionary<Object, Object> map) {
			switch(v) {
			case Object o:
				return map.TryGetValue(o, out Object n) ? n : o;
			case UnityEvent e:
				UnityEvent ev = (UnityEvent)Activator.CreateInstance(e.GetType());
				ev.method = e.method;
				return ev;
			case Array a when a.Rank == 1:
				Array b = (Array)a.Clone();
				for(int i = 0; i < b.Length; i++) b.SetValue(CopyValue(a.GetValue(i), map), i);
				return b;
			case Array a:
				return a.Clone();
			case IList l when v.GetType().IsGenericType:
				IList list = (IList)Activator.CreateInstance(v.GetType());
				foreach(object x in l) list.Add(CopyValue(x, map));
				return list;
			default:
				return v;
			}
		}

		//====== the EventSystem ======
		// the rect of sizeDelta (times the world scale) centred on the world position
		static bool Under(Button b, Vector3 p) {
			// Pivot, anchors and rotation are ignored here, unlike Unity's raycast over the
			// RectTransform's rect.
			if(!(b.transform is RectTransform rt)) return false;
			Vector3 c = rt.position, s = rt.worldScale;
			float w = Math.Abs(rt.sizeDelta.x * s.x) / 2, h = Math.Abs(rt.sizeDelta.y * s.y) / 2;
			return p.x >= c.x - w && p.x <= c.x + w && p.y >= c.y - h && p.y <= c.y + h;
		}

		// a prefab's onClick: the named method on the object's own scripts, then its parents'
		internal static void CallPersistent(GameObject g, string method) {
			// Unity's persistent call names its target object; searching up the parents is this
			// stub's own.
			for(Transform t = g.transform; t is not null; t = t.par) {
				foreach(Component c in t.gameObject.components.ToArray()) {
					if(c is MonoBehaviour m && !m.destroyed && MonoBehaviour.Method(m.GetType(), method) is MethodInfo mi) {
						Run(m, mi);
						return;
					}
				}
			}
			Console.Error.WriteLine("onClick: no method " + method + " on " + g.name + " or its parents");
		}

		//====== the screen as text ======
		// what the last frame showed, one line an item in hierarchy order, and the sounds played since the last call
		public static string ScreenText() {
			StringBuilder sb = new StringBuilder();
			sb.Append("scene ").Append(LoadedScene).Append('\n');
			foreach(GameObject g in Hierarchy()) {
				string at = Point(g.transform.position);
				foreach(Component c in g.components) {
					if(c is Text t && t.enabled && !string.IsNullOrEmpty(t.text)) {
						sb.Append("text \"").Append(Escape(t.text)).Append("\" ").Append(at).Append('\n');
					} else if(c is SpriteRenderer s && s.enabled && s.sprite is not null) {
						sb.Append("sprite ").Append(s.sprite.name).Append(' ').Append(at).Append(" order ").Append(s.sortingOrder).Append('\n');
					} else if(c is Image i && i.enabled && i.sprite is not null) {
						sb.Append("image ").Append(i.sprite.name).Append(' ').Append(at).Append('\n');
					} else if(c is LineRenderer l && l.enabled) {
						sb.Append("line ").Append(string.Join("-", Array.ConvertAll(l.positions, Point))).Append('\n');
					} else if(c is Button b && b.enabled) {
						Text label = Label(g);
						Vector2 size = g.transform is RectTransform rt ? (Vector2)Vector3.Scale(rt.sizeDelta, rt.worldScale) : new Vector2(0, 0);
						sb.Append("button \"").Append(Escape(label is not null ? label.text : g.name)).Append("\" ").Append(at)
							.Append(' ').Append(Round(Math.Abs(size.x))).Append('x').Append(Round(Math.Abs(size.y)))
							.Append(b.interactable ? "" : " disabled").Append('\n');
					}
				}
			}
			if(GUI.shown is not null) {
				sb.Append("window\n");
				foreach(string line in GUI.shown) sb.Append(line).Append('\n');
			}
			foreach(string s in sounds) sb.Append("sound ").Append(s).Append('\n');
			sounds.Clear();
			return sb.ToString();
		}

		// a button's label: the first active Text on it or in its children
		static Text Label(GameObject g) {
			foreach(Component c in g.components) if(c is Text t && t.enabled) return t;
			foreach(Transform child in g.transform.children) {
				if(!child.gameObject.active) continue;
				Text t = Label(child.gameObject);
				if(t is not null) return t;
			}
			return null;
		}

		internal static string Escape(string text) { return (text ?? "").Replace("\n", "\\n"); }
		static int Round(float f) { return (int)Math.Round(f, MidpointRounding.AwayFromZero); }
		internal static string Point(Vector3 p) { return "(" + Round(p.x) + "," + Round(p.y) + ")"; }
	}
}
