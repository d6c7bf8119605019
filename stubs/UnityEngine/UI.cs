// Stand-in for the Unity engine (UnityEngine.UI, UnityEngine.Events): Text, Image, Button and UnityEvent.
using System.Collections.Generic;

namespace UnityEngine.UI {
	public class Text : Behaviour {
		public string text { get; set; } = "";
		public TextAnchor alignment { get; set; }
		public int fontSize { get; set; } = 14;
		public Color color { get; set; } = new Color(1, 1, 1, 1);
	}

	public class Image : Behaviour {
		public Sprite sprite { get; set; }
		public Color color { get; set; } = new Color(1, 1, 1, 1);
	}

	// clicked by Engine's EventSystem: the pointer released over its RectTransform's rect
	public class Button : Behaviour {
		public class ButtonClickedEvent : Events.UnityEvent {}

		ButtonClickedEvent click;
		public Button() { click = new ButtonClickedEvent { owner = this }; }
		public bool interactable { get; set; } = true;
		public ButtonClickedEvent onClick { get { return click; } set { click = value; } }
	}
}

namespace UnityEngine.Events {
	public delegate void UnityAction();

	public class UnityEvent {
		internal Component owner;
		internal string method;	// the persistent call a prefab sets: a method on the owner's scripts or its parents'
		readonly List<UnityAction> calls = new List<UnityAction>();

		public void AddListener(UnityAction call) { calls.Add(call); }

		public void Invoke() {
			if(method is not null && owner is not null) Engine.CallPersistent(owner.gameObject, method);
			foreach(UnityAction call in calls.ToArray()) call();
		}
	}
}
