// The example host: Unity's part of starting the game. Loads a scene, steps frames and reads
// one command a line from standard input (see the commands below), printing what the
// stand-ins record (sounds, URLs, shares, vibration, analytics, ads, store, achievements, scenes).
//   dotnet run --project example [-- SceneName] [--save DIR]     (or SAKURA_SAVE_DIR=DIR)
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using TouchScript.Gestures;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

static class Program {
	/// <summary>
	/// Only click, send, tap, press, release, tilt and key run these frames, from the shared step
	/// at the end of Command; drag runs them itself, and wait, show and the help text skip them.
	/// </summary>
	const float AfterCommand = 0.3f;	// seconds of frames after a command so its effect shows

	/// <summary>
	/// The last word other than "--" becomes the scene name. A trailing "--save" with no folder
	/// after it also counts as that word, so "-- --save" tries to load a scene named "--save".
	/// </summary>
	static int Main (string[] args) {
		string scene = "Title";
		string save = Environment.GetEnvironmentVariable ("SAKURA_SAVE_DIR");
		for (int i = 0; i < args.Length; i++) {
			if (args[i] == "--save" && i + 1 < args.Length) save = args[++i];
			else if (args[i] != "--") scene = args[i];
		}
		// With neither the flag nor the variable set, saves go to a folder "save", made absolute
		// against the current directory on the next lines.
		if (string.IsNullOrEmpty (save)) save = "save";
		Console.OutputEncoding = Encoding.UTF8;
		Engine.PrintLogs = true;
		Application.persistentDataPath = Path.GetFullPath (save);
		// The handler is attached before the first scene loads, so records made while that scene
		// starts up are printed too.
		Engine.OnRecord += PrintRecord;
		Console.WriteLine ("save folder: " + Application.persistentDataPath);

		// The first scene gets one second of frames to finish starting before any command is read.
		// Guard keeps a failed load from ending the program, so the command loop still runs.
		Guard (() => { SceneManager.LoadScene (scene); Engine.Run (1f); });
		// Echoing happens only when input is piped from a file, so a transcript shows each command
		// just above its output. Typed input is not echoed.
		bool echo = Console.IsInputRedirected;
		string line;
		// The loop ends at end of input or on "quit". Blank lines and lines starting with "#" are
		// skipped before any echo.
		while ((line = Console.ReadLine ()) != null) {
			line = line.Trim ();
			if (line.Length == 0 || line.StartsWith ("#")) continue;
			if (echo) Console.WriteLine ("> " + line);
			if (line == "quit") break;
			Guard (() => Command (line));
		}
		return 0;
	}

	/// <summary>
	/// Any exception from a command is printed whole and the loop goes on. For example, "wait" with
	/// no number throws "missing number" from Number, and "key" with no name throws an index error.
	/// </summary>
	static void Guard (Action action) {
		try { action (); } catch (Exception e) { Console.WriteLine ("error: " + e); }
	}

	// Engine records are "kind: text"; printed as "[kind] text", one line each.
	static void PrintRecord (string record) {
		record = record.Replace ("\n", "\\n");
		int c = record.IndexOf (": ", StringComparison.Ordinal);
		// Only the first ": " splits the record. "se: click" prints as "[se] click", and a record
		// with no ": " prints whole inside brackets.
		Console.WriteLine (c < 0 ? "[" + record + "]" : "[" + record.Substring (0, c) + "] " + record.Substring (c + 2));
	}

