// Stand-in for Unity's engine: reads the object-tree files (.prefab, .scene) that stand in for Unity's serialized scenes and prefabs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine {
	/// <summary>
	/// One object a line: "Root/Child: Comp1 Comp2(field=value, other=\"a, b\") !inactive".
	/// Builds the objects outside the scene (no life cycle); references are set after every object exists.
	/// </summary>
	internal static class TreeFile {
		internal static List<GameObject> Build (string text, string file, List<GameObject> order) {
			var objs = new Dictionary<string, GameObject> ();
			var roots = new List<GameObject> ();
			var sets = new List<(Component c, string member, string value)> ();
			order = order ?? new List<GameObject> ();

			GameObject Get (string path) {
				if (objs.TryGetValue (path, out var g)) return g;
				int i = path.LastIndexOf ('/');
				g = new GameObject (path.Substring (i + 1), false);
				if (i < 0) roots.Add (g);
				else {
					var p = Get (path.Substring (0, i)).transform;
					g.transform.parentT = p;
					p.children.Add (g.transform);
				}
				order.Add (g);
				return objs[path] = g;
			}

			foreach (var raw in text.Split ('\n')) {
				var line = raw.Trim ();
				if (line == "" || line[0] == '#') continue;
				int colon = line.IndexOf (':');
				var go = Get (string.Join ("/", (colon < 0 ? line : line.Substring (0, colon)).Split ('/').Select (s => s.Trim ())));
				if (colon < 0) continue;
				foreach (var tok in Split (line.Substring (colon + 1), ' ')) {
					if (tok == "!inactive") { go.activeSelf = false; continue; }
					int p = tok.IndexOf ('(');
					string tn = p < 0 ? tok : tok.Substring (0, p);
					Component c;
					if (tn == "Transform" || tn == "RectTransform") c = go.transform;
					else {
						var t = FindType (tn, typeof (Component));
						if (t == null) { Console.Error.WriteLine (file + ": no component type " + tn); continue; }
						c = go.AddComponent (t);
					}
					if (p >= 0)
						foreach (var a in Split (tok.Substring (p + 1, tok.LastIndexOf (')') - p - 1), ',')) {
							int eq = a.IndexOf ('=');
							if (eq < 0) { Console.Error.WriteLine (file + ": bad value " + a); continue; }
							sets.Add ((c, a.Substring (0, eq).Trim (), Unquote (a.Substring (eq + 1).Trim ())));
						}
				}
			}

			foreach (var (c, member, value) in sets) {
				try { Assign (c, member, value, objs); } catch (Exception e) { Console.Error.WriteLine (file + ": " + c.GetType ().Name + "." + member + "=" + value + ": " + e.Message); }
			}
			return roots;
		}

		/// <summary>Splits at a separator outside quotes and parentheses.</summary>
		static List<string> Split (string s, char sep) {
			var r = new List<string> ();
			var cur = new StringBuilder ();
			int depth = 0;
			bool quoted = false;
			for (int i = 0; i < s.Length; i++) {
				char ch = s[i];
				if (quoted && ch == '\\' && i + 1 < s.Length) { cur.Append (ch).Append (s[++i]); continue; }
				if (ch == '"') quoted = !quoted;
				else if (!quoted && ch == '(') depth++;
				else if (!quoted && ch == ')') depth--;
				else if (!quoted && depth == 0 && ch == sep) { if (cur.ToString ().Trim () != "") r.Add (cur.ToString ().Trim ()); cur.Clear (); continue; }
				cur.Append (ch);
			}
			if (cur.ToString ().Trim () != "") r.Add (cur.ToString ().Trim ());
			return r;
		}

		static string Unquote (string v) {
			if (v.Length < 2 || v[0] != '"' || v[v.Length - 1] != '"') return v;
			var sb = new StringBuilder ();
			for (int i = 1; i < v.Length - 1; i++) {
				if (v[i] == '\\' && i + 1 < v.Length - 1) { char n = v[++i]; sb.Append (n == 'n' ? '\n' : n); }
				else sb.Append (v[i]);
			}
			return sb.ToString ();
		}

		static void Assign (Component c, string member, string value, Dictionary<string, GameObject> objs) {
			const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (var t = c.GetType (); t != null; t = t.BaseType) {
				var f = t.GetField (member, all);
				if (f != null) { f.SetValue (c, Parse (value, f.FieldType, objs)); return; }
				var p = t.GetProperty (member, all);
				if (p != null && p.GetSetMethod (true) != null) { p.SetValue (c, Parse (value, p.PropertyType, objs)); return; }
			}
			throw new MissingMemberException ("no field or settable property");
		}

		static object Parse (string s, Type t, Dictionary<string, GameObject> objs) {
			if (t == typeof (string)) return s;
			if (t.IsEnum) return Enum.Parse (t, s, true);
			if (t == typeof (bool)) return bool.Parse (s);
			if (t.IsPrimitive || t == typeof (decimal)) return Convert.ChangeType (s, t, CultureInfo.InvariantCulture);
			if (t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition () == typeof (List<>)) {
				var et = t.IsArray ? t.GetElementType () : t.GetGenericArguments ()[0];
				var items = Split (s, ',').Select (x => Parse (Unquote (x), et, objs)).ToList ();
				if (!t.IsArray) { var l = (IList)Activator.CreateInstance (t); foreach (var x in items) l.Add (x); return l; }
				var a = Array.CreateInstance (et, items.Count);
				for (int i = 0; i < items.Count; i++) a.SetValue (items[i], i);
				return a;
			}
			if (t == typeof (GameObject) || typeof (Component).IsAssignableFrom (t)) {
				var key = string.Join ("/", s.Split ('/').Select (x => x.Trim ()));
				if (!objs.TryGetValue (key, out var g)) throw new ArgumentException ("no object " + s + " in the file");
				return t == typeof (GameObject) ? g : g.GetComponent (t) ?? throw new ArgumentException ("no " + t.Name + " on " + s);
			}
			if (typeof (Events.UnityEventBase).IsAssignableFrom (t)) {	// "PATH:Component.Method ARG; PATH2:GameObject.SetActive false"
				var e = (Events.UnityEventBase)Activator.CreateInstance (t);
				foreach (var call in s.Split (';').Select (x => x.Trim ()).Where (x => x != "")) {
					int colon = call.IndexOf (':'), dot = call.IndexOf ('.', colon), space = call.IndexOf (' ', dot);
					e.persistentCalls.Add (new Events.PersistentCall {
						target = (GameObject)Parse (call.Substring (0, colon), typeof (GameObject), objs),
						component = call.Substring (colon + 1, dot - colon - 1),
						method = space < 0 ? call.Substring (dot + 1) : call.Substring (dot + 1, space - dot - 1),
						argument = space < 0 ? null : call.Substring (space + 1)
					});
				}
				return e;
			}
			if (typeof (Object).IsAssignableFrom (t)) return Resources.Placeholder (t, s, null);
			if (t.IsValueType) {
				var n = s.Split (',').Select (x => float.Parse (x.Trim (), CultureInfo.InvariantCulture)).ToList ();
				if (t.Name == "Color" && n.Count == 3) n.Add (1f);
				var ctor = t.GetConstructors ().Where (k => k.GetParameters ().All (q => q.ParameterType == typeof (float)) && k.GetParameters ().Length >= n.Count)
					.OrderBy (k => k.GetParameters ().Length).First ();
				while (n.Count < ctor.GetParameters ().Length) n.Add (0f);
				return ctor.Invoke (n.Cast<object> ().ToArray ());
			}
			throw new NotSupportedException ("values of type " + t.Name);
		}

		static readonly Dictionary<(string, Type), Type> types = new Dictionary<(string, Type), Type> ();

		/// <summary>A class by simple name in any loaded assembly (Assembly-CSharp first, loaded if needed).</summary>
		internal static Type FindType (string name, Type baseType) {
			if (types.TryGetValue ((name, baseType), out var found)) return found;
			try { Assembly.Load ("Assembly-CSharp"); } catch { }
			foreach (var a in AppDomain.CurrentDomain.GetAssemblies ().OrderBy (a => a.GetName ().Name == "Assembly-CSharp" ? 0 : 1)) {
				Type[] ts;
				try { ts = a.GetTypes (); } catch (ReflectionTypeLoadException e) { ts = e.Types.Where (x => x != null).ToArray (); }
				found = ts.FirstOrDefault (x => x.Name == name && !x.IsAbstract && baseType.IsAssignableFrom (x));
				if (found != null) break;
			}
			return types[(name, baseType)] = found;
		}
	}
}
