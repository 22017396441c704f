/*
 * Drives the title scene and the screens it opens through the Play and Engine helpers, then checks
 * scene objects, GameData and PlayerPrefs values, the active scene and text entries the tests read
 * from Engine.Records. Most tests boot the title and run eight seconds first so the button panel
 * is in place. Values a screen shows or acts on are set before that screen is opened. Time
 * arguments to Run and Click let fades and scene loads finish before the asserts.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class TitleTests {
	[Fact]
	public void FirstLaunchShowsAttentionThenButtonsSlideInWithBgm103 () {
		// The attention panel is present right after boot; eight seconds later it is gone, the
		// title BGM entry exists and Continue rests at x = -132, the same spot the ghost book test
		// checks after Back.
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
		// The saved scene is set after the buttons are in and before Continue, so the class room
		// panorama found afterwards follows from this value.
		GameData.Instance.SceneString = "SCENE_CLASS_ROOM_2DAY";
		Play.Click ("UICanvas/TitileBtn/Continue", 4f);
		Assert.Equal ("Black", UnityEngine.SceneManagement.SceneManager.GetActiveScene ().name);
		Assert.NotNull (GameObject.Find ("PanoramaView/ClassRoom"));
	}

	/// <summary>
	/// Popup paths under UICanvas, used as prefixes for child lookups.
	/// </summary>
	const string Stage = "UICanvas/SelectStageprefab", Dic = "UICanvas/GhostDicPrefab", Shop = "UICanvas/HintPop";

	[Fact]
	public void StageSelectStartsAClearedDayWithItsFlags () {
		Title ();
		// With day 2 set, its button is interactable, and starting it sets the scene string and
		// also the day 1 school book flag.
		GameData.Instance.SetDayDic ("2");
		Play.Click ("UICanvas/TitileBtn/Select");
		Assert.True (Play.Find (Stage + "/2day").GetComponent<Button> ().interactable);
		Play.Click (Stage + "/2day", 4f);
		Assert.Equal ("Black", SceneManager.GetActiveScene ().name);
		Assert.Equal ("SCENE_CLASS_ROOM_2DAY", GameData.Instance.SceneString);
		Assert.True (GameData.Instance.GetEventFlg ("FLG_1DAY_GET_SCHOOLBOOK"));
		Assert.NotNull (GameObject.Find ("PanoramaView/ClassRoom"));
	}

	[Fact]	// a day not cleared is greyed and locked; a day starts fresh with its DBGData items and archives
	public void StageSelectLocksUnclearedDaysAndStartsAFreshGame () {
		Title ();
		// A day 5 flag and the gum item are set beforehand so the later asserts show that starting
		// day 3 clears them and gives that day's own item and archive instead.
		GameData.Instance.SetDayDic ("3");
		GameData.Instance.SetEventFlg ("FLG_5DAY_GET_USB");
		GameData.Instance.SetItemFlg ("item_gum");
		Play.Click ("UICanvas/TitileBtn/Select");
		// Day 4 is past the set day: not interactable, its Text image tinted to half grey and its
		// Image given the locked sprite.
		Assert.False (Play.Find (Stage + "/4day").GetComponent<Button> ().interactable);
		Assert.Equal (new Color (0.5f, 0.5f, 0.5f, 1f), Play.Find (Stage + "/4day/Text").GetComponent<Image> ().color);
		Assert.Equal ("stageselect_locked", Play.Find (Stage + "/4day/Image").GetComponent<Image> ().sprite.name);
		Assert.True (Play.Find (Stage + "/3day").GetComponent<Button> ().interactable);
		Play.Click (Stage + "/3day", 4f);
		Assert.Equal ("SCENE_LIBRARY_3DAY", GameData.Instance.SceneString);
		Assert.True (GameData.Instance.GetHasItem ("item_ruler"));
		Assert.True (GameData.Instance.GetArchiveData ("archive_seat_chart"));
		Assert.False (GameData.Instance.GetHasItem ("item_gum"));
		Assert.False (GameData.Instance.GetEventFlg ("FLG_5DAY_GET_USB"));
	}

	[Fact]
	public void GhostBookShowsTheRateAndTheGhostsMetThenGoesBack () {
		Play.Boot ("Title");
		// ClearCount is set before the eight-second run so the GhostBook button appears; the next
		// test leaves it unset and the button is absent.
		GameData.Instance.ClearCount = 1;
		GameData.Instance.SetGhostDic ("2");
		Engine.Run (8f);
		Assert.NotNull (GameObject.Find ("UICanvas/TitileBtn/GhostBook/Button"));
		Play.Click ("UICanvas/TitileBtn/GhostBook/Button", 1f);
		// One ghost met gives 7%; with the fourteenth worth 9, the 100% for all fourteen fits
		// thirteen ghosts at 7 each: 13 × 7 + 9 = 100. Met ghosts show name and icon, unmet ones a
		// placeholder name.
		Assert.Equal ("7%", Play.Text (Dic + "/Rate/RateText"));
		Assert.Equal ("阿久田 智之", Play.Text (Dic + "/Scroll/Viewport/Content/2/Name"));
		Assert.Equal ("icon_achieve_02", Play.Find (Dic + "/Scroll/Viewport/Content/2/Img").GetComponent<Image> ().sprite.name);
		Assert.Equal ("？？？", Play.Text (Dic + "/Scroll/Viewport/Content/1/Name"));
		Play.Click (Dic + "/Back", 1f);
		Assert.Null (GameObject.Find (Dic));
		Assert.Equal (-132f, Play.Find ("UICanvas/TitileBtn/Continue").transform.localPosition.x);
	}

	[Fact]	// the ghost book button needs a clear; all 14 ghosts (the 14th counts 9) make 100%
	public void GhostBookNeedsAClearAndAllGhostsMakeAHundredPercent () {
		Play.Boot ("Title");
		// i runs from 1 to 14, so every ghost is set.
		for (int i = 1; i < 15; i++) GameData.Instance.SetGhostDic (i.ToString ());
		Engine.Run (8f);
		Assert.Null (GameObject.Find ("UICanvas/TitileBtn/GhostBook/Button"));
		// With no clear there is no button to click, so the handler is reached by message on
		// Manager.
		Play.Send ("Manager", "OnGhostDic");
		Assert.Equal ("100%", Play.Text (Dic + "/Rate/RateText"));
	}

	[Fact]
	public void SettingsShowTheUserIdSaveTogglesAndGoBackToTheTitleFromTheGame () {
		Title ();
		// The id is written before the config popup opens, and the popup shows it.
		PlayerPrefs.SetString ("user_id", "u123");
		Play.Send ("UICanvas", "OnConfig");
		Assert.Equal ("u123", Play.Text ("UICanvas/ConfigPop/UserID"));
		Assert.NotNull (GameObject.Find ("UICanvas/ConfigPop/ConfigGard"));
		Play.Click ("UICanvas/ConfigPop/SE/OFF");
		Play.Click ("UICanvas/ConfigPop/VIBRATE/OFF");
		Assert.False (GameData.Instance.IsSE || GameData.Instance.IsVIBRATE);
		// From a game scene, config's Top button asks through TopPop and YES returns to the Title
		// scene.
		Play.Enter ("SCENE_LIBRARY_4DAY");
		Play.Send ("UICanvas", "OnConfig");
		Play.Click ("UICanvas/ConfigPop/Top");
		Assert.True (Play.Find ("UICanvas/ConfigPop/TopPop").activeSelf);
		Play.Click ("UICanvas/ConfigPop/TopPop/YES", 3f);
		Assert.Equal ("Title", SceneManager.GetActiveScene ().name);
	}

	[Fact]	// BGM off is kept in the save and stops the music; back on replays it
	public void BgmToggleIsKeptInTheSaveStopsAndReplaysTheMusic () {
		// A fresh folder per run, shared by both boots below, so the BGM choice read back comes
		// only from this test.
		string save = Path.Combine (Path.GetTempPath (), "sakura-tests", Guid.NewGuid ().ToString ("N"));
		Title (save);
		Play.Send ("Manager", "OnConfig");
		// Cleared so the bgm-stop check sees only what the OFF click produced.
		Engine.Records.Clear ();
		Play.Click ("UICanvas/ConfigPop/BGM/OFF");
		Assert.Contains (Engine.Records, r => r.StartsWith ("bgm-stop"));
		// Second boot with the same folder: no title BGM and the OFF toggle on show the choice
		// persisted; ON records the BGM again.
		Title (save);
		Assert.False (Play.Has ("bgm: Sound/BGM/103"));
		Play.Send ("Manager", "OnConfig");
		Assert.True (Play.Find ("UICanvas/ConfigPop/BGM/OFF").GetComponent<Toggle> ().isOn);
		Play.Click ("UICanvas/ConfigPop/BGM/ON");
		Assert.True (Play.Has ("bgm: Sound/BGM/103"));
	}

	[Fact]
	public void ShareTweetsThroughTheShareSheetAndSendsLineAUrlWithTheEndingText () {
		Title ();
		Play.Click ("UICanvas/TitileBtn/Share");
		Play.Click ("UICanvas/SNSPop/Twitter");
		Assert.Contains (Engine.Records, r => r.StartsWith ("share: 【360度探索ホラゲ】") && r.Contains ("store.php"));
		// With the best-ending scene and only ghost 14 met, the ED share text carries a 9% rate,
		// ghost 14's weight alone.
		GameData.Instance.SceneString = "SCENE_PC_ROOM_6DAY_BESTEND";
		GameData.Instance.SetGhostDic ("14");
		Play.Send ("UICanvas/SNSPop", "OnTwitter", "ED");
		Assert.Contains (Engine.Records, r => r.StartsWith ("share: 「脱出こそがこの世の全て」でクリア！") && r.Contains ("達成率9%"));
		Play.Send ("UICanvas/SNSPop", "OnLine", "ED");
		Assert.Contains (Engine.Records, r => r.StartsWith ("url: http://line.naver.jp/R/msg/text/?") && r.Contains (WWW.EscapeURL ("「脱出こそがこの世の全て」")));
	}

	[Fact]
	public void LinksOpenThePortalPromoStoresAndAMailWithTheUserId () {
		Title ();
		PlayerPrefs.SetString ("user_id", "u77");
		Play.Click ("UICanvas/TitileBtn/Link");
		Assert.True (Play.Has ("url: https://portal.example/portal/public/index/?ctg=4&from=detective"));
		// The banner showing decides which URL the click must open, so the sprite is read before
		// clicking.
		bool twitter = Play.Find ("UICanvas/Promo/GraphicCast").GetComponent<Image> ().sprite.name == "banner_promotion_0";
		Play.Click ("UICanvas/Promo");
		Assert.True (Play.Has (twitter ? "url: https://twitter.com/example_account" : "url: http://games.example/shadowless/hp/prod/index.html"));
		// The shop popup's mail handler builds a mailto URL containing the escaped user id.
		Play.Send ("Manager", "DisplayShop");
		Play.Send (Shop, "OnMail");
		Assert.Contains (Engine.Records, r => r.StartsWith ("url: mailto:contact%40support.example") && r.Contains (WWW.EscapeURL ("ID:u77")));
		Play.Enter ("SCENE_LIBRARY_4DAY");
		// Cleared so Has cannot match the portal entry the title Link click already recorded.
		Engine.Records.Clear ();
		Play.Send ("UICanvas", "OnAds");
		Assert.True (Play.Has ("url: https://portal.example/portal/public/index/?ctg=4&from=detective"));
		// The review prefabs are spawned directly and their YES handlers open the store and a
		// support mail with the user id.
		Pop ("Prefabs/ED/PREFAB_REVIEW_STORE", "OnYes");
		Assert.True (Play.Has ("url: market://details?id=com.example.playroom"));
		Pop ("Prefabs/ED/PREFAB_REVIEW_MAIL", "OnYes");
		Assert.Contains (Engine.Records, r => r.StartsWith ("url: mailto:support%40playroom.example") && r.Contains (WWW.EscapeURL ("ID:u77")));
		GameData.Instance.SetEventFlg ("FLG_2DAY_INTRO_STORY");	// a link inside an event: the class room's poster
		// The poster is opened, closed, then reopened; only Link records its store URL, and it
		// also hides the poster while leaving CanTouchFlg true.
		Play.Enter ("SCENE_CLASS_ROOM_2DAY");
		string poster = "EventCanvas/PREFAB_MUEITOU_POSTER";
		Play.Tap ("PanoramaView/ClassRoom/EVENT_2DAY_POSTER");
		Play.Click (poster + "/Close");
		Assert.False (Play.Shown (poster));
		Play.Tap ("PanoramaView/ClassRoom/EVENT_2DAY_POSTER");
		Assert.False (Play.Has ("url: market://details?id=app.example.mueitou"));
		Play.Click (poster + "/Link");
		Assert.True (Play.Has ("url: market://details?id=app.example.mueitou"));
		Assert.False (Play.Shown (poster));
		Assert.True (GameData.Instance.CanTouchFlg);
	}

	[Fact]
	public void ShopShowsStorePricesAndACandyPurchaseEndsUnpaid () {
		Title ();
		PlayerPrefs.SetString ("user_id", "u8");
		// The candy total is read first so the unpaid purchase is shown to leave it unchanged.
		int candy = GameData.Instance.GetAllMagatama ();
		Play.Send ("Manager", "DisplayShop");
		Assert.True (Play.Find (Shop + "/Shop").activeSelf);
		// Prices come from the store for item 1 and the no-ad pack.
		Assert.Equal ("¥ 120", Play.Text (Shop + "/Shop/Scroll/Viewport/Content/1/Price"));
		Assert.Equal ("¥ 360", Play.Text (Shop + "/Shop/Scroll/Viewport/Content/Ad/Price"));
		Play.Click (Shop + "/Shop/Scroll/Viewport/Content/1");
		Assert.True (Play.Has ("store: purchase detective_candy_5: not paid"));
		Assert.Equal (candy, GameData.Instance.GetAllMagatama ());
		Play.Click (Shop + "/Shop/Close");
		Assert.Null (GameObject.Find (Shop));
	}

	[Fact]	// no user id makes an account on the server first; the no-ad pack restores only when bought
	public void BuyingWithoutAnAccountMakesOneAndTheNoAdPackRestoresOnlyWhenBought () {
		Title ();
		Play.Send ("Manager", "DisplayShop");
		Play.Click (Shop + "/Shop/Scroll/Viewport/Content/2");
		// No user id is set in this test; after the item 2 click one is stored and no purchase
		// entry is recorded.
		Assert.NotEqual ("", PlayerPrefs.GetString ("user_id"));
		Assert.DoesNotContain (Engine.Records, r => r.StartsWith ("store: purchase"));
		Play.Click (Shop + "/Shop/Scroll/Viewport/Content/Ad");
		// Restore before the pack is owned shows NoPurchase and leaves IsPurchaseAds false; once
		// the inventory marks the pack, Restore sets the flag, shows the success popup and closes
		// the shop.
		Play.Send (Shop + "/NotAdPurchasePop", "OnRestore");
		Assert.True (Play.Find (Shop + "/NotAdPurchasePop/NoPurchase").activeSelf);
		Assert.False (GameData.Instance.IsPurchaseAds);
		AndroidInAppPurchaseManager.Client.Inventory.MarkPurchasedForTest ("detective_not_ad");
		Play.Send (Shop + "/NotAdPurchasePop", "OnRestore");
		Assert.True (GameData.Instance.IsPurchaseAds);
		Assert.True (Play.Shown ("UICanvas/RestoreSuccessPop(Clone)"));
		Assert.Null (GameObject.Find (Shop));
	}

	[Fact]
	public void NewGameSkipsToTheOpeningAndSaveLoadContinuesTheSlot () {
		Title ();
		// IsPurchaseAds opens the save popup; the slot holds library day 3, then the current scene
		// is changed so loading visibly restores it.
		GameData.Instance.IsPurchaseAds = true;
		GameData.Instance.SceneString = "SCENE_LIBRARY_3DAY";
		GameData.Instance.SaveSlot ();
		GameData.Instance.SceneString = "SCENE_CLASS_ROOM_2DAY";
		Play.Click ("UICanvas/TitileBtn/Load");
		Play.Click ("UICanvas/SavedataLoadPop/YES", 4f);
		Assert.Equal ("SCENE_LIBRARY_3DAY", GameData.Instance.SceneString);
		Assert.NotNull (GameObject.Find ("PanoramaView/Library"));
		// Second boot: the flag and item set here are wiped by New Game, which starts at the
		// warehouse opening.
		Title ();
		GameData.Instance.SetEventFlg ("FLG_2DAY_INTRO_STORY");
		GameData.Instance.SetItemFlg ("item_ruler");
		Play.Click ("UICanvas/TitileBtn/NewGame");
		Play.Click ("UICanvas/NewGamePop/YES", 3f);
		Assert.Equal ("Black", SceneManager.GetActiveScene ().name);
		Assert.Equal ("SCENE_WAREHOUSE_FIRST", GameData.Instance.SceneString);
		Assert.NotNull (GameObject.Find ("PanoramaView/Warehouse"));
		Assert.False (GameData.Instance.GetEventFlg ("FLG_2DAY_INTRO_STORY"));
		Assert.False (GameData.Instance.GetHasItem ("item_ruler"));
	}

	[Fact]	// without the no-ad pack the save popup sends to the shop
	public void SaveLoadWithoutTheNoAdPackSendsToTheShop () {
		Title ();
		// Without the no-ad pack, Load opens NotPurchaseSavePop instead; its Shop button closes it
		// and shows the shop.
		Play.Click ("UICanvas/TitileBtn/Load");
		Assert.Null (GameObject.Find ("UICanvas/SavedataLoadPop"));
		Play.Click ("UICanvas/NotPurchaseSavePop/Shop");
		Assert.Null (GameObject.Find ("UICanvas/NotPurchaseSavePop"));
		Assert.True (Play.Find (Shop + "/Shop").activeSelf);
	}

	[Fact]
	public void StartUpSplashOpensTheGameSceneInTopMode () {
		// The Top boot shows a splash, then reaches Black with StringParam "top" and no school
		// road panorama.
		Play.Boot ("Top");
		Assert.NotNull (GameObject.Find ("UICanvas/Splash"));
		Engine.Run (3f);
		Assert.Equal ("Black", SceneManager.GetActiveScene ().name);
		Assert.Equal ("top", GlobalObject.getInstance ().StringParam);
		Assert.Null (GameObject.Find ("PanoramaView/SchoolRoad"));
	}

	/// <summary>
	/// save is passed through to Boot; null in most tests, a shared temp folder in the BGM test.
	/// </summary>
	static void Title (string save = null) {	// the title once its buttons are in
		Play.Boot ("Title", save);
		Engine.Run (8f);
	}

	static void Pop (string prefab, string method) {
		// Parented with worldPositionStays false so the prefab keeps its local layout; the named
		// handler runs by SendMessage and 0.2 s lets its effects land before the caller asserts.
		GameObject go = UnityEngine.Object.Instantiate (Resources.Load<GameObject> (prefab));
		go.transform.SetParent (GameObject.Find ("UICanvas").transform, false);
		go.SendMessage (method);
		Engine.Run (0.2f);
	}
}
