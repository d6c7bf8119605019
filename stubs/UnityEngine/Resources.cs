// Stand-in for the Unity engine (UnityEngine): Resources, read from the Resources/ folder beside the
// running program (case-insensitive paths): text assets (.txt), prefabs (.prefab.json, plain JSON),
// blank placeholder sprites (PlaceholderArt.txt) and placeholder audio clips.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace UnityEngine {
	public static class Resources {
		static Dictionary<string, string> files;	// lower-case relative path → file
		static Dictionary<string, Sprite[]> art;	// lower-case art path → its sprites
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		public static T[] LoadAll<T>(string path) where T : Object {
			// Any type other than Sprite gives an empty array in this stub, whereas Unity returns
			// every asset of that type at the path.
			Sprite[] s = typeof(T) == typeof(Sprite) ? Sprites(path) : new Sprite[0];
			return Array.ConvertAll(s, x => (T)(Object)x);
		}

		/// <summary>
		/// An untyped Load finds only prefabs and text files here, whereas Unity returns whatever
		/// asset is at the path.
		/// </summary>
		static Object Load(string path, Type type) {
			string key = Key(path), f;
			if(type.IsAssignableFrom(typeof(GameObject)) && (f = File(key + ".prefab.json")) is not null)
				return Cached("prefab:" + key, () => Prefab(f));
			if(type.IsAssignableFrom(typeof(TextAsset)) && (f = File(key + ".txt")) is not null)
				return Cached("text:" + key, () => new TextAsset { name = Path.GetFileNameWithoutExtension(f), text = System.IO.File.ReadAllText(f) });
			if(type == typeof(Sprite) && Sprites(path).Length > 0)
				return Sprites(path)[0];
			// An AudioClip is made for any path, even one with no file, whereas Unity returns null
			// for a missing asset.
			if(type == typeof(AudioClip))
				return Cached("audio:" + key, () => new AudioClip { name = Path.GetFileName(path.Replace('\\', '/')) });
			Console.Error.WriteLine("Resources.Load: nothing at \"" + path + "\" (" + type.Name + ")");
			return null;
		}

		static Object Cached(string key, Func<Object> make) {
			if(!cache.TryGetValue(key, out Object o)) cache[key] = o = make();
			return o;
		}

		static string Key(string path) { return path.Replace('\\', '/').Trim('/').ToLowerInvariant(); }

		static string File(string key) {
			if(files is null) {
				files = new Dictionary<string, string>();
				string dir = Path.Combine(AppContext.BaseDirectory, "Resources");
				if(Directory.Exists(dir))
					foreach(string f in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
						files[Key(Path.GetRelativePath(dir, f))] = f;
			}
			return files.TryGetValue(key, out string file) ? file : null;
		}

		// PlaceholderArt.txt: one art file a line, "path names width height",
		// names = one sprite name or prefix_0..N (prefix_0 … prefix_N)
		static Sprite[] Sprites(string path) {
			if(art is null) {
				art = new Dictionary<string, Sprite[]>();
				string f = File("placeholderart.txt");
				foreach(string raw in f is null ? new string[0] : System.IO.File.ReadAllLines(f)) {
					string line = raw.Trim();
					if(line.Length == 0 || line[0] == '#') continue;
					string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
					float width = float.Parse(w[2], CultureInfo.InvariantCulture), height = float.Parse(w[3], CultureInfo.InvariantCulture);
					List<string> names = new List<string>();
					Match m = Regex.Match(w[1], @"^(.*?)(\d+)\.\.(\d+)$");
					if(m.Success) {
						for(int i = int.Parse(m.Groups[2].Value); i <= int.Parse(m.Groups[3].Value); i++) names.Add(m.Groups[1].Value + i);
					} else {
						names.Add(w[1]);
					}
					art[Key(w[0])] = names.ConvertAll(n => new Sprite { name = n, rect = new Rect(0, 0, width, height) }).ToArray();
				}
			}
			if(art.TryGetValue(Key(path), out Sprite[] s)) return s;
			Console.Error.WriteLine("Resources.LoadAll: no placeholder art listed for \"" + path + "\"");
			return new Sprite[0];
		}

		// "path" = the first (single) sprite of that art file, "path:name" = the named one
		static Sprite SpriteAt(string spec) {
			int colon = spec.IndexOf(':');
			if(colon < 0) return (Sprite)Load(spec, typeof(Sprite));
			return Array.Find(Sprites(spec.Substring(0, colon)), s => s.name == spec.Substring(colon + 1));
		}

		//====== prefabs ======
		// {"name", "position" [x,y,z], "scale", "active", "components": {"Type": {settings}}, "children": [...]}
		static GameObject Prefab(string file) {
			using(JsonDocument doc = JsonDocument.Parse(System.IO.File.ReadAllText(file))) {
				return Build(doc.RootElement, null, file);
			}
		}

		static GameObject Build(JsonElement e, Transform parent, string file) {
			GameObject g = new GameObject(e.GetProperty("name").GetString(), false);
			if(parent is not null) {
				g.transform.par = parent;
				parent.children.Add(g.transform);
			}
			if(e.TryGetProperty("position", out JsonElement p)) g.transform.local = (Vector3)Value(p, typeof(Vector3), file);
			if(e.TryGetProperty("scale", out p)) g.transform.scale = (Vector3)Value(p, typeof(Vector3), file);
			if(e.TryGetProperty("active", out p)) g.active = p.GetBoolean();
			if(e.TryGetProperty("components", out p)) {
				foreach(JsonProperty c in p.EnumerateObject()) {
					Component comp = Engine.Attach(g, FindType(c.Name, file));
					foreach(JsonProperty s in c.Value.EnumerateObject()) Set(comp, s, file);
				}
			}
			if(e.TryGetProperty("children", out p)) {
				foreach(JsonElement child in p.EnumerateArray()) Build(child, g.transform, file);
			}
			return g;
		}

		// a Component type by its name, among all loaded assemblies
		static Type FindType(string name, string file) {
			if(types.TryGetValue(name, out Type found)) return found;
			foreach(Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
				Type[] ts;
				try { ts = a.GetTypes(); } catch(ReflectionTypeLoadException ex) { ts = ex.Types; }
				foreach(Type t in ts) {
					if(t is not null && t.Name == name && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract) return types[name] = t;
				}
			}
			throw new InvalidDataException(file + ": no component type \"" + name + "\"");
		}

		// a public field or property by reflection; Button onClick names a method
		static void Set(Component c, JsonProperty s, string file) {
			const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance;
			FieldInfo f = c.GetType().GetField(s.Name, flags);
			PropertyInfo pr = f is null ? c.GetType().GetProperty(s.Name, flags) : null;
			Type type = f?.FieldType ?? pr?.PropertyType ?? throw new InvalidDataException(file + ": " + c.GetType().Name + " has no \"" + s.Name + "\"");
			if(typeof(Events.UnityEvent).IsAssignableFrom(type)) {
				((Events.UnityEvent)(f is not null ? f.GetValue(c) : pr.GetValue(c))).method = s.Value.GetString();
				return;
			}
			object v = Value(s.Value, type, file);
			if(f is not null) f.SetValue(c, v); else pr.SetValue(c, v);
		}

		static object Value(JsonElement v, Type type, string file) {
			switch(v.ValueKind) {
			case JsonValueKind.Number:
				if(type.IsEnum) return Enum.ToObject(type, v.GetInt32());
				return Convert.ChangeType(v.GetDouble(), type == typeof(object) ? typeof(double) : type, CultureInfo.InvariantCulture);
			case JsonValueKind.True:
			case JsonValueKind.False:
				return v.GetBoolean();
			case JsonValueKind.Null:
				return null;
			case JsonValueKind.String:
				string s = v.GetString();
				if(type == typeof(string) || type == typeof(object)) return s;
				if(type.IsEnum) return Enum.Parse(type, s, true);
				if(type == typeof(Sprite)) return SpriteAt(s);
				if(typeof(Object).IsAssignableFrom(type)) return Load(s, type);
				break;
			case JsonValueKind.Array:
				float[] a = new float[v.GetArrayLength()];
				for(int i = 0; i < a.Length; i++) a[i] = v[i].GetSingle();
				if(type == typeof(Vector2) || type == typeof(object) && a.Length == 2) return new Vector2(a[0], a[1]);
				if(type == typeof(Vector3) || type == typeof(object) && a.Length == 3) return new Vector3(a[0], a[1], a.Length > 2 ? a[2] : 0);
				if(type == typeof(Color) || type == typeof(object) && a.Length == 4) return new Color(a[0], a[1], a[2], a.Length > 3 ? a[3] : 1);
				break;
			}
			throw new InvalidDataException(file + ": can't make a " + type.Name + " of " + v.GetRawText());
		}
	}
}
