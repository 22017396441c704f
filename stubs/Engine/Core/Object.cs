// Stand-in for Unity's engine: UnityEngine.Object (destroyed equals null, Instantiate, Destroy, DontDestroyOnLoad).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
	public class Object {
		internal bool destroyed;
		string objName = "";
		public virtual string name { get => objName; set => objName = value; }

		internal static bool IsNull (Object o) => ReferenceEquals (o, null) || o.destroyed;
		public static bool operator == (Object a, Object b) => IsNull (a) ? IsNull (b) : !IsNull (b) && ReferenceEquals (a, b);
		public static bool operator != (Object a, Object b) => !(a == b);
		public static implicit operator bool (Object o) => !IsNull (o);
		public override bool Equals (object o) => o is Object x ? this == x : o == null && destroyed;
		public override int GetHashCode () => RuntimeHelpers.GetHashCode (this);
		public override string ToString () => name + " (" + GetType ().FullName + ")";

		public static T Instantiate<T> (T original) where T : Object => (T)Clone (original, null, default);
		public static T Instantiate<T> (T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone (original, position, rotation);
		public static Object Instantiate (Object original) => Clone (original, null, default);
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) => Clone (original, position, rotation);

		/// <summary>Unity's rule: the object goes at the end of the frame (now plus t seconds).</summary>
		public static void Destroy (Object obj, float t = 0f) {
			if (obj) Engine.destroys.Add ((obj, Time.Now + t));
		}

		public static void DontDestroyOnLoad (Object target) {
			var go = target as GameObject ?? (target as Component)?.gameObject;
			// For a child object this marks the root of its tree, where Unity applies
			// DontDestroyOnLoad only to root objects and warns about the others.
			if (go) go.transform.root.gameObject.dontDestroy = true;
		}

		/// <summary>Components of type T on active objects of the scene.</summary>
		public static T[] FindObjectsOfType<T> () where T : Object =>
			Engine.roots.ToArray ().SelectMany (r => r.gameObject.Tree ()).Where (g => g.activeInHierarchy)
				.SelectMany (g => g.components).OfType<T> ().ToArray ();

		// ---- Instantiate: a deep copy of the tree, references inside it remapped
		static Object Clone (Object original, Vector3? position, Quaternion rotation) {
			if (!original) throw new ArgumentException ("The Object you want to instantiate is null.");
			var go = original as GameObject ?? (original as Component)?.gameObject;
			if (go == null) {
				// An asset outside any GameObject tree, such as a ScriptableObject, gets a shallow
				// field copy here, so its arrays, lists and nested objects stay shared with the
				// original, unlike Unity's serialized copy.
				var copy = (Object)original.MemberwiseClone ();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<object, object> (ReferenceEqualityComparer.Instance);
			var root = Copy (go, null, map);
			foreach (var pair in map.ToArray ())
				if (pair.Key is Component c && !(c is Transform)) CopyFields (c, pair.Value, c.GetType (), map);
			root.name = go.name + "(Clone)";
			if (position.HasValue) { root.transform.localPosition = position.Value; root.transform.localRotation = rotation; }
			Engine.AddToScene (root, true);
			return (Object)map[original];
		}

		static GameObject Copy (GameObject s, Transform parent, Dictionary<object, object> map) {
			var g = new GameObject (s.name, false) { activeSelf = s.activeSelf };
			map[s] = g;
			map[s.transform] = g.transform;
			g.transform.CopyFrom (s.transform);
			if (parent != null) { g.transform.parentT = parent; parent.children.Add (g.transform); }
			foreach (var c in s.components)
				if (!(c is Transform)) {
					var n = (Component)Activator.CreateInstance (c.GetType (), true);
					g.Attach (n);
					map[c] = n;
					if (c is Behaviour b) ((Behaviour)n).enabledSelf = b.enabledSelf;
				}
			foreach (var t in s.transform.children) Copy (t.gameObject, g.transform, map);
			return g;
		}

		static void CopyFields (object src, object dst, Type type, Dictionary<object, object> map) {
			// Every instance field is copied, including private ones without SerializeField and
			// ones marked NonSerialized, whereas Unity carries over only serialized fields.
			for (var t = type; t != null && t != typeof (object) && t != typeof (MonoBehaviour) && t != typeof (Behaviour) && t != typeof (Component); t = t.BaseType)
				foreach (var f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (TryCopy (f.GetValue (src), map, out var v)) f.SetValue (dst, v);
		}

		/// <summary>What Unity's serializer would carry over: values, engine objects (remapped), arrays, lists, serializable classes.</summary>
		static bool TryCopy (object v, Dictionary<object, object> map, out object r) {
			r = v;
			if (v == null || v is string) return true;
			if (v is Delegate) return false;
			if (v is Object) { if (map.TryGetValue (v, out var m)) r = m; return true; }
			var t = v.GetType ();
			if (t.IsValueType) return true;
			if (map.TryGetValue (v, out r)) return true;
			if (v is Array a) {
				var n = Array.CreateInstance (t.GetElementType (), a.Length);
				map[v] = r = n;
				for (int i = 0; i < a.Length; i++) if (TryCopy (a.GetValue (i), map, out var e)) n.SetValue (e, i);
				return true;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition () == typeof (List<>)) {
				var n = (IList)Activator.CreateInstance (t);
				map[v] = r = n;
				foreach (var x in (IList)v) if (TryCopy (x, map, out var e)) n.Add (e);
				return true;
			}
			if ((t.IsDefined (typeof (SerializableAttribute), false) && t.Assembly != typeof (object).Assembly) || t.Assembly == typeof (Object).Assembly) {
				var n = RuntimeHelpers.GetUninitializedObject (t);
				map[v] = r = n;
				CopyFields (v, n, t, map);
				return true;
			}
			r = null;
			return false;
		}
	}
}
