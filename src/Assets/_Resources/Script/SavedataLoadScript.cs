/*
 * Loads the save slot, continues through TitleManager only if that load succeeds, and destroys
 * this object either way.
 */
using UnityEngine;

public class SavedataLoadScript : MonoBehaviour {

	/// <summary>
	/// スロットのセーブデータを読み込んで続きから
	/// </summary>
	public void OnYes()
	{
		if (GameData.Instance.LoadSlot ()) {
			GameObject.Find ("Manager").GetComponent<TitleManager> ().OnStartContinue ();
		}
		Destroy (gameObject);
	}
}
