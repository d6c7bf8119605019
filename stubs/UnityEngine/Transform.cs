// Stand-in for the Unity engine (UnityEngine): Transform and RectTransform.
// World = parent world + parent world scale × local; the game uses no rotation.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Transform : Component, IEnumerable {
		internal Vector3 local;
		internal Vector3 scale = Vector3.one;
		internal Transform par;
		internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get { return local; } set { local = value; } }
		public Vector3 localScale { get { return scale; } set { scale = value; } }
		public Quaternion rotation { get { return Quaternion.identity; } set {} }

		internal Vector3 worldScale { get { return par is null ? scale : Vector3.Scale(par.worldScale, scale); } }

		public Vector3 position {
			get { return par is null ? local : par.position + Vector3.Scale(par.worldScale, local); }
			set { local = par is null ? value : Vector3.Unscale(value - par.position, par.worldScale); }
		}

		public Transform parent { get { return par; } set { SetParent(value, true); } }

		public void SetParent(Transform p) { SetParent(p, true); }

		// the child goes last; with worldPositionStays its world position and scale are kept
		public void SetParent(Transform p, bool worldPositionStays) {
			for(Transform t = p; t is not null; t = t.par) if(t == this) return;
			Vector3 wp = position, ws = worldScale;
			if(par is not null) par.children.Remove(this); else Engine.roots.Remove(gameObject);
			par = p;
			if(p is not null) p.children.Add(this); else if(gameObject.inScene) Engine.roots.Add(gameObject);
			if(worldPositionStays) {
				position = wp;
				scale = p is null ? ws : Vector3.Unscale(ws, p.worldScale);
			}
			Engine.AwakeTree(gameObject);
		}

		// "A/B" paths; inactive children are found too
		public Transform Find(string name) {
			Transform t = this;
			foreach(string part in name.Split('/')) {
				t = t.children.Find(c => c.gameObject.name == part);
				if(t is null) return null;
			}
			return t;
		}

		public Transform FindChild(string name) { return Find(name); }

		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
	}

	// a UI object's transform is its RectTransform: the rect is sizeDelta centred on the position
	public class RectTransform : Transform {
		public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
	}
}
