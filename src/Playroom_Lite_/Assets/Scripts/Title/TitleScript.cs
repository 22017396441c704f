/*
 * Handles the title menu. Most buttons play the menu sound and then add a popup prefab as a child
 * of this object. Start picks one of two promotion banners, and OnPromo opens the page that
 * matches that choice.
 */
using UnityEngine;

public class TitleScript : MonoBehaviour {

	int promoNo;

	void Start () {
		SetPromoBtn ();
	}
	public void OnPotalSite(){
		SoundManager.Instance.PlaySE (define.SoundMenuCommon, 1f);
		Application.OpenURL ("https://portal.example/portal/public/index/?from=playroom");
	}

	public void OnConfig(){
		SoundManager.Instance.PlaySE (define.SoundMenuCommon, 1f);
		GameObject obj = (GameObject)Instantiate (Resources.Load("Prefabs/UI/ConfigPop"),Vector3.zero,Quaternion.identity);
		obj.transform.SetParent(transform, false);
		obj.name = "ConfigPop";
		// The guard prefab is added as a child of the config popup, so it is removed together with
		// that popup.
		GameObject obj1 = (GameObject)Instantiate (Resources.Load("Prefabs/Title/ConfigGard"),Vector3.zero,Quaternion.identity);
		obj1.transform.SetParent(obj.transform, false);
		obj1.name = "ConfigGard";
	}

	public void OnNewGame(){
		SoundManager.Instance.PlaySE (define.SoundMenuCommon, 1f);
		GameObject obj = (GameObject)Instantiate (Resources.Load("Prefabs/Title/NewGamePop"),Vector3.zero,Quaternion.identity);
		obj.transform.SetParent(transform, false);
		obj.name = "NewGamePop";
	}

	public void OnSaveLoad(){
		SoundManager.Instance.PlaySE (define.SoundMenuCommon, 1f);
		GameObject obj;
		// Players with IsPurchaseAds get the save-data load popup; all others get the
		// not-purchased popup instead.
		if (GameData.Instance.IsPurchaseAds) {
			obj = (GameObject)Instantiate (Resources.Load ("Prefabs/Title/SavedataLoadPop"), Vector3.zero, Quaternion.identity);
			obj.name = "SavedataLoadPop";
		} else {
			obj = (GameObject)Instantiate (Resources.Load ("Prefabs/Title/NotPurchaseSavePop"), Vector3.zero, Quaternion.identity);
			obj.name = "NotPurchaseSavePop";
		}
		obj.transform.SetParent(transform, false);
	}

	public void OnAchievements(){
		GameObject.Find ("GameData").GetComponent<AchievementManager>().ShowAchievements();
	}
	public void OnSNS(){
		SoundManager.Instance.PlaySE (define.SoundMenuCommon, 1f);
		GameObject obj = (GameObject)Instantiate (Resources.Load("Prefabs/Title/SNSPop"),Vector3.zero,Quaternion.identity);
		obj.transform.SetParent(transform, false);
		obj.name = "SNSPop";
	}

	void SetPromoBtn(){
		// The integer Range excludes its upper bound, so promoNo is 0 or 1. That value picks both
		// the banner sprite name and the page OnPromo opens.
		promoNo = Random.Range (0, 2);
		SetAtlasSprite.SetSprite (transform.FindChild("Promo/GraphicCast").gameObject, "UI/TitleAtlas1", "banner_promotion_"+promoNo);

	}
	public void OnPromo(){
		if (promoNo==0) {
			Application.OpenURL ("https://twitter.com/example_account");
		}else{
			Application.OpenURL("http://games.example/shadowless/hp/prod/index.html");
		}
	}
}