	static void Command (string line) {
		// w[0] always exists here because Main drops empty lines after trimming.
		string[] w = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
		// rest keeps the spaces inside the text after the command word, so click, tap, press,
		// release and show can take paths such as "CameraObject/Main Camera".
		string rest = line.Substring (w[0].Length).Trim ();
		switch (w[0]) {
		case "wait":
			// Numbers use the invariant culture, so "0.5" parses the same on any locale.
			Engine.Run (Number (w, 1));
			Console.WriteLine ($"waited {Number (w, 1).ToString (CultureInfo.InvariantCulture)} s (scene {SceneManager.GetActiveScene ().name})");
			return;
		case "click": {
			GameObject go = Find (rest);
			if (go == null) return;
			// Only one component that handles clicks is called, even if the object has several.
			// The Toggle state is read after the click, so it shows the new value.
			IPointerClickHandler click = go.GetComponent<IPointerClickHandler> ();
			if (click == null) { Console.WriteLine ("no Button or Toggle on " + rest); return; }
			click.OnPointerClick (new PointerEventData ());
			Toggle toggle = go.GetComponent<Toggle> ();
			Console.WriteLine ("clicked " + rest + (toggle == null ? "" : toggle.isOn ? " (on)" : " (off)"));
			break;
		}
		case "send": Send (w); break;
		case "tap": {
			GameObject go = Find (rest);
			if (go == null) return;
			TapGesture tap = go.GetComponent<TapGesture> ();
			if (tap == null) { Console.WriteLine ("no TapGesture on " + rest); return; }
			tap.Tap ();
			Console.WriteLine ("tapped " + rest);
			break;
		}
		case "press":
		case "release": Pointer (rest, w[0] == "press"); break;
		case "drag":
			// The drag goes from (X1, Y1) to (X2, Y2). The camera angle is read only after the
			// frames have run, and "0.#" prints 90 as "90" and 12.34 as "12.3".
			IT_Gesture.Drag (new Vector2 (Number (w, 1), Number (w, 2)), new Vector2 (Number (w, 3), Number (w, 4)));
			Engine.Run (AfterCommand);
			GameObject cam = GameObject.Find ("CameraObject");
			Console.WriteLine ("dragged" + (cam == null ? "" : "; CameraObject y " + cam.transform.eulerAngles.y.ToString ("0.#", CultureInfo.InvariantCulture)));
			// return, not break, because frames already ran just above. A break would run
			// AfterCommand a second time.
			return;
		case "tilt":
			// Only x is taken from the command; y and z are always set to zero.
			Input.acceleration = new Vector3 (Number (w, 1), 0, 0);
			Console.WriteLine ("tilt " + Input.acceleration.x.ToString (CultureInfo.InvariantCulture));
			break;
		case "key":
			// Enum.Parse is case-sensitive here, so "space" throws while "Space" works. Guard
			// prints the error.
			Input.PressKey ((KeyCode)Enum.Parse (typeof (KeyCode), w[1]));
			Console.WriteLine ("key " + w[1]);
			break;
		case "show": Show (rest); return;
		default:
			Console.WriteLine ("commands: wait S | click PATH | send PATH METHOD [ARG] | tap PATH | press PATH | release PATH | drag X1 Y1 X2 Y2 | tilt X | key NAME | show [PATH] | quit");
			return;
		}
		// Click, tap, press and release return early when their object or component is missing, so
		// a failed command runs no frames.
		Engine.Run (AfterCommand);
	}

	/// <summary>
	/// Index i counts the command word. For "drag 1 2 3 4", index 1 is "1" and index 4 is "4". A
	/// word that is not a number throws FormatException.
	/// </summary>
	static float Number (string[] w, int i) {
		if (i >= w.Length) throw new ArgumentException ("missing number");
		return float.Parse (w[i], CultureInfo.InvariantCulture);
	}

	// PATH may contain spaces ("CameraObject/Main Camera"): METHOD is the first word after the
	// longest prefix naming an object. `send PATH SetActive true|false` is a button bound to
	// GameObject.SetActive (the object may be inactive).
	static void Send (string[] w) {
		if (w.Length < 3) { Console.WriteLine ("usage: send PATH METHOD [ARG]"); return; }
		// Longer paths are tried first. For "send Canvas/A B OnClick 3", n = 4 tries path
		// "Canvas/A B OnClick" with method "3". n = 3 then tries path "Canvas/A B" with method
		// "OnClick" and argument "3". An object whose name matches the longer path wins.
		for (int n = w.Length - 1; n >= 2; n--) {
			// This joins words 1 through n−1, which are everything between "send" and the
			// candidate method.
			string path = string.Join (" ", w, 1, n - 1);
			bool setActive = w[n] == "SetActive";
			// GameObject.Find skips inactive objects, so SetActive searches with FindAny instead;
			// that way "send PATH SetActive true" can turn a hidden object back on.
			GameObject go = setActive ? FindAny (path) : GameObject.Find (path);
			if (go == null) continue;
			// Every word after the method joins into one argument, so the argument may itself
			// contain spaces.
			string arg = n + 1 < w.Length ? string.Join (" ", w, n + 1, w.Length - n - 1) : null;
			if (setActive) {
				// With no argument the object is set active. bool.Parse accepts only true or false
				// in any letter case; anything else throws.
				go.SetActive (arg == null || bool.Parse (arg));
				Console.WriteLine ($"{path}: active {go.activeSelf.ToString ().ToLower ()}");
			} else {
				if (arg == null) go.SendMessage (w[n]);
				else go.SendMessage (w[n], Arg (arg));
				Console.WriteLine ($"sent {w[n]}{(arg == null ? "" : "(" + arg + ")")} to {path}");
			}
			return;
		}
		// When no prefix matches, only the first word of the path is printed.
		Console.WriteLine ("no object " + (w.Length > 1 ? w[1] : ""));
	}

