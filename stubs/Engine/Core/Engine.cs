// Stand-in for Unity's engine: the host API (frames, records) and the player loop of the stand-in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine {
	/// <summary>Something a coroutine can wait on until isDone (WWW, ResourceRequest).</summary>
	public interface IEngineAwaitable { bool isDone { get; } }

	public static class Engine {
		public static string ScenesFolder = Path.Combine (AppContext.BaseDirectory, "Scenes");
		public static string ResourcesFolder = Path.Combine (AppContext.BaseDirectory, "Resources");
		public static bool PrintLogs;
		public static event Action OnFrame;
		public static event Action OnReset;
		public static event Action<string> OnRecord;
		public static List<string> Records = new List<string> ();

		internal static readonly List<Transform> roots = new List<Transform> ();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour> ();
		internal static readonly List<(Object obj, double due)> destroys = new List<(Object, double)> ();
		internal static int frame;
		internal static bool inFrame;
		static string pendingScene;

		public static void Record (string kind, string text) {
			string r = kind + ": " + text;
			Records.Add (r);
			OnRecord?.Invoke (r);
		}

		public static void Reset () {
			foreach (var t in roots.ToArray ()) t.gameObject.Kill (false);
			roots.Clear (); behaviours.Clear (); destroys.Clear ();
			frame = 0; inFrame = false; pendingScene = null;
			SceneManager.active = "";
			Resources.cache.Clear ();
			PlayerPrefs.Drop ();
			Records.Clear ();
			later.Clear ();
			OnReset?.Invoke ();
		}

		static readonly List<KeyValuePair<int, Action>> later = new List<KeyValuePair<int, Action>> ();

		/// <summary>Runs an action that many frames from now, as a plug-in answers (the store, the ad network); Reset drops it.</summary>
		internal static void Later (int frames, Action action) {
			later.Add (new KeyValuePair<int, Action> (frames, action));
		}

		public static void Run (float seconds) {
			for (int i = (int)Math.Round (seconds * 60); i > 0; i--) Step ();
		}

		/// <summary>One frame of 1/60 s: Start, FixedUpdate, Update, coroutines, Invoke, OnFrame, LateUpdate, Destroy, LoadScene.</summary>
		public static void Step () {
			if (inFrame) return;
			inFrame = true;
			frame++;
			try {
				for (int pass = 0; pass < 10; pass++) {
					bool any = false;
					foreach (var b in behaviours.ToArray ())
						if (!b.started && b.awoken && b.isActiveAndEnabled) { b.started = true; any = true; Call (b, "Start"); }
					if (!any) break;
				}
				// Runs exactly once per frame here; Unity may run FixedUpdate zero or several
				// times a frame, depending on the fixed timestep.
				Each ("FixedUpdate");
				Each ("Update");
				foreach (var b in behaviours.ToArray ()) if (!b.destroyed) b.StepCoroutines ();
				foreach (var b in behaviours.ToArray ()) if (!b.destroyed) b.StepInvokes ();
				if (later.Count > 0) {
					var now = later.ToArray (); later.Clear ();
					foreach (var l in now) if (l.Key <= 1) Safe (l.Value); else later.Add (new KeyValuePair<int, Action> (l.Key - 1, l.Value));
				}
				if (OnFrame != null) foreach (Action a in OnFrame.GetInvocationList ()) Safe (a);
				Each ("LateUpdate");
				for (int pass = 0; pass < 100; pass++) {
					var due = destroys.Where (d => d.due <= Time.Now + Time.Eps).ToList ();
					if (due.Count == 0) break;
					destroys.RemoveAll (d => d.due <= Time.Now + Time.Eps);
					foreach (var d in due) DestroyNow (d.obj);
				}
				if (pendingScene != null) { var s = pendingScene; pendingScene = null; LoadSceneNow (s); }
			} finally { inFrame = false; }
		}

		static void Each (string name) {
			foreach (var b in behaviours.ToArray ()) if (b.started && b.isActiveAndEnabled) Call (b, name);
		}

		static void Safe (Action a) {
			try { a (); } catch (Exception e) { LogException (e); }
		}

		internal static void LogException (Exception e) {
			if (e is TargetInvocationException t && t.InnerException != null) e = t.InnerException;
			var stack = (e.StackTrace ?? "").Split ('\n').Where (l => !l.Contains ("System.Reflection.") && !l.Contains ("InvokeStub_"));
			Console.Error.WriteLine (e.GetType ().Name + ": " + e.Message + "\n" + string.Join ("\n", stack));
		}

		// ---- magic methods by reflection (public or private, on the type or a base type)
		static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo> ();

		internal static MethodInfo Method (Type t, string name, bool withArg) {
			if (methods.TryGetValue ((t, name, withArg), out var m)) return m;
			for (var c = t; c != null && m == null; c = c.BaseType)
				m = c.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where (x => x.Name == name && !x.IsGenericMethodDefinition && x.GetParameters ().Length <= (withArg ? 1 : 0))
					.OrderBy (x => withArg ? -x.GetParameters ().Length : 0).FirstOrDefault ();
			return methods[(t, name, withArg)] = m;
		}

		internal static void Call (object target, string name) {
			var m = Method (target.GetType (), name, false);
			if (m != null) Invoke (target, m, null);
		}

		internal static void Invoke (object target, MethodInfo m, object[] args) {
			try {
				if (m.Invoke (target, args) is System.Collections.IEnumerator e && target is MonoBehaviour mb) mb.StartCoroutine (e);
			} catch (Exception e) { LogException (e); }
		}

		// ---- scene objects
		internal static void DestroyNow (Object o) {
			if (o is GameObject g) g.Kill (true);
			else if (o is Component c && !(o is Transform)) { if (c) c.Kill (); }
			else if (!(o is Transform) && !ReferenceEquals (o, null)) o.destroyed = true;
		}

		/// <summary>Awake/OnEnable (or OnDisable) over an object and its active descendants.</summary>
		internal static void Propagate (GameObject go, bool active) {
			if (!go.inScene) return;
			foreach (var c in go.components.ToArray ())
				if (c is MonoBehaviour mb && !mb.destroyed) {
					if (!active) { mb.Disable (); mb.StopCoroutines (); }
					else if (go.activeInHierarchy) mb.Activate ();
				}
			foreach (var t in go.transform.children.ToArray ())
				if (t.gameObject.activeSelf) Propagate (t.gameObject, active);
		}

		/// <summary>Puts a new tree (built or cloned) into the scene as a root; Awake/OnEnable if awake is set.</summary>
		internal static void AddToScene (GameObject root, bool awake) {
			foreach (var go in root.Tree ()) {
				go.inScene = true;
				foreach (var c in go.components) if (c is MonoBehaviour mb) behaviours.Add (mb);
			}
			roots.Add (root.transform);
			if (awake && root.activeSelf) Propagate (root, true);
		}

		internal static void LoadScene (string name) {
			// When called outside a frame, the load happens at once in this stub; Unity finishes a
			// LoadScene in the following frame.
			if (inFrame) pendingScene = name; else LoadSceneNow (name);
		}

		static void LoadSceneNow (string name) {
			string f = Path.Combine (ScenesFolder, name + ".scene");
			if (!File.Exists (f)) { Console.Error.WriteLine ("Scene '" + name + "' couldn't be loaded: no " + f); return; }
			foreach (var t in roots.ToArray ()) if (!t.gameObject.dontDestroy) t.gameObject.Kill (true);
			SceneManager.active = name;
			Record ("scene", name);
			var order = new List<GameObject> ();
			foreach (var r in TreeFile.Build (File.ReadAllText (f), f, order)) AddToScene (r, false);
			foreach (var go in order)
				if (go.activeInHierarchy)
					foreach (var c in go.components.ToArray ()) if (c is MonoBehaviour mb && !mb.destroyed && go.activeInHierarchy) mb.Activate ();
		}
	}
}
