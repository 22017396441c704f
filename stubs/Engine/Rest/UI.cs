// Stand-in for Unity's UI (UnityEngine.UI), pointer events (UnityEngine.EventSystems) and UnityEvent (UnityEngine.Events).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events {
	public delegate void UnityAction ();

	/// <summary>A call a view keeps (Unity's persistent call): target object, component (or GameObject), public method, its one argument.</summary>
	[Serializable]
	public class PersistentCall {
		public GameObject target;
		public string component, method, argument;

		/// <summary>No argument written and a bool parameter: the event's own value (a toggle's isOn).</summary>
		internal void Invoke (object value) {
			if (target == null) return;
			object obj = component == "GameObject" ? target : (object)target.GetComponent (component);
			var m = obj?.GetType ().GetMethods (BindingFlags.Instance | BindingFlags.Public).FirstOrDefault (x => x.Name == method && x.GetParameters ().Length == (argument == null && value == null ? 0 : 1));
			if (m == null) { Debug.LogError ("no method " + component + "." + method + " on " + target.name); return; }
			var ps = m.GetParameters ();
			m.Invoke (obj, ps.Length == 0 ? null : new[] { argument == null ? value : ps[0].ParameterType.IsEnum ? Enum.Parse (ps[0].ParameterType, argument) : Convert.ChangeType (argument, ps[0].ParameterType, CultureInfo.InvariantCulture) });
		}
	}

	public class UnityEventBase {
		public List<PersistentCall> persistentCalls = new List<PersistentCall> ();
	}

	public class UnityEvent : UnityEventBase {
		readonly List<UnityAction> calls = new List<UnityAction> ();
		public void AddListener (UnityAction call) { calls.Add (call); }
		public void RemoveListener (UnityAction call) { calls.Remove (call); }
		public void RemoveAllListeners () { calls.Clear (); }
		public void Invoke () {
			foreach (var p in persistentCalls.ToArray ()) p.Invoke (null);
			foreach (var c in calls.ToArray ()) c ();
		}
	}

	public class UnityEvent<T0> : UnityEventBase {
		public void Invoke (T0 value) { foreach (var p in persistentCalls.ToArray ()) p.Invoke (value); }
	}
}

namespace UnityEngine.EventSystems {
	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown (PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp (PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick (PointerEventData eventData); }
	public class BaseEventData { }
	public class PointerEventData : BaseEventData {
		public Vector2 position { get; set; }
	}

	/// <summary>Unity's EventTrigger, its pointer down / up entries: each runs the calls the view holds, only on an active object.</summary>
	public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
		public UnityEvent pointerDown { get; set; } = new UnityEvent ();
		public UnityEvent pointerUp { get; set; } = new UnityEvent ();
		public void OnPointerDown (PointerEventData eventData) { if (isActiveAndEnabled) pointerDown.Invoke (); }
		public void OnPointerUp (PointerEventData eventData) { if (isActiveAndEnabled) pointerUp.Invoke (); }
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

	/// <summary>A click runs the calls the view holds, only on an active, interactable button.</summary>
	public class Button : Selectable, IPointerClickHandler {
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent ();
		public void OnPointerClick (PointerEventData eventData) { if (isActiveAndEnabled && interactable) onClick.Invoke (); }
	}

	public class Toggle : Selectable, IPointerClickHandler {
		public class ToggleEvent : UnityEvent<bool> { }
		bool on;
		public ToggleGroup group { get; set; }
		public ToggleEvent onValueChanged { get; set; } = new ToggleEvent ();
		/// <summary>Unity's rule: a change calls onValueChanged; turning one on turns the other toggles of its group off; the last one on in a group stays on.</summary>
		public bool isOn {
			get => on;
			set {
				if (on == value || !value && group != null && isActiveAndEnabled && !group.Toggles ().Any (t => t != this && t.on)) return;
				on = value;
				if (value && group != null)
					foreach (var t in group.Toggles ().ToList ()) if (t != this) t.isOn = false;
				onValueChanged.Invoke (on);
			}
		}
		public void OnPointerClick (PointerEventData eventData) { if (isActiveAndEnabled && interactable) isOn = !isOn; }
	}

	public class ToggleGroup : MonoBehaviour {
		// Unity's group holds its enabled toggles: those on active objects
		internal IEnumerable<Toggle> Toggles () => Object.FindObjectsOfType<Toggle> ().Where (t => t.group == this && t.isActiveAndEnabled);
		public IEnumerable<Toggle> ActiveToggles () => Toggles ().Where (t => t.isOn);
	}
}
