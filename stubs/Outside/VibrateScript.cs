// Stand-in for the Android vibrator plug-in bridge (VibrateScript.vibrate): recorded as "vibrate".
using UnityEngine;

public class VibrateScript : MonoBehaviour {
	public static void vibrate (long milliseconds) {
		Engine.Record ("vibrate", milliseconds + "ms");
	}
}
