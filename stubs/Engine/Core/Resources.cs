// Stand-in for Unity's engine: Resources (files under Engine.ResourcesFolder), ScriptableObject, TextAsset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine {
	public class ScriptableObject : Object {
		public static T CreateInstance<T> () where T : ScriptableObject => (T)CreateInstance (typeof (T));
		/// <summary>
		/// Unlike Unity's CreateInstance, this runs only the constructor, with no Awake or OnEnable
		/// call on the new instance.
		/// </summary>
		public static ScriptableObject CreateInstance (Type type) => (ScriptableObject)Activator.CreateInstance (type, true);
	}

	public class TextAsset : Object {
		public TextAsset () : this ("") { }
		public TextAsset (string text) { bytes = Encoding.UTF8.GetBytes (text); }
		internal TextAsset (byte[] data) { bytes = data; }
		public byte[] bytes { get; }
		public string text => new UTF8Encoding (false).GetString (bytes).TrimStart ('\uFEFF');
	}

	public class ResourceRequest : YieldInstruction, IEngineAwaitable {
		public Object asset { get; internal set; }
		/// <summary>
		/// This is always true because LoadAsync has already loaded the asset. In Unity a request
		/// finishes over later frames and reports isDone false until then.
		/// </summary>
		public bool isDone => true;
		public float progress => 1f;
	}

	public static class Resources {
		internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object> ();

		public static Object Load (string path) => Load (path, null);
		public static T Load<T> (string path) where T : Object => Load (path, typeof (T)) as T;
		public static Object Load (string path, Type type) {
			string dir = Folder (Path.GetDirectoryName (path)), file = Path.GetFileName (path);
			var found = dir == null ? null : Directory.GetFiles (dir)
				.Where (f => string.Equals (Path.GetFileNameWithoutExtension (f), file, StringComparison.OrdinalIgnoreCase) && !f.EndsWith (".meta"))
				.OrderBy (f => Path.GetFileNameWithoutExtension (f) == file ? 0 : 1).ThenBy (f => Rank (f, type)).FirstOrDefault ();
			// A missing file requested as an art type (an Object type other than GameObject, a
			// component, ScriptableObject or TextAsset) gives a cached blank placeholder here,
			// where Unity's Resources.Load returns null.
			if (found == null) return IsArt (type) ? Cached ("|" + path + "|" + type, () => Placeholder (type, path, null)) : null;
			return Asset (found, path, type);
		}

		public static ResourceRequest LoadAsync (string path) => LoadAsync (path, null);
		public static ResourceRequest LoadAsync<T> (string path) where T : Object => LoadAsync (path, typeof (T));
		public static ResourceRequest LoadAsync (string path, Type type) => new ResourceRequest { asset = Load (path, type) };

		public static T[] LoadAll<T> (string path) where T : Object => LoadAll (path, typeof (T)).Cast<T> ().ToArray ();
		public static Object[] LoadAll (string path) => LoadAll (path, null);
		public static Object[] LoadAll (string path, Type type) {
			string dir = Folder (path);
			if (dir == null) return new Object[0];
			return Directory.GetFiles (dir).Where (f => !f.EndsWith (".meta")).OrderBy (f => f, StringComparer.Ordinal)
				.Select (f => Asset (f, Path.GetFileNameWithoutExtension (f), type))
				.Where (o => o != null && (type == null || type.IsInstanceOfType (o))).ToArray ();
		}

		/// <summary>A folder under ResourcesFolder, its names matched without case as Unity does.</summary>
		static string Folder (string rel) {
			string d = Engine.ResourcesFolder;
			foreach (var s in (rel ?? "").Split ('/', '\\').Where (x => x != "")) {
				if (!Directory.Exists (d)) return null;
				var n = Path.Combine (d, s);
				d = Directory.Exists (n) ? n : Directory.GetDirectories (d).FirstOrDefault (x => string.Equals (Path.GetFileName (x), s, StringComparison.OrdinalIgnoreCase));
				if (d == null) return null;
			}
			return Directory.Exists (d) ? d : null;
		}

		static readonly string[] texts = { ".txt", ".json", ".bytes", ".xml", ".csv", ".html", ".htm", ".yaml" };

		static int Rank (string f, Type type) {
			string e = Path.GetExtension (f).ToLowerInvariant ();
			if (type == null || type == typeof (Object)) return e == ".prefab" ? 0 : e == ".json" ? 1 : texts.Contains (e) ? 2 : 3;
			if (type == typeof (GameObject) || typeof (Component).IsAssignableFrom (type)) return e == ".prefab" ? 0 : 1;
			if (typeof (ScriptableObject).IsAssignableFrom (type)) return e == ".json" ? 0 : 1;
			if (type == typeof (TextAsset)) return texts.Contains (e) ? 0 : 1;
			return e == ".prefab" || texts.Contains (e) ? 1 : 0;
		}

		static bool IsArt (Type t) => t != null && t != typeof (Object) && typeof (Object).IsAssignableFrom (t) && !typeof (GameObject).IsAssignableFrom (t)
			&& !typeof (Component).IsAssignableFrom (t) && !typeof (ScriptableObject).IsAssignableFrom (t) && !typeof (TextAsset).IsAssignableFrom (t);

		static Object Cached (string key, Func<Object> make) {
			if (cache.TryGetValue (key, out var o) && o) return o;
			return cache[key] = make ();
		}

		/// <summary>The asset in a file: .prefab a template, .json a table, text a TextAsset, other files art placeholders.</summary>
		static Object Asset (string f, string name, Type type) {
			string e = Path.GetExtension (f).ToLowerInvariant ();
			Object o;
			if (e == ".prefab") {
				o = Cached (f, () => {
					var roots = TreeFile.Build (File.ReadAllText (f), f, null);
					if (roots.Count != 1) Console.Error.WriteLine (f + ": a prefab needs exactly one root, found " + roots.Count);
					return roots.FirstOrDefault ();
				});
				if (type != null && typeof (Component).IsAssignableFrom (type)) return ((GameObject)o)?.GetComponent (type);
			} else if (e == ".json" && type != typeof (TextAsset) && (type = Table (type, f)) != null)
				o = Cached (f, () => LoadTable (f, type));
			else if (texts.Contains (e))
				o = Cached (f + "|text", () => new TextAsset (File.ReadAllBytes (f)) { name = Path.GetFileNameWithoutExtension (f) });
			else if (type != null && type != typeof (Object) && !IsArt (type))
				return null;
			else
				return Cached (f + "|" + type, () => Placeholder (type, Path.GetFileNameWithoutExtension (f), e));	// Unity names an asset after its file
			return type == null || type.IsInstanceOfType (o) ? o : null;
		}

		static Type Table (Type type, string f) =>
			type != null && type != typeof (ScriptableObject) && typeof (ScriptableObject).IsAssignableFrom (type) ? type
				: TreeFile.FindType (Path.GetFileNameWithoutExtension (f), typeof (ScriptableObject));

		/// <summary>A blank asset of the asked type, or of the file's natural type.</summary>
		internal static Object Placeholder (Type type, string name, string ext) {
			string n = ext switch {
				".png" or ".jpg" or ".jpeg" or ".psd" or ".tga" or ".gif" => "Texture2D",
				".ogg" or ".wav" or ".mp3" => "AudioClip",
				".controller" => "RuntimeAnimatorController",
				".mat" => "Material",
				".shader" => "Shader",
				_ => null
			};
			var natural = n == null ? null : typeof (Object).Assembly.GetType ("UnityEngine." + n);
			if (type == null || type.IsAbstract || natural != null && type.IsAssignableFrom (natural)) type = natural ?? typeof (Object);
			Object o;
			try { o = (Object)Activator.CreateInstance (type, true); } catch (MissingMethodException) { o = (Object)RuntimeHelpers.GetUninitializedObject (type); }
			o.name = name;
			return o;
		}

		// ---- tables: Newtonsoft.Json over fields, then Unity's rule (no null string, array, list or serializable class)
		static readonly JsonSerializerSettings json = new JsonSerializerSettings {
			ContractResolver = new FieldResolver (), ObjectCreationHandling = ObjectCreationHandling.Replace
		};

		class FieldResolver : DefaultContractResolver {
			protected override List<MemberInfo> GetSerializableMembers (Type t) => Fields (t).Cast<MemberInfo> ().ToList ();
			protected override JsonProperty CreateProperty (MemberInfo m, MemberSerialization ms) {
				var p = base.CreateProperty (m, ms);
				p.Readable = p.Writable = true;
				return p;
			}
		}

		static IEnumerable<FieldInfo> Fields (Type t) {
			for (var x = t; x != null && x != typeof (object) && x != typeof (ScriptableObject) && x != typeof (Object); x = x.BaseType)
				foreach (var f in x.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsDefined (typeof (NonSerializedAttribute)) && (f.IsPublic || f.IsDefined (typeof (SerializeField)))) yield return f;
		}

		static Object LoadTable (string f, Type type) {
			var o = ScriptableObject.CreateInstance (type);
			JsonConvert.PopulateObject (File.ReadAllText (f), o, json);
			Fill (o, 0);
			o.name = Path.GetFileNameWithoutExtension (f);
			return o;
		}

		static bool Plain (Type t) => t.IsClass && t.IsDefined (typeof (SerializableAttribute), false) && !typeof (Object).IsAssignableFrom (t) && t.Assembly != typeof (object).Assembly;

		static void Fill (object o, int depth) {
			if (o == null || depth > 10) return;
			foreach (var f in Fields (o.GetType ())) {
				var t = f.FieldType;
				var v = f.GetValue (o);
				if (t == typeof (string)) { if (v == null) f.SetValue (o, ""); continue; }
				if (t.IsArray) { if (v == null) f.SetValue (o, v = Array.CreateInstance (t.GetElementType (), 0)); }
				else if (t.IsGenericType && t.GetGenericTypeDefinition () == typeof (List<>)) { if (v == null) f.SetValue (o, v = Activator.CreateInstance (t)); }
				else if (Plain (t)) { if (v == null) f.SetValue (o, v = Activator.CreateInstance (t, true)); Fill (v, depth + 1); continue; }
				else continue;
				foreach (var x in (System.Collections.IEnumerable)v) if (x != null && Plain (x.GetType ())) Fill (x, depth + 1);
			}
		}
	}
}
