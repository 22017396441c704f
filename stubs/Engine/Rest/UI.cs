// Stand-in for Unity's UI (UnityEngine.UI), pointer events (UnityEngine.EventSystems) and UnityEvent (UnityEngine.Events).
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events {
	public delegate void UnityAction ();

	public class UnityEvent {
		readonly List<UnityAction> calls = new List<UnityAction> ();
		public void AddListener (UnityAction call) { calls.Add (call); }
		public void RemoveListener (UnityAction call) { calls.Remove (call); }
		public void RemoveAllListeners () { calls.Clear (); }
		public void Invoke () { foreach (var c in calls.ToArray ()) c (); }
	}
}

namespace UnityEngine.EventSystems {
	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown (PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp (PointerEventData eventData); }
	public class BaseEventData { }
	public class PointerEventData : BaseEventData {
		public Vector2 position { get; set; }
	}
}

namespace UnityEngine.UI {
	public class Graphic : MonoBehaviour {
		public Color color { get; set; } = Color.white;
		public Material material { get; set; }
	}
	public class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic {
		float fill = 1f;
		public Sprite sprite { get; set; }
		public float fillAmount { get => fill; set => fill = Mathf.Clamp01 (value); }
		public void SetNativeSize () { }	// placeholder sprites have no size
	}

	public class Text : MaskableGraphic {
		public string text { get; set; } = "";
		public int fontSize { get; set; } = 14;
	}

	public class Selectable : MonoBehaviour {
		public bool interactable { get; set; } = true;
	}

	public class Button : Selectable {
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent ();
	}

	public class Toggle : Selectable {
		bool on;
		public ToggleGroup group { get; set; }
		/// <summary>Turning one on turns the other toggles of its group off.</summary>
		public bool isOn {
			get => on;
			set {
				on = value;
				if (value && group != null)
					foreach (var t in group.Toggles ()) if (t != this) t.on = false;
			}
		}
	}

	public class ToggleGroup : MonoBehaviour {
		// Unity's group holds its enabled toggles: those on active objects
		internal IEnumerable<Toggle> Toggles () => Object.FindObjectsOfType<Toggle> ().Where (t => t.group == this && t.isActiveAndEnabled);
		public IEnumerable<Toggle> ActiveToggles () => Toggles ().Where (t => t.isOn);
	}
}
