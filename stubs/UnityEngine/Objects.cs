// Stand-in for the Unity engine (UnityEngine): Object, GameObject, Component, Behaviour, MonoBehaviour.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		string objName;
		internal bool destroyed;

		// a component's name is its GameObject's
		public string name {
			get { return this is Component c && c.gameObject is not null ? c.gameObject.objName : objName; }
			set { if(this is Component c && c.gameObject is not null) c.gameObject.objName = value; else objName = value; }
		}

		// as in Unity, a destroyed object compares equal to null and is false
		static bool alive(Object o) { return o is not null && !o.destroyed; }
		public static implicit operator bool(Object o) { return alive(o); }
		public static bool operator ==(Object a, Object b) { return alive(a) || alive(b) ? ReferenceEquals(a, b) : true; }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object x ? this == x : o is null && !alive(this); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name; }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Clone(original, position, true); }
		public static Object Instantiate(Object original) { return Engine.Clone(original, Vector3.zero, false); }
		// deferred to the end of the frame, as Unity does
		public static void Destroy(Object obj) { Engine.Destroy(obj); }
		public static void DontDestroyOnLoad(Object target) {
			GameObject g = target as GameObject ?? (target as Component)?.gameObject;
			if(g is null) return;
			while(g.transform.parent is not null) g = g.transform.parent.gameObject;
			g.keep = true;
		}
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true, inScene, keep, dying;
		internal readonly long serial = ++count;	// creation order: Find returns the oldest match
		static long count;
		public Transform transform { get; internal set; }
		public GameObject gameObject { get { return this; } }

		public GameObject() : this("New Game Object") {}
		public GameObject(string name) : this(name, true) {}
		// inScene false: a prefab template (not found, not updated, not drawn)
		internal GameObject(string name, bool inScene) {
			this.name = name;
			this.inScene = inScene;
			transform = new Transform { gameObject = this };
			components.Add(transform);
			if(inScene) Engine.roots.Add(this);
		}

		public bool activeSelf { get { return active; } }
		internal bool activeInHierarchy { get { return active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value) {
			if(active == value) return;
			active = value;
			if(value) Engine.AwakeTree(this);
		}

		public T GetComponent<T>() {
			foreach(Component c in components) if(c is T t && !c.destroyed) return t;
			return default(T);
		}

		// Awake runs at once for an active object (after the builder, while a scene loads)
		public T AddComponent<T>() where T : Component {
			Component c = Engine.Attach(this, typeof(T));
			if(inScene && activeInHierarchy) Engine.Awake(c);
			return (T)c;
		}

		// active, in the scene and not being destroyed
		public static GameObject Find(string name) { return Engine.Find(name); }
	}

	public class Component : Object {
		internal bool awoken, started;
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
	}

	public class Behaviour : Component {
		public bool enabled { get; set; } = true;
	}

	// Awake, Start, Update and OnGUI are the script's own (private) methods, found by reflection
	public class MonoBehaviour : Behaviour {
		static readonly Dictionary<(Type, string), MethodInfo> hooks = new Dictionary<(Type, string), MethodInfo>();

		internal static MethodInfo Method(Type type, string name) {
			for(Type t = type; t is not null && t != typeof(MonoBehaviour); t = t.BaseType) {
				MethodInfo m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if(m is not null) return m;
			}
			return null;
		}

		internal void Call(string hook) {
			if(!hooks.TryGetValue((GetType(), hook), out MethodInfo m)) hooks[(GetType(), hook)] = m = Method(GetType(), hook);
			if(m is not null) Engine.Run(this, m);
		}
	}
}
