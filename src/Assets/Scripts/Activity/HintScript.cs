/*
 * Drives a hint popup. On start it builds one title entry for each hint allowed by the current
 * place, scene, event flags and clear progress, and it connects to the Android billing store.
 * Tapping a title goes through HintTitleScript back into DisplayHintContents for unlocked hints or
 * DisplayMagatamaConfirmationPop for locked ones, and the shared selectNo field remembers which
 * hint is in play until it is unlocked, shown or closed. The shop path turns a button index into a
 * product ID, buys it, sends the receipt to the server and applies the item count the server
 * reports. Static billing callbacks remove themselves on their first call and write prices into
 * the shop, which they find by name under the canvas.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using System.Collections;
using DG.Tweening;

public class HintScript : MonoBehaviour {
	[SerializeField]
	private GameObject HintListObj;
	[SerializeField]
	private GameObject HintContentsObj;
	[SerializeField]
	private GameObject ShopObj;
	[SerializeField]
	private GameObject MagatamaPop;
	[SerializeField]
	private GameObject MagatamaPopText;
	[SerializeField]
	private GameObject MagatamaPopSelectBtn;
	[SerializeField]
	private GameObject MagatamaPopShopBtn;
	[SerializeField]
	private GameObject Ads;

	/// <summary>
	/// Key of the hint picked last. The unlock, close and analytics steps read it, so
	/// DisplayHintContents or DisplayMagatamaConfirmationPop must run before them.
	/// </summary>
	private string selectNo;
	/// <summary>
	/// A successful billing result is sent to the server only while this is false;
	/// CreatePurchaseDataSuccess sets it back to false.
	/// </summary>
	private bool isPurchase;
	/// <summary>
	/// Store product IDs. The number in each name matches the count AddPayMagatama credits in
	/// CreatePurchaseDataSuccess, and OnPurchase maps button indexes 1 to 5 to them in this order.
	/// </summary>
	private const string Magatama5 = "detective_candy_5";
	private const string Magatama11 = "detective_candy_11";
	private const string Magatama18 = "detective_candy_18";
	private const string Magatama28 = "detective_candy_28";
	private const string Magatama40 = "detective_candy_40";
	/// <summary>
	/// Ad-removal product; unlike the others it is never consumed here, so the store keeps it as
	/// owned.
	/// </summary>
	private const string NotAd = "detective_not_ad";

	void Start () {
		DisplayHint();
		// Subscribing before LoadStore lets the setup result, which starts price retrieval, reach
		// OnBillingConnected.
		AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected;
		string publicKey = AndroidNativeSettings.Instance.base64EncodedPublicKey;
		AndroidInAppPurchaseManager.Instance.LoadStore(publicKey);
		if (GameData.Instance.IsDisplayAds == true) {
			Ads.GetComponent<Button>().interactable = true;
		} else {
			Ads.GetComponent<Button>().interactable = false;
		}
	}

	/// <summary>
	/// Opens the device mail client with a prefilled inquiry. The body starts with blank lines for
	/// the user's text and ends with the stored user_id and platform, so support can identify the
	/// account.
	/// </summary>
	public void OnMail() {
		//メール起動
		string ua = "Android";
		string body = "\n\n\n\n\n\n\n\n\n\n\n\n"
			+ "※下記はユーザー様の情報を確認する為に利用しております。\n"
			+ "絶対に変更しないで下さい。\n"
			+ "----\n"
			+ "ID:" + PlayerPrefs.GetString("user_id") + "\n"
			+ "UA:" + ua + "\n"
			+ "----";
		// Each part is escaped on its own so that newlines and Japanese text survive inside the
		// mailto query.
		string mailto = string.Format("mailto:{0}?subject={1}&body={2}", 
                    WWW.EscapeURL("contact@support.example"),
                    WWW.EscapeURL("サクラタンテイブお問い合わせ"),
                    WWW.EscapeURL(body));
		Application.OpenURL(mailto);
	}

	public void OnMovie() {
		GameObject.Find("GAv3").GetComponent<AnalyticsManager>().SendAdsPlay("Hint");
		// The button is disabled before the ad starts so it cannot be pressed twice; in this class
		// only Start enables it again.
		Ads.GetComponent<Button>().interactable = false;
		GameObject.Find("GameData").GetComponent<AdfrikunScript>().OnMovieBtn();
	}

	/// <summary>
	/// A hint is listed only if every check passes: its place is the current place or empty, its
	/// scene list is empty or holds the current scene, none of its conditionFlgInNothing flags is
	/// set, all of its conditionFlg flags are set, and for numeric keys hint 63 needs the best
	/// ending while hints 50 and up need at least one clear. For example, key "52" with ClearCount
	/// 0 is skipped, while key "63" ignores ClearCount.
	/// </summary>
	private void DisplayHint() {
		Dictionary<string, HintData.Param> HintDic = GameData.Instance.GetHintDic();
		int displayCount = 0;
		foreach (string key in HintDic.Keys){
			if (GameData.Instance.GetNowPlaceKey().Equals(HintDic[key].place) || HintDic[key].place.Equals(string.Empty)) {
				if (HintDic[key].sceneArray.Length != 0) {
					List<string> sceneList = new List<string>();
					sceneList.AddRange(HintDic[key].sceneArray);
					if (!sceneList.Contains(GameData.Instance.SceneString)) {
						continue;
					}
				}
				// Comma-separated flags that must all be unset; any one that is set hides the
				// hint.
				if (string.Empty != HintDic[key].conditionFlgInNothing) {
					string[] conditionFlgArray = HintDic[key].conditionFlgInNothing.Split(',');
					bool isFlg = true;
					for (int i = 0; i < conditionFlgArray.Length; ++i) {
						if (GameData.Instance.GetEventFlg(conditionFlgArray[i])) {
							isFlg = false;
						}
					}
					if (!isFlg) {
						continue;
					}
				}
				// Comma-separated flags that must all be set; each missing one is logged before
				// the hint is skipped.
				if (string.Empty != HintDic[key].conditionFlg) {
					string[] conditionFlgArray = HintDic[key].conditionFlg.Split(',');
					bool isFlg = true;
					for (int j = 0; j < conditionFlgArray.Length; ++j) {
						if (!GameData.Instance.GetEventFlg(conditionFlgArray[j])) {
							Debug.Log("flg:" + conditionFlgArray[j]);
							isFlg = false;
						}
					}
					if (!isFlg) {
						continue;
					}
				}
				int hintNo;
				// Keys that are not numbers skip the progress checks entirely.
				if(Int32.TryParse(key, out hintNo)) {
					if (63 == hintNo) {
						if (!GameData.Instance.GetBestEndFlg()) {
							continue;
						}
					} else if (50 <= hintNo && GameData.Instance.ClearCount < 1) {
						continue;
					}
				}

				//表示
				GameObject prefab = Instantiate(Resources.Load ("Prefabs/UI/HintTitle"), Vector3.zero, Quaternion.identity) as GameObject;
				// The entry is named after its key so OnCloseHintContents can find it again by
				// path; setting No also draws its title and lock state.
				prefab.transform.SetParent(transform.FindChild("List/HintList/Content"), false);
				prefab.name = key;
				prefab.GetComponent<HintTitleScript>().No = key;
				displayCount++;
			}
		}
	}

	/// <summary>
	/// Swaps the list for the text panel and stores no so that closing can refresh that entry.
	/// </summary>
	public void DisplayHintContents(string no) {
		selectNo = no;
		HintListObj.SetActive(false);
		HintContentsObj.SetActive(true);
		HintContentsObj.transform.FindChild("Text").GetComponent<Text>().text = GameData.Instance.GetHintContent(no);
	}

	/// <summary>
	/// If the cost text parses and is more than the player's total, only the shop button shows;
	/// otherwise the confirm text and select button show. For example, cost "3" with 2 owned leads
	/// to the shop. If the cost does not parse, the buttons keep their last state.
	/// </summary>
	public void DisplayMagatamaConfirmationPop(string no) {
		selectNo = no;
		//ポップ表示
		DisplayMagatamaPopAnimation();
		HintListObj.SetActive(false);
		MagatamaPop.transform.FindChild("PopText/Count").GetComponent<Text>().text = "×" + GameData.Instance.GetHintMagatama(no);
		int magatamaCount;
		if(Int32.TryParse(GameData.Instance.GetHintMagatama(no), out magatamaCount)) {
			if (GameData.Instance.GetAllMagatama() < magatamaCount) {
				MagatamaPopText.SetActive(false);
				MagatamaPopSelectBtn.SetActive(false);
				MagatamaPopShopBtn.SetActive(true);
			} else {
				MagatamaPopText.SetActive(true);
				MagatamaPopSelectBtn.SetActive(true);
				MagatamaPopShopBtn.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Restores the default button set so the next dialog starts from the affordable layout.
	/// </summary>
	public void OnReduceMagatamaBack() {
		SoundManager.Instance.PlaySE(define.SoundMenuCommon, 1.0f);
		MagatamaPopText.SetActive(true);
		MagatamaPopSelectBtn.SetActive(true);
		MagatamaPopShopBtn.SetActive(false);
		MagatamaPop.SetActive(false);
		HintListObj.SetActive(true);
	}

	/// <summary>
	/// On confirm it spends the cost, marks the hint as released and opens it; if the cost string
	/// does not parse, nothing is spent or released.
	/// </summary>
	public void OnMagatamaReleaseSelectBtn(bool isOK) {
		MagatamaPop.SetActive(false);
		if (isOK) {
			SoundManager.Instance.PlaySE(define.SoundOpenMenu, 1.0f);
			GameObject.Find("GAv3").GetComponent<AnalyticsManager>().SendMagatamaEvent(selectNo);
			int hintMagatama;
			if(Int32.TryParse(GameData.Instance.GetHintMagatama(selectNo), out hintMagatama)) {
				GameData.Instance.ReduceMagatama(hintMagatama);
				GameData.Instance.SetHintRelease(selectNo);
				DisplayHintContents(selectNo);
			}
		} else {
			SoundManager.Instance.PlaySE(define.SoundMenuCommon, 1.0f);
			HintListObj.SetActive(true);
		}
	}

	public void OnCloseHintContents() {
		SoundManager.Instance.PlaySE(define.SoundMenuCommon, 1.0f);
		HintListObj.SetActive(true);
		// Redraws the entry just read so it shows the opened look.
		HintListObj.transform.FindChild("HintList/Content/" + selectNo).GetComponent<HintTitleScript>().SetHintInfo();
		HintContentsObj.SetActive(false);
	}

	/// <summary>
	/// The buttons start off screen at -490 and 490 and slide to -132 and 132 over 0.2 seconds once
	/// the pop is active, snapping to whole units.
	/// </summary>
	private void DisplayMagatamaPopAnimation() {
		MagatamaPop.transform.FindChild("MagatamaSelectBtn/YES").SetLocalPositionX(-490.0f);
		MagatamaPop.transform.FindChild("MagatamaSelectBtn/NO").SetLocalPositionX(490.0f);
		MagatamaPop.SetActive(true);
		MagatamaPop.transform.FindChild("MagatamaSelectBtn/YES").DOLocalMoveX(-132.0f, 0.2f, true);
		MagatamaPop.transform.FindChild("MagatamaSelectBtn/NO").DOLocalMoveX(132.0f, 0.2f, true);
	}

	public void OnShop() {
		SoundManager.Instance.PlaySE(define.SoundMenuCommon, 1.0f);
		HintListObj.SetActive(false);
		ShopObj.SetActive(true);
		MagatamaPopShopBtn.SetActive(false);
		MagatamaPop.SetActive(false);
		// Once ads have been bought, the ad-removal row is destroyed so it cannot be bought again.
		if (GameData.Instance.IsPurchaseAds == true) {
			Debug.Log("DELETE");
			Destroy(ShopObj.transform.FindChild("Scroll/Viewport/Content/Ad").gameObject);
		}
	}

	public void OnCloseShop() {
		SoundManager.Instance.PlaySE(define.SoundMenuCommon, 1.0f);
		String no = GlobalObject.getInstance().StringParam;
		// When a title-screen prefab exists the whole popup is destroyed instead of going back to
		// the list.
		if (null != GameObject.Find("UICanvas/TitlePrefab")) {
			Destroy(gameObject);
		} else {
			HintListObj.SetActive(true);
			ShopObj.SetActive(false);
		}
	}

	public void OnClose() {
		if (null != GameObject.Find("UICanvas/TitlePrefab")) {
			Destroy(gameObject);
		} else {
			// Outside the title screen, UIManager closes the popup.
			GameObject.Find("UICanvas").GetComponent<UIManager>().ClosePopup(true);
		}
	}

	/// <summary>
	/// Server reply after a receipt upload. On OK it credits the count for item_type or applies ad
	/// removal, then overwrites the stored paid count with the server's magatama value when they
	/// differ, so the server count wins. For example, a local paid count of 12 and a server value
	/// "17" give SetPayMagatama(17). Int32.Parse throws if magatama is missing or not a number.
	/// </summary>
	private void CreatePurchaseDataSuccess(IDictionary response) {
		if ((string)response["status"] == "OK") {
			string purchasedItemType = (string)response["item_type"];
			if (Magatama5 == purchasedItemType) {
				GameData.Instance.AddPayMagatama(5);
			} else if (Magatama11 == purchasedItemType) {
				GameData.Instance.AddPayMagatama(11);
			} else if (Magatama18 == purchasedItemType) {
				GameData.Instance.AddPayMagatama(18);
			} else if (Magatama28 == purchasedItemType) {
				GameData.Instance.AddPayMagatama(28);
			} else if (Magatama40 == purchasedItemType) {
				GameData.Instance.AddPayMagatama(40);
			} else if (NotAd == purchasedItemType) {
				SetPurchaseAd();
			}
			isPurchase = false;
			if (GameData.Instance.GetPayMagatama() != Int32.Parse((string)response["magatama"])) {
				GameData.Instance.SetPayMagatama(Int32.Parse((string)response["magatama"]));
			}

			OnClose();
		}else{
			Debug.Log("NGNGNGNGN!!!");
		}
	}

	private void CreateNotAdPop() {
		GameObject prefab = Instantiate(Resources.Load("Prefabs/UI/NotAdPurchasePop"), Vector3.zero, Quaternion.identity) as GameObject;
		prefab.name = "NotAdPurchasePop";
		prefab.transform.SetParent(transform, false);
	}

	/// <summary>
	/// Maps shop buttons 1 to 5 to products, while 6 opens the ad-removal pop and returns. Without
	/// a stored user_id an account is created first and no purchase starts in this call; any other
	/// number leaves the ID empty.
	/// </summary>
	public void OnPurchase(int no) {
		String productId = String.Empty;
		if (no == 1) {
			productId = Magatama5;
		} else if (no == 2) {
			productId = Magatama11;
		} else if (no == 3) {
			productId = Magatama18;
		} else if (no == 4) {
			productId = Magatama28;
		} else if (no == 5) {
			productId = Magatama40;
		} else if (no == 6) {
			productId = NotAd;
			CreateNotAdPop();
			return;
		}
		if (!PlayerPrefs.HasKey("user_id")) {
			Client.GetInstance().CreateAccount(new Client.Receiver(Client.GetInstance().CreateAccountSuccess));
		} else {
			StartPurchase(productId);
		}
	}

	/// <summary>
	/// The handlers are added on every call; the purchase handler removes itself when it fires.
	/// </summary>
	public void StartPurchase(string productId) {
		UnityEngine.Debug.Log("product_id:" + productId);
		AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
		AndroidInAppPurchaseManager.ActionProductConsumed += OnProductConsumed;
		AndroidInAppPurchaseManager.Instance.Purchase(productId);
	}

	/// <summary>
	/// Applies ad removal locally first, then reports it to the server, whose reply shows a success
	/// or error pop.
	/// </summary>
	public void SetClientStatusNotAd() {
		SetPurchaseAd();
		Client.GetInstance().SetClientStatusNotAd(new Client.Receiver(SetClientStatusNotAdSuccess));
		StopAd();
	}

	private void SetClientStatusNotAdSuccess(IDictionary response)
	{
		if((string)response["status"] == "OK") {
			GameObject prefab = Instantiate(Resources.Load("Prefabs/UI/RestoreSuccessPop"), Vector3.zero, Quaternion.identity) as GameObject;
			prefab.transform.SetParent(GameObject.Find("UICanvas").transform, false);
			// The popup closes whether the server reports success or not.
			OnClose();
		} else {
			GameObject prefab = Instantiate(Resources.Load("Prefabs/UI/RestoreErrorPop"), Vector3.zero, Quaternion.identity) as GameObject;
			prefab.transform.SetParent(GameObject.Find("UICanvas").transform, false);
			OnClose();
		}
	}

	private void StopAd() {
	}

	private void OnProductPurchased(BillingResult result) {
		// Removing the handler at once means one result is handled per StartPurchase. On success
		// the SKU, order ID, signature and raw JSON go to the server, and every product except ad
		// removal is then consumed so it can be bought again.
		AndroidInAppPurchaseManager.ActionProductPurchased -= OnProductPurchased;
		if ((result.isSuccess) && (!isPurchase)) {
			GooglePurchaseTemplate googlePurchaseTemplate = result.purchase;
			Debug.Log("orderId:" + googlePurchaseTemplate.OrderId);
			Client.GetInstance ().CreateGooglePurchaseData (googlePurchaseTemplate.SKU, googlePurchaseTemplate.OrderId, googlePurchaseTemplate.Signature, googlePurchaseTemplate.OriginalJson, new Client.Receiver (CreatePurchaseDataSuccess));
			if (!googlePurchaseTemplate.SKU.Contains (NotAd)) {
				OnProcessingPurchasedProduct (result.Purchase);
			} 
		} else {
			UnityEngine.Debug.Log("OnProductPurchased ERROR *******:" + result.message);
		}
	}

	static private void OnProcessingPurchasedProduct(GooglePurchaseTemplate purchase) {
		// The result of consuming arrives in OnProductConsumed, which only logs it.
		AndroidInAppPurchaseManager.Client.Consume(purchase.SKU);
	}

	static private void OnProductConsumed(BillingResult result) {
		if(result.isSuccess) {
			UnityEngine.Debug.Log("OnProductConsumed");
		} else {
			UnityEngine.Debug.Log("OnProductConsumed:");
		}
	}

	static private void OnBillingConnected(BillingResult result) {
		// Runs once per setup; on success it requests product details, whose result goes to
		// OnRetrieveProductsFinised.
		AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;
		if(result.isSuccess) {
			AndroidInAppPurchaseManager.Instance.RetrieveProducDetails();
			AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetrieveProductsFinised;
		} else {
			AndroidInAppPurchaseManager.Client.RetrieveProducDetails();
			Debug.Log("store!! no!!");
		}
	}

	//all prices responce is here
	static private void OnRetrieveProductsFinised(BillingResult result) {
		// For each product it writes the price into the shop, then consumes any owned product
		// except ad removal.
		AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetrieveProductsFinised;
		if(result.isSuccess) {
			foreach(GoogleProductTemplate pp in AndroidInAppPurchaseManager.Client.Inventory.Products) {
				SetItemPriceAndroid(pp.SKU, pp.Price);
				if (pp.SKU.Contains (NotAd)) {
					continue;
				}
				if (AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased(pp.SKU)) {
					AndroidInAppPurchaseManager.Client.Consume(pp.SKU);
				}
			}
		} else {
		}
		UnityEngine.Debug.Log("Connection Responce: " + result.response.ToString() + " " + result.message);
	}

	/// <summary>
	/// Writes the price into shop row 1 to 5 or the Ad row for the matching product, and only while
	/// the hint popup exists under UICanvas. The Ad row is checked first because OnShop may have
	/// destroyed it. A price of 120 is shown as "¥ 120".
	/// </summary>
	static private void SetItemPriceAndroid(string tpl, float price) {
		if (null == GameObject.Find("UICanvas/HintPop")) {
			return;
		}
		UnityEngine.Debug.Log("SetItemPriceAndroid");
		if (Magatama5 == tpl) {
			GameObject.Find("UICanvas/HintPop").transform.Find("Shop/Scroll/Viewport/Content/1/Price").GetComponent<Text>().text = "¥ " + price.ToString();
		} else if (Magatama11 == tpl) {
			GameObject.Find("UICanvas/HintPop").transform.Find("Shop/Scroll/Viewport/Content/2/Price").GetComponent<Text>().text = "¥ " + price.ToString();
		} else if (Magatama18 == tpl) {
			GameObject.Find("UICanvas/HintPop").transform.Find("Shop/Scroll/Viewport/Content/3/Price").GetComponent<Text>().text = "¥ " + price.ToString();
		} else if (Magatama28 == tpl) {
			GameObject.Find("UICanvas/HintPop").transform.Find("Shop/Scroll/Viewport/Content/4/Price").GetComponent<Text>().text = "¥ " + price.ToString();
		} else if (Magatama40 == tpl) {
			GameObject.Find("UICanvas/HintPop").transform.Find("Shop/Scroll/Viewport/Content/5/Price").GetComponent<Text>().text = "¥ " + price.ToString();
		} else if (NotAd == tpl) {
			if (null != GameObject.Find("UICanvas/HintPop").transform.Find("Shop/Scroll/Viewport/Content/Ad/Price")) {
				GameObject.Find("UICanvas/HintPop").transform.Find("Shop/Scroll/Viewport/Content/Ad/Price").GetComponent<Text>().text = "¥ " + price.ToString();
			}
		}
	}

	/// <summary>
	/// Records ad removal in GameData and hides the banner and native ads.
	/// </summary>
	private void SetPurchaseAd() {
		GameData.Instance.IsPurchaseAds = true;
		GameObject.Find("GameData").GetComponent<AdfrikunScript>().HideAdfurikunBannerAd(0);
		GameObject.Find("GameData").GetComponent<AdfrikunScript>().UndisplayNative();
	}

}
