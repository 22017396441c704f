// Stand-in for Unity's Input and KeyCode (the host and tests set the pointer, the tilt and key presses).
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32 }

	public static class Input {
		public static Vector3 mousePosition { get; set; }
		public static Vector3 acceleration { get; set; }
		static int frames;	// frames ended (Engine.OnFrame) since the last reset
		static readonly Dictionary<KeyCode, int> pressed = new Dictionary<KeyCode, int> ();

		static Input () {
			Engine.OnFrame += () => frames++;
			Engine.OnReset += () => { frames = 0; pressed.Clear (); mousePosition = Vector3.zero; acceleration = Vector3.zero; };
		}

		/// <summary>Not in Unity: the host's key press; GetKeyDown is true during the next frame.</summary>
		public static void PressKey (KeyCode key) { pressed[key] = frames; }

		public static bool GetKeyDown (KeyCode key) => pressed.TryGetValue (key, out int f) && f == frames;
		public static bool GetKeyDown (string name) => Enum.TryParse (name, true, out KeyCode k) && GetKeyDown (k);
	}
}
