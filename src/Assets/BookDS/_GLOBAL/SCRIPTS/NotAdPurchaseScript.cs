/*
 * Confirmation dialog for the "detective_not_ad" product, backed by the Android purchase
 * inventory. Yes and restore both check ownership, and an owned product makes the HintScript on
 * UICanvas/HintPop switch to ad-free status. Otherwise, yes hides both popups and starts a
 * purchase, while restore shows NoPurchasePop.
 */
using UnityEngine;

public class NotAdPurchaseScript : MonoBehaviour {
	[SerializeField]
	private GameObject MainPop;
	[SerializeField]
	private GameObject NoPurchasePop;

	public void OnYes(){
		// Destroy takes effect only at the end of the frame, so the rest of this method still runs
		// and can still reach MainPop and NoPurchasePop.
		Destroy(gameObject);
		if( AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased( "detective_not_ad") ) {//購入している 
			GameObject.Find( "UICanvas/HintPop").GetComponent<HintScript>().SetClientStatusNotAd();
			MainPop.SetActive(false);
			NoPurchasePop.SetActive(false);
		}else{//購入したことがない
			MainPop.SetActive(false);
			NoPurchasePop.SetActive(false);
			GameObject.Find( "UICanvas/HintPop").GetComponent<HintScript>().StartPurchase("detective_not_ad");
		}
	}
	public void OnNo(){
		Destroy(gameObject);
	}
	public void Close(){
		GameObject.Find( "UICanvas/HintPop").GetComponent<HintScript>().OnClose();
		Destroy(gameObject);
	}
	public void OnRestore(){
		if (AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased("detective_not_ad")) {
			 GameObject.Find( "UICanvas/HintPop").GetComponent<HintScript>().SetClientStatusNotAd();
			MainPop.SetActive(false);
			NoPurchasePop.SetActive(false);
		} else {
			NotRestoreData ();
		}
	}

	/// <summary>
	/// Unlike OnYes, OnNo and Close, this leaves the dialog object alive and swaps the main popup
	/// for the not-purchased popup.
	/// </summary>
	public void NotRestoreData(){
		MainPop.SetActive(false);
		NoPurchasePop.SetActive(true);
	}
}
