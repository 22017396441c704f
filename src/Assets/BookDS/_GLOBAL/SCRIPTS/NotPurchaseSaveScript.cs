/*
 * Two-button dialog: the shop button plays the open-menu sound and asks the TitleManager on
 * "Manager" to show the shop, while the other only plays the common sound; both destroy the
 * dialog.
 */
using UnityEngine;

public class NotPurchaseSaveScript : MonoBehaviour {
	public void OnShop() {
		SoundManager.Instance.PlaySE(define.SoundOpenMenu, 1f);
		GameObject.Find("Manager").GetComponent<TitleManager>().DisplayShop();
		Destroy(gameObject);
	}

	public void OnNo() {
		SoundManager.Instance.PlaySE(define.SoundMenuCommon, 1f);
		Destroy(gameObject);
	}
}
