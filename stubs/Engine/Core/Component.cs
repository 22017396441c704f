// Stand-in for Unity's engine: Component, Behaviour, MonoBehaviour (life cycle, Invoke, coroutines).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Component : Object {
		internal GameObject go;
		public GameObject gameObject => go;
		public Transform transform => go?.transform;
		public override string name { get => go?.name; set => go.name = value; }

		public T GetComponent<T> () => go.GetComponent<T> ();
		public Component GetComponent (Type type) => go.GetComponent (type);
		public Component GetComponent (string type) => go.GetComponent (type);
		public T[] GetComponents<T> () => go.GetComponents<T> ();
		public T GetComponentInChildren<T> (bool includeInactive = false) => go.GetComponentInChildren<T> (includeInactive);
		public T[] GetComponentsInChildren<T> (bool includeInactive = false) => go.GetComponentsInChildren<T> (includeInactive);

		public void SendMessage (string methodName, SendMessageOptions options) => go.SendMessage (methodName, options);
		public void SendMessage (string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.SendMessage (methodName, value, options);
		public void BroadcastMessage (string methodName, SendMessageOptions options) => go.BroadcastMessage (methodName, options);
		public void BroadcastMessage (string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.BroadcastMessage (methodName, parameter, options);

		internal virtual void Kill () {
			go.components.Remove (this);
			destroyed = true;
		}
	}

	public class Behaviour : Component {
		internal bool enabledSelf = true;
		public bool enabled {
			get => enabledSelf;
			set {
				if (enabledSelf == value) return;
				enabledSelf = value;
				if (this is MonoBehaviour mb && go != null && go.inScene && go.activeInHierarchy) {
					if (value) mb.Activate (); else mb.Disable ();
				}
			}
		}
		public bool isActiveAndEnabled => enabledSelf && !destroyed && go != null && go.inScene && go.activeInHierarchy;
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction {
		internal readonly float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction {
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator> ();
		internal object wait;
		internal double until;
		internal int frame;
		internal bool done;

		internal bool Ready () {
			if (frame == Engine.frame) return false;
			switch (wait) {
				case WaitForSeconds _: return Time.Now >= until - Time.Eps;
				case Coroutine c: return c.done;
				case IEngineAwaitable a: return a.isDone;
				case null: return true;
			}
			// In this stub, any other yielded object with a bool isDone property keeps the
			// coroutine waiting until isDone is true; an object without one waits a frame. In
			// Unity, an object of a user's own type waits just one frame, whatever its isDone
			// says.
			var p = wait.GetType ().GetProperty ("isDone");
			return p == null || p.PropertyType != typeof (bool) || (bool)p.GetValue (wait);
		}

		/// <summary>Runs to the next yield that waits; false when finished.</summary>
		internal bool Advance () {
			frame = Engine.frame;
			while (stack.Count > 0) {
				var e = stack.Peek ();
				bool more;
				try { more = e.MoveNext (); } catch (Exception x) { Engine.LogException (x); break; }
				if (!more) { stack.Pop (); continue; }
				wait = e.Current;
				if (wait is IEnumerator n) { stack.Push (n); continue; }
				if (wait is WaitForSeconds w) until = Time.Now + w.seconds;
				return true;
			}
			stack.Clear ();
			done = true;
			return false;
		}
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started, enabledState;
		readonly List<Coroutine> coroutines = new List<Coroutine> ();
		readonly List<Timer> timers = new List<Timer> ();
		class Timer { public string name; public double due; public float rate; }

		internal void Activate () {
			if (!awoken) { awoken = true; Engine.Call (this, "Awake"); }
			if (enabledSelf && !enabledState && !destroyed && go.activeInHierarchy) { enabledState = true; Engine.Call (this, "OnEnable"); }
		}

		internal void Disable () {
			if (enabledState) { enabledState = false; Engine.Call (this, "OnDisable"); }
		}

		internal override void Kill () {
			Disable ();
			if (awoken) Engine.Call (this, "OnDestroy");
			StopCoroutines ();
			timers.Clear ();
			base.Kill ();
			Engine.behaviours.Remove (this);
		}

		// ---- Invoke
		public void Invoke (string methodName, float time) => timers.Add (new Timer { name = methodName, due = Time.Now + time, rate = -1 });
		/// <summary>
		/// Rates of zero or below are not checked here: a negative rate acts as a one-shot Invoke,
		/// and zero makes the timer fire at every step. Unity rejects a repeat rate that small with
		/// an exception.
		/// </summary>
		public void InvokeRepeating (string methodName, float time, float repeatRate) => timers.Add (new Timer { name = methodName, due = Time.Now + time, rate = repeatRate });
		public void CancelInvoke () => timers.Clear ();
		public void CancelInvoke (string methodName) => timers.RemoveAll (t => t.name == methodName);

		internal void StepInvokes () {
			foreach (var t in timers.ToArray ()) {
				if (destroyed) return;
				if (!timers.Contains (t) || t.due > Time.Now + Time.Eps) continue;
				if (t.rate < 0) timers.Remove (t); else t.due += t.rate;
				var m = Engine.Method (GetType (), t.name, false);
				if (m != null) Engine.Invoke (this, m, null);
				else Debug.LogError ("Trying to Invoke method: " + GetType ().Name + "." + t.name + " couldn't be called.");
			}
		}

		// ---- coroutines: resumed once a frame after Update; stopped when the object goes inactive
		public Coroutine StartCoroutine (IEnumerator routine) {
			if (go == null || !go.inScene || !go.activeInHierarchy) {
				Debug.LogError ("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			var c = new Coroutine ();
			c.stack.Push (routine);
			coroutines.Add (c);
			if (!c.Advance ()) coroutines.Remove (c);
			return c;
		}

		internal void StopCoroutines () {
			foreach (var c in coroutines) c.done = true;
			coroutines.Clear ();
		}

		internal void StepCoroutines () {
			foreach (var c in coroutines.ToArray ())
				if (!destroyed && coroutines.Contains (c) && c.Ready () && !c.Advance ()) coroutines.Remove (c);
		}
	}
}
