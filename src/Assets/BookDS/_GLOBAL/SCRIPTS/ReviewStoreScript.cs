/*
 * Plays the open-menu sound, opens the app's store page through a market: URI, and closes the
 * dialog.
 */
using UnityEngine;

public class ReviewStoreScript : MonoBehaviour {
	public void OnYes(){
		SoundManager.Instance.PlaySE(define.SoundOpenMenu, 1f);
		Application.OpenURL("market://details?id=com.example.playroom");
		Destroy(gameObject);
	}
}
