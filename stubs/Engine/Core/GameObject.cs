// Stand-in for Unity's engine: GameObject (components, activity, messages, Find).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component> ();
		internal bool inScene, dontDestroy;
		public Transform transform { get; }
		public bool activeSelf { get; internal set; } = true;

		public GameObject () : this ("New Game Object") { }
		public GameObject (string name) : this (name, false) { Engine.AddToScene (this, true); }
		internal GameObject (string name, bool unused) {
			this.name = name;
			// Every GameObject built here gets a RectTransform, while a new GameObject in Unity
			// gets a plain Transform.
			transform = new RectTransform ();
			Attach (transform);
		}

		public GameObject gameObject => this;
		public bool activeInHierarchy => activeSelf && (transform.parentT == null || transform.parentT.gameObject.activeInHierarchy);

		public void SetActive (bool value) {
			if (activeSelf == value) return;
			bool was = activeInHierarchy;
			activeSelf = value;
			if (was != activeInHierarchy) Engine.Propagate (this, value);
		}

		internal void Attach (Component c) { c.go = this; components.Add (c); }

		/// <summary>This object and its descendants, parents first.</summary>
		internal IEnumerable<GameObject> Tree () =>
			new[] { this }.Concat (transform.children.ToArray ().SelectMany (t => t.gameObject.Tree ()));

		public T GetComponent<T> () => components.OfType<T> ().FirstOrDefault ();
		public Component GetComponent (Type type) => components.FirstOrDefault (type.IsInstanceOfType);
		public Component GetComponent (string type) => components.FirstOrDefault (c => c.GetType ().Name == type);
		public T[] GetComponents<T> () => components.OfType<T> ().ToArray ();
		public T GetComponentInChildren<T> (bool includeInactive = false) => GetComponentsInChildren<T> (includeInactive).FirstOrDefault ();
		public T[] GetComponentsInChildren<T> (bool includeInactive = false) =>
			Tree ().Where (g => includeInactive || g.activeInHierarchy).SelectMany (g => g.components.OfType<T> ()).ToArray ();

		public T AddComponent<T> () where T : Component => (T)AddComponent (typeof (T));
		public Component AddComponent (Type type) {
			var c = (Component)Activator.CreateInstance (type, true);
			Attach (c);
			if (inScene && c is MonoBehaviour mb) {
				Engine.behaviours.Add (mb);
				if (activeInHierarchy) mb.Activate ();
			}
			return c;
		}

		// ---- messages: every MonoBehaviour's public or private method of that name
		public void SendMessage (string methodName, SendMessageOptions options) => SendMessage (methodName, null, options);
		public void SendMessage (string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			if (!Deliver (methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError ("SendMessage " + methodName + " has no receiver!");
		}

		public void BroadcastMessage (string methodName, SendMessageOptions options) => BroadcastMessage (methodName, null, options);
		public void BroadcastMessage (string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			bool any = false;
			if (activeInHierarchy) foreach (var g in Tree ().ToList ()) if (g.activeInHierarchy) any |= g.Deliver (methodName, parameter);
			if (!any && options == SendMessageOptions.RequireReceiver)
				Debug.LogError ("BroadcastMessage " + methodName + " has no receiver!");
		}

		bool Deliver (string name, object value) {
			bool any = false;
			foreach (var c in components.ToArray ()) {
				if (!(c is MonoBehaviour) || c.destroyed) continue;
				var m = Engine.Method (c.GetType (), name, value != null);
				if (m == null) continue;
				any = true;
				var ps = m.GetParameters ();
				Engine.Invoke (c, m, ps.Length == 0 ? null : new[] { Arg (value, ps[0].ParameterType) });
			}
			return any;
		}

		static object Arg (object v, Type t) {
			if (v == null || t.IsInstanceOfType (v)) return v ?? (t.IsValueType ? Activator.CreateInstance (t) : null);
			try { return t.IsEnum ? Enum.Parse (t, v.ToString ()) : Convert.ChangeType (v, t, System.Globalization.CultureInfo.InvariantCulture); } catch { return v; }
		}

		/// <summary>An active object by name, or by a path "A/B/C" (a leading "/" means from a root).</summary>
		public static GameObject Find (string name) {
			var p = name.TrimStart ('/').Split ('/');
			foreach (var r in Engine.roots.ToArray ()) {
				var t = Search (r, p, name.StartsWith ("/"));
				if (t != null) return t.gameObject;
			}
			return null;
		}

		static Transform Search (Transform t, string[] p, bool rootOnly) {
			if (!t.gameObject.activeSelf) return null;
			var r = Match (t, p, 0);
			if (r != null || rootOnly) return r;
			foreach (var c in t.children) if ((r = Search (c, p, false)) != null) return r;
			return null;
		}

		static Transform Match (Transform t, string[] p, int i) {
			if (!t.gameObject.activeSelf || t.gameObject.name != p[i]) return null;
			if (i == p.Length - 1) return t;
			foreach (var c in t.children) { var r = Match (c, p, i + 1); if (r != null) return r; }
			return null;
		}

		// ---- destruction (end of frame): OnDisable, then OnDestroy for what was awake
		internal void Kill (bool callbacks) {
			if (destroyed) return;
			if (callbacks && inScene && activeInHierarchy) Engine.Propagate (this, false);
			var all = Tree ().ToList ();
			if (callbacks && inScene)
				foreach (var g in all) foreach (var c in g.components.ToArray ()) if (c is MonoBehaviour mb && mb.awoken) Engine.Call (mb, "OnDestroy");
			transform.Detach ();
			foreach (var g in all) {
				g.destroyed = true;
				foreach (var c in g.components) { c.destroyed = true; (c as MonoBehaviour)?.StopCoroutines (); }
			}
			Engine.behaviours.RemoveAll (b => b.destroyed);
		}
	}
}
