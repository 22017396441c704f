using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class TitleTests {
	[Fact]
	public void FirstLaunchShowsAttentionThenButtonsSlideInWithBgm103 () {
		Play.Boot ("Title");
		Assert.NotNull (GameObject.Find ("UICanvas/AttensionPrefab"));
		Engine.Run (8f);
		Assert.Null (GameObject.Find ("UICanvas/AttensionPrefab"));
		Assert.True (Play.Has ("bgm: Sound/BGM/103"));
		Assert.Equal (-132f, Play.Find ("UICanvas/TitileBtn/Continue").transform.localPosition.x);
		Assert.False (Play.Find ("Manager").GetComponent<TitleManager> () == null);
	}

	[Fact]
	public void ContinueFadesIntoTheGameSceneAtTheSavedScene () {
		Play.Boot ("Title");
		Engine.Run (8f);
		GameData.Instance.SceneString = "SCENE_CLASS_ROOM_2DAY";
		Play.Send ("Manager", "OnStartContinue", null, 4f);
		Assert.Equal ("Black", UnityEngine.SceneManagement.SceneManager.GetActiveScene ().name);
		Assert.NotNull (GameObject.Find ("PanoramaView/ClassRoom"));
	}

	const string Stage = "UICanvas/SelectStageprefab", Dic = "UICanvas/GhostDicPrefab", Shop = "UICanvas/HintPop";

	[Fact]	// job 3
	public void StageSelectStartsAClearedDayWithItsFlags () {
		Title ();
		GameData.Instance.SetDayDic ("2");
		Play.Send ("Manager", "OnSelectStage");
		Assert.True (Play.Find (Stage + "/2day").GetComponent<Button> ().interactable);
		Play.Send (Stage, "OnStageSelect", "2", 4f);
		Assert.Equal ("Black", SceneManager.GetActiveScene ().name);
		Assert.Equal ("SCENE_CLASS_ROOM_2DAY", GameData.Instance.SceneString);
		Assert.True (GameData.Instance.GetEventFlg ("FLG_1DAY_GET_SCHOOLBOOK"));
		Assert.NotNull (GameObject.Find ("PanoramaView/ClassRoom"));
	}

	[Fact]	// rule: a day not cleared is greyed and locked; a day starts fresh with its DBGData items and archives
	public void StageSelectLocksUnclearedDaysAndStartsAFreshGame () {
		Title ();
		GameData.Instance.SetDayDic ("3");
		GameData.Instance.SetEventFlg ("FLG_5DAY_GET_USB");
		GameData.Instance.SetItemFlg ("item_gum");
		Play.Send ("Manager", "OnSelectStage");
		Assert.False (Play.Find (Stage + "/4day").GetComponent<Button> ().interactable);
		Assert.Equal (new Color (0.5f, 0.5f, 0.5f, 1f), Play.Find (Stage + "/4day/Text").GetComponent<Image> ().color);
		Assert.Equal ("stageselect_locked", Play.Find (Stage + "/4day/Image").GetComponent<Image> ().sprite.name);
		Assert.True (Play.Find (Stage + "/3day").GetComponent<Button> ().interactable);
		Play.Send (Stage, "OnStageSelect", "3", 4f);
		Assert.Equal ("SCENE_LIBRARY_3DAY", GameData.Instance.SceneString);
		Assert.True (GameData.Instance.GetHasItem ("item_ruler"));
		Assert.True (GameData.Instance.GetArchiveData ("archive_seat_chart"));
		Assert.False (GameData.Instance.GetHasItem ("item_gum"));
		Assert.False (GameData.Instance.GetEventFlg ("FLG_5DAY_GET_USB"));
	}

	[Fact]	// job 4
	public void GhostBookShowsTheRateAndTheGhostsMetThenGoesBack () {
		Play.Boot ("Title");
		GameData.Instance.ClearCount = 1;
		GameData.Instance.SetGhostDic ("2");
		Engine.Run (8f);
		Assert.NotNull (GameObject.Find ("UICanvas/TitileBtn/GhostBook/Button"));
		Play.Send ("Manager", "OnGhostDic", null, 1f);
		Assert.Equal ("7%", Play.Text (Dic + "/Rate/RateText"));
		Assert.Equal ("阿久田 智之", Play.Text (Dic + "/Scroll/Viewport/Content/2/Name"));
		Assert.Equal ("icon_achieve_02", Play.Find (Dic + "/Scroll/Viewport/Content/2/Img").GetComponent<Image> ().sprite.name);
		Assert.Equal ("？？？", Play.Text (Dic + "/Scroll/Viewport/Content/1/Name"));
		Play.Send (Dic, "OnBack", null, 1f);
		Assert.Null (GameObject.Find (Dic));
		Assert.Equal (-132f, Play.Find ("UICanvas/TitileBtn/Continue").transform.localPosition.x);
	}

	[Fact]	// rule: the ghost book button needs a clear; all 14 ghosts (the 14th counts 9) make 100%
	public void GhostBookNeedsAClearAndAllGhostsMakeAHundredPercent () {
		Play.Boot ("Title");
		for (int i = 1; i < 15; i++) GameData.Instance.SetGhostDic (i.ToString ());
		Engine.Run (8f);
		Assert.Null (GameObject.Find ("UICanvas/TitileBtn/GhostBook/Button"));
		Play.Send ("Manager", "OnGhostDic");
		Assert.Equal ("100%", Play.Text (Dic + "/Rate/RateText"));
	}

	[Fact]	// job 5
	public void SettingsShowTheUserIdSaveTogglesAndGoBackToTheTitleFromTheGame () {
		Title ();
		PlayerPrefs.SetString ("user_id", "u123");
		Play.Send ("UICanvas", "OnConfig");
		Assert.Equal ("u123", Play.Text ("UICanvas/ConfigPop/UserID"));
		Assert.NotNull (GameObject.Find ("UICanvas/ConfigPop/ConfigGard"));
		SetToggle ("UICanvas/ConfigPop", "SE", "OFF");
		SetToggle ("UICanvas/ConfigPop", "VIBRATE", "OFF");
		Assert.False (GameData.Instance.IsSE || GameData.Instance.IsVIBRATE);
		Play.Enter ("SCENE_LIBRARY_4DAY");
		Play.Send ("UICanvas", "OnConfig");
		Play.Send ("UICanvas/ConfigPop", "OnTop");
		Assert.True (Play.Find ("UICanvas/ConfigPop/TopPop").activeSelf);
		Play.Send ("UICanvas/ConfigPop", "OnInTopPopup", true, 3f);
		Assert.Equal ("Title", SceneManager.GetActiveScene ().name);
	}

	[Fact]	// rule: BGM off is kept in the save and stops the music; back on replays it
	public void BgmToggleIsKeptInTheSaveStopsAndReplaysTheMusic () {
		string save = Path.Combine (Path.GetTempPath (), "sakura-tests", Guid.NewGuid ().ToString ("N"));
		Title (save);
		Play.Send ("Manager", "OnConfig");
		Engine.Records.Clear ();
		SetToggle ("UICanvas/ConfigPop", "BGM", "OFF");
		Assert.Contains (Engine.Records, r => r.StartsWith ("bgm-stop"));
		Title (save);
		Assert.False (Play.Has ("bgm: Sound/BGM/103"));
		Play.Send ("Manager", "OnConfig");
		Assert.True (Play.Find ("UICanvas/ConfigPop/BGM/OFF").GetComponent<Toggle> ().isOn);
		SetToggle ("UICanvas/ConfigPop", "BGM", "ON");
		Assert.True (Play.Has ("bgm: Sound/BGM/103"));
	}

	[Fact]	// job 6
	public void ShareTweetsThroughTheShareSheetAndSendsLineAUrlWithTheEndingText () {
		Title ();
		Play.Send ("Manager", "OnSNS");
		Play.Send ("UICanvas/SNSPop", "OnTwitter", "TOP");
		Assert.Contains (Engine.Records, r => r.StartsWith ("share: 【360度探索ホラゲ】") && r.Contains ("store.php"));
		GameData.Instance.SceneString = "SCENE_PC_ROOM_6DAY_BESTEND";
		GameData.Instance.SetGhostDic ("14");
		Play.Send ("UICanvas/SNSPop", "OnTwitter", "ED");
		Assert.Contains (Engine.Records, r => r.StartsWith ("share: 「脱出こそがこの世の全て」でクリア！") && r.Contains ("達成率9%"));
		Play.Send ("UICanvas/SNSPop", "OnLine", "ED");
		Assert.Contains (Engine.Records, r => r.StartsWith ("url: http://line.naver.jp/R/msg/text/?") && r.Contains (WWW.EscapeURL ("「脱出こそがこの世の全て」")));
	}

	[Fact]	// job 7
	public void LinksOpenThePortalPromoStoresAndAMailWithTheUserId () {
		Title ();
		PlayerPrefs.SetString ("user_id", "u77");
		Play.Send ("Manager", "OnPotalSite");
		Assert.True (Play.Has ("url: https://portal.example/portal/public/index/?ctg=4&from=detective"));
		bool twitter = Play.Find ("UICanvas/Promo/GraphicCast").GetComponent<Image> ().sprite.name == "banner_promotion_0";
		Play.Send ("UICanvas", "OnPromo");
		Assert.True (Play.Has (twitter ? "url: https://twitter.com/example_account" : "url: http://games.example/shadowless/hp/prod/index.html"));
		Play.Send ("Manager", "DisplayShop");
		Play.Send (Shop, "OnMail");
		Assert.Contains (Engine.Records, r => r.StartsWith ("url: mailto:contact%40support.example") && r.Contains (WWW.EscapeURL ("ID:u77")));
		Play.Enter ("SCENE_LIBRARY_4DAY");
		Engine.Records.Clear ();
		Play.Send ("UICanvas", "OnAds");
		Assert.True (Play.Has ("url: https://portal.example/portal/public/index/?ctg=4&from=detective"));
		Pop ("Prefabs/ED/PREFAB_REVIEW_STORE", "OnYes");
		Assert.True (Play.Has ("url: market://details?id=com.example.playroom"));
		Pop ("Prefabs/ED/PREFAB_REVIEW_MAIL", "OnYes");
		Assert.Contains (Engine.Records, r => r.StartsWith ("url: mailto:support%40playroom.example") && r.Contains (WWW.EscapeURL ("ID:u77")));
		string boy = "PanoramaView/Library/EVENT_4DAY_LIBRARY_BOY";	// a link inside an event
		Play.Find (boy).GetComponent<TouchScript.Gestures.TapGesture> ().Tap ();
		Play.Send (boy, "LinkMueitou");
		Assert.True (Play.Has ("url: market://details?id=app.example.mueitou"));
		Assert.Null (GameObject.Find ("PanoramaView/Library"));
	}

	[Fact]	// job 8
	public void ShopShowsStorePricesAndACandyPurchaseEndsUnpaid () {
		Title ();
		PlayerPrefs.SetString ("user_id", "u8");
		int candy = GameData.Instance.GetAllMagatama ();
		Play.Send ("Manager", "DisplayShop");
		Assert.True (Play.Find (Shop + "/Shop").activeSelf);
		Assert.Equal ("¥ 120", Play.Text (Shop + "/Shop/Scroll/Viewport/Content/1/Price"));
		Assert.Equal ("¥ 360", Play.Text (Shop + "/Shop/Scroll/Viewport/Content/Ad/Price"));
		Play.Send (Shop, "OnPurchase", 1);
		Assert.True (Play.Has ("store: purchase detective_candy_5: not paid"));
		Assert.Equal (candy, GameData.Instance.GetAllMagatama ());
		Play.Send (Shop, "OnCloseShop");
		Assert.Null (GameObject.Find (Shop));
	}

	[Fact]	// rule: no user id makes an account on the server first; the no-ad pack restores only when bought
	public void BuyingWithoutAnAccountMakesOneAndTheNoAdPackRestoresOnlyWhenBought () {
		Title ();
		Play.Send ("Manager", "DisplayShop");
		Play.Send (Shop, "OnPurchase", 2);
		Assert.NotEqual ("", PlayerPrefs.GetString ("user_id"));
		Assert.DoesNotContain (Engine.Records, r => r.StartsWith ("store: purchase"));
		Play.Send (Shop, "OnPurchase", 6);
		Play.Send (Shop + "/NotAdPurchasePop", "OnRestore");
		Assert.True (Play.Find (Shop + "/NotAdPurchasePop/NoPurchase").activeSelf);
		Assert.False (GameData.Instance.IsPurchaseAds);
		AndroidInAppPurchaseManager.Client.Inventory.MarkPurchasedForTest ("detective_not_ad");
		Play.Send (Shop + "/NotAdPurchasePop", "OnRestore");
		Assert.True (GameData.Instance.IsPurchaseAds);
		Assert.True (Play.Shown ("UICanvas/RestoreSuccessPop(Clone)"));
		Assert.Null (GameObject.Find (Shop));
	}

	[Fact]	// job 9
	public void NewGameSkipsToTheOpeningAndSaveLoadContinuesTheSlot () {
		Title ();
		GameData.Instance.IsPurchaseAds = true;
		GameData.Instance.SceneString = "SCENE_LIBRARY_3DAY";
		GameData.Instance.SaveSlot ();
		GameData.Instance.SceneString = "SCENE_CLASS_ROOM_2DAY";
		Play.Send ("UICanvas", "OnSaveLoad");
		Play.Send ("UICanvas/SavedataLoadPop", "OnYes", null, 4f);
		Assert.Equal ("SCENE_LIBRARY_3DAY", GameData.Instance.SceneString);
		Assert.NotNull (GameObject.Find ("PanoramaView/Library"));
		Title ();
		Play.Send ("UICanvas", "OnNewGame");
		Play.Send ("UICanvas/NewGamePop", "OnSkip", null, 3f);
		Assert.Equal ("Black", SceneManager.GetActiveScene ().name);
		Assert.Equal ("SCENE_WAREHOUSE_FIRST", GameData.Instance.SceneString);
		Assert.NotNull (GameObject.Find ("PanoramaView/Warehouse"));
	}

	[Fact]	// rule: without the no-ad pack the save popup sends to the shop
	public void SaveLoadWithoutTheNoAdPackSendsToTheShop () {
		Title ();
		Play.Send ("UICanvas", "OnSaveLoad");
		Assert.Null (GameObject.Find ("UICanvas/SavedataLoadPop"));
		Play.Send ("UICanvas/NotPurchaseSavePop", "OnShop");
		Assert.Null (GameObject.Find ("UICanvas/NotPurchaseSavePop"));
		Assert.True (Play.Find (Shop + "/Shop").activeSelf);
	}

	[Fact]	// job 10
	public void StartUpSplashOpensTheGameSceneInTopMode () {
		Play.Boot ("Top");
		Assert.NotNull (GameObject.Find ("UICanvas/Splash"));
		Engine.Run (3f);
		Assert.Equal ("Black", SceneManager.GetActiveScene ().name);
		Assert.Equal ("top", GlobalObject.getInstance ().StringParam);
		Assert.Null (GameObject.Find ("PanoramaView/SchoolRoad"));
	}

	static void Title (string save = null) {	// the title once its buttons are in
		Play.Boot ("Title", save);
		Engine.Run (8f);
	}

	static void SetToggle (string pop, string kind, string which) {
		Play.Find (pop + "/" + kind + "/" + which).GetComponent<Toggle> ().isOn = true;
		Play.Send (pop, "OnToggleClick", kind);
	}

	static void Pop (string prefab, string method) {
		GameObject go = UnityEngine.Object.Instantiate (Resources.Load<GameObject> (prefab));
		go.transform.SetParent (GameObject.Find ("UICanvas").transform, false);
		go.SendMessage (method);
		Engine.Run (0.2f);
	}
}
