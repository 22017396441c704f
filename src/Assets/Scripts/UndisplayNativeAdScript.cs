using UnityEngine;

/// <summary>
/// Calls UndisplayNative on the GameData object's script when this object starts.
/// </summary>
public class UndisplayNativeAdScript : MonoBehaviour {

	// Use this for initialization
	void Start () {

		// ネイティブ消去
		GameObject.Find ("GameData").GetComponent<AdfrikunScript> ().UndisplayNative ();
	}
	
}