	static object Arg (string s) {
		// The order of tries decides the type. "3" becomes an int even when the receiver wants a
		// float, "2.5" becomes a float, "true" becomes a bool, and anything else stays a string.
		if (int.TryParse (s, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) return i;
		if (float.TryParse (s, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) return f;
		if (bool.TryParse (s, out bool b)) return b;
		return s;
	}

	static GameObject Find (string path) {
		// An empty path is reported as a missing object without calling GameObject.Find.
		GameObject go = path.Length == 0 ? null : GameObject.Find (path);
		if (go == null) Console.WriteLine ("no object " + path);
		return go;
	}

	// Also finds inactive objects: a root by name, then Transform.Find under it.
	static GameObject FindAny (string path) {
		int s = path.IndexOf ('/');
		string root = s < 0 ? path : path.Substring (0, s);
		foreach (GameObject r in Roots ()) {
			if (r.name != root) continue;
			Transform t = s < 0 ? r.transform : r.transform.Find (path.Substring (s + 1));
			if (t != null) return t.gameObject;
		}
		return null;
	}

	static IEnumerable<GameObject> Roots () {
		return SceneManager.GetActiveScene ().GetRootGameObjects ();
	}

	static void Pointer (string path, bool down) {
		GameObject go = Find (path);
		if (go == null) return;
		// The event carries the current mouse position, so an earlier drag can change what a
		// handler sees.
		var data = new PointerEventData { position = new Vector2 (Input.mousePosition.x, Input.mousePosition.y) };
		int count = 0;
		// Every component with a matching handler is called, not just the first, and count totals
		// them. "no pointer handler" prints only when none matched.
		foreach (Component c in go.GetComponents<Component> ()) {
			if (down && c is IPointerDownHandler d) { d.OnPointerDown (data); count++; }
			if (!down && c is IPointerUpHandler u) { u.OnPointerUp (data); count++; }
		}
		Console.WriteLine (count == 0 ? $"no pointer handler on {path}" : $"{(down ? "pressed" : "released")} {path}");
	}

	// The active tree: one line per active object, its name, then what its components show.
	static void Show (string path) {
		if (path.Length == 0) {
			// With no path, only active roots are listed. With a path, the named object is listed
			// as the top of its own tree.
			foreach (GameObject r in Roots ()) if (r.activeSelf) ShowTree (r.transform, 0);
			return;
		}
		GameObject go = Find (path);
		if (go != null) ShowTree (go.transform, 0);
	}

	static void ShowTree (Transform t, int depth) {
		// Each level of depth indents by two spaces.
		var sb = new StringBuilder ().Append (' ', depth * 2).Append (t.name);
		Text text = t.GetComponent<Text> ();
		if (text != null) sb.Append (" \"").Append ((text.text ?? "").Replace ("\n", "\\n")).Append ('"');
		Image image = t.GetComponent<Image> ();
		// A disabled Image is left out, and so is the mark on a Button that is not interactable. A
		// Toggle always shows its state.
		if (image != null && image.enabled) sb.Append (image.sprite != null ? " [img " + image.sprite.name + "]" : " [img]");
		Button button = t.GetComponent<Button> ();
		if (button != null && button.interactable) sb.Append (" (button)");
		Toggle toggle = t.GetComponent<Toggle> ();
		if (toggle != null) sb.Append (toggle.isOn ? " (on)" : " (off)");
		Console.WriteLine (sb.ToString ());
		// An inactive child is skipped together with everything beneath it, so only the active
		// tree is printed.
		foreach (Transform child in t) if (child.gameObject.activeSelf) ShowTree (child, depth + 1);
	}
}
