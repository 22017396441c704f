// The game scene (Black) as EventManager, UIManager and the popups join it.
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameTests {
	static GameData Data => GameData.Instance;

	/// <summary>
	/// A touch object counts as on when its BoxCollider is enabled. The TapGesture stub drops taps
	/// on an object whose collider is off, so On also tells whether a tap would reach it.
	/// </summary>
	static bool On (string touch) => Play.Find ("PanoramaView/" + touch).GetComponent<BoxCollider> ().enabled;
	/// <summary>
	/// Runs an event by key as a touch would: SetEvent with no wait first, then StartEvent, whose
	/// send gets `wait`.
	/// </summary>
	static void Event (string key, float wait = 1f) {
		Play.Send ("Manager", "SetEvent", key, 0f);
		Play.Send ("Manager", "StartEvent", null, wait);
	}

	[Fact]
	public void EnteringASceneSetsViewSoundTouchObjectsRoomNameFirstEventHeaderAndItemIcon () {
		Play.Boot ("Black");
		Data.SetItemFlg ("item_ruler");
		Data.SetItem = "item_ruler";
		// Cleared after the item setup, so the bgm and analytics checks below see only what
		// entering the scene records.
		Engine.Records.Clear ();
		Play.Enter ("SCENE_LIBRARY_4DAY_NIGHT_SEACH");
		Color tint;
		// TryParseHtmlString gives alpha 1 for a six-digit colour, so this matches an opaque tint.
		ColorUtility.TryParseHtmlString ("#6070A0", out tint);
		// Only the last path segment of the texture name is compared, so the check holds whatever
		// folder the texture loads from.
		Assert.Equal ("2_3", Play.Find ("PanoramaView/Sphere/polygon_2").GetComponent<Renderer> ().material.mainTexture.name.Split ('/').Last ());
		Assert.Equal ("5_3", Play.Find ("PanoramaView/InSphere/polygon_5").GetComponent<Renderer> ().material.mainTexture.name.Split ('/').Last ());
		// Compared to 2 decimal places, because an angle read back from a rotation can come out as
		// 89.99… rather than 90.
		Assert.Equal (90.0, Play.Find ("CameraObject").transform.eulerAngles.y, 2);
		Assert.Equal (tint, Play.Find ("PanoramaView/ColorSphere").GetComponent<Renderer> ().material.color);
		Assert.Equal (tint, Play.Find ("EventCanvas/Image").GetComponent<Image> ().color);
		// The event image already has the tint but stays disabled until an event shows it.
		Assert.False (Play.Find ("EventCanvas/Image").GetComponent<Image> ().enabled);
		Assert.True (Play.Has ("bgm: Sound/BGM/110"));
		Assert.True (Play.Has ("analytics: screen Library"));
		Assert.True (On ("Library/EVENT_4DAY_NIGHT_LOST_SHELF"));
		Assert.True (On ("Library/MAGATAMA_LIBRARY_2"));
		Assert.False (On ("Library/EVENT_3DAY_RETURN_BOX"));
		Assert.NotNull (GameObject.Find ("SpecialCanvas/PREFAB_FADE_IN"));
		Assert.Equal ("図書室（夜）", Play.Find ("UICanvas/PREFAB_ROOM_NAME(Clone)").GetComponentInChildren<Text> ().text);
		Assert.Equal ("…さっきの白い部屋、なんだったんだろう。", Play.Text ("UICanvas/TouchMsg/Msg/Text"));
		Assert.True (Play.Shown ("EventCanvas/CharaRight"));
		Assert.True (Data.GetEventFlg ("FLG_4DAY_LIBRARY_NIGHT_STORY"));
		Assert.True (Play.Shown ("UICanvas/Header/Candy"));
		Assert.True (Play.Find ("UICanvas/Header/SetItem/Image").GetComponent<Image> ().enabled);
	}

	[Fact]
	public void TappingTouchObjectsShowsTextStartsEventsAndPicksCandyOnce () {
		Play.At ("SCENE_SCHOOL_ROAD_1DAY", "FLG_FIRST_DAY_INTRO_STORY");
		Play.Tap ("PanoramaView/SchoolRoad/TEXT_SCHOOL_ROAD_SAKURA");
		Assert.Equal ("満開の桜並木だ。", Play.Text ("UICanvas/Msg/Text"));
		GameObject place = Play.Find ("PanoramaView/SchoolRoad");	// the place's objects off and on again
		place.SetActive (false);
		place.SetActive (true);
		Play.Tap ("PanoramaView/SchoolRoad/MAGATAMA_SCHOOL_ROAD_1");
		Assert.Equal (1, Data.GetAllMagatama ());
		Assert.True (Play.Has ("se: Sound/SE/146"));
		Assert.False (On ("SchoolRoad/MAGATAMA_SCHOOL_ROAD_1"));
		Play.Tap ("PanoramaView/SchoolRoad/MAGATAMA_SCHOOL_ROAD_1");	// a switched-off collider gets no touch
		Assert.Equal (1, Data.GetAllMagatama ());
		// The longer wait lets the schoolbook event finish before the item and the collider are
		// checked.
		Play.Tap ("PanoramaView/SchoolRoad/EVENT_1DAY_SCHOOLBOOK", 5f);
		Assert.True (Data.GetHasItem ("item_schoolbook"));
		Assert.False (On ("SchoolRoad/EVENT_1DAY_SCHOOLBOOK"));
		// Entering the scene again checks that the picked candy and the finished event stay off
		// after the view reloads.
		Play.Enter ("SCENE_SCHOOL_ROAD_1DAY");
		Assert.False (On ("SchoolRoad/MAGATAMA_SCHOOL_ROAD_1"));
		Assert.False (On ("SchoolRoad/EVENT_1DAY_SCHOOLBOOK"));
	}

	// conditionFlg, conditionFlgInNothing and sceneArray
	[Fact]
	public void TouchObjectsFollowTheirSceneAndFlagRules () {
		Play.At ("SCENE_CLASS_ROOM_2DAY", "FLG_2DAY_INTRO_STORY");
		// Objects of other days, or with unmet flags, start off. Tapping the teacher's desk then
		// switches the blackboard on.
		Assert.False (On ("ClassRoom/EVENT_4DAY_WATER_QUESTION"));
		Assert.False (On ("ClassRoom/MAGATAMA_CLASS_ROOM_2"));
		Assert.True (On ("ClassRoom/MAGATAMA_CLASS_ROOM_1"));
		Assert.False (On ("ClassRoom/EVENT_2DAY_BLACKBOARD"));
		Assert.False (On ("ClassRoom/EVENT_2DAY_CABINET"));
		Play.Tap ("PanoramaView/ClassRoom/EVENT_2DAY_TEACHER_DESK", 5f);
		Assert.False (On ("ClassRoom/EVENT_2DAY_TEACHER_DESK"));
		Assert.True (On ("ClassRoom/EVENT_2DAY_BLACKBOARD"));
		// Answering the daily question through its event key switches the blackboard off and the
		// locker on.
		Event ("EVENT_2DAY_ANSWER_DAILY_OK");
		Assert.False (On ("ClassRoom/EVENT_2DAY_BLACKBOARD"));
		Assert.True (On ("ClassRoom/EVENT_2DAY_LOCKER"));
	}

	[Fact]
	public void AnEventScriptRunsItsStepsThenWaitsOnItsPuzzleWithABackButton () {
		Play.At ("SCENE_SCHOOL_ROAD_1DAY", "FLG_FIRST_DAY_INTRO_STORY");
		// After 0.5 s the ghost scare is still on screen. The 2.5 s run below is what removes it.
		Play.Tap ("PanoramaView/SchoolRoad/EVENT_1DAY_VENDING_MACHINE", 0.5f);
		Assert.NotNull (GameObject.Find ("EventCanvas/PREFAB_SHAKE_GHOST"));
		Assert.True (Play.Has ("se: Sound/SE/52"));
		Assert.Contains (Engine.Records, r => r.StartsWith ("vibrate"));
		Assert.True (Data.GetEventFlg ("FLG_HORROR_SCHOOL_ROAD_VENDING_MACHINE_GHOST"));
		Assert.Equal ("…ミツケタ", Play.Text ("UICanvas/SpecialMsg/Text"));
		Engine.Run (2.5f);
		Assert.Null (GameObject.Find ("EventCanvas/PREFAB_SHAKE_GHOST"));
		Assert.True (Play.Find ("EventCanvas/Image").GetComponent<Image> ().enabled);
		Assert.StartsWith ("自販機の下に鉛筆", Play.Text ("UICanvas/TouchMsg/Msg/Text"));
		Play.Send ("Manager", "OnTouchTextNextBtn");
		Assert.NotNull (GameObject.Find ("EventCanvas/PREFAB_PENCIL"));
		Assert.True (Play.Shown ("EventCanvas/BackBtn"));
		Play.Send ("Manager", "OnReturnBtnFromEventCanvas", null, 1f);
		Assert.Null (GameObject.Find ("EventCanvas/PREFAB_PENCIL"));
		Assert.False (Play.Find ("EventCanvas/Image").GetComponent<Image> ().enabled);
		Assert.False (Play.Shown ("EventCanvas/BackBtn"));
	}

	// the jumps, taken and not taken; an unknown key
	[Fact]
	public void EventJumpsFollowFlagsUsedItemAndScene () {
		// The ghost flag given at the start makes the vending machine skip its scare: no sound 52,
		// and the pencil text comes straight away.
		Play.At ("SCENE_SCHOOL_ROAD_1DAY", "FLG_FIRST_DAY_INTRO_STORY", "FLG_HORROR_SCHOOL_ROAD_VENDING_MACHINE_GHOST");
		Play.Tap ("PanoramaView/SchoolRoad/EVENT_1DAY_VENDING_MACHINE", 0.5f);
		Assert.False (Play.Has ("se: Sound/SE/52"));
		Assert.StartsWith ("自販機の下に鉛筆", Play.Text ("UICanvas/TouchMsg/Msg/Text"));
		Play.Send ("Manager", "OnTouchTextNextBtn");
		Play.Send ("Manager", "OnReturnBtnFromEventCanvas", null, 1f);

		// With no item set, the drain port only sets its flag and gives nothing.
		Play.Tap ("PanoramaView/SchoolRoad/EVENT_1DAY_DRAINPORT");
		Assert.True (Data.GetEventFlg ("FLG_1DAY_GET_DRAINPORT_NECKLACE"));
		Assert.False (Data.GetHasItem ("item_necklace"));
		Play.Send ("Manager", "OnReturnBtnFromEventCanvas", null, 1f);
		// With the pencil-gum set as the item, the drain port gives the necklace, takes the
		// pencil-gum and clears the set item to "".
		Data.SetItemFlg ("item_pencil_gum");
		Data.SetItem = "item_pencil_gum";
		Play.Tap ("PanoramaView/SchoolRoad/EVENT_1DAY_DRAINPORT", 5f);
		Assert.True (Data.GetHasItem ("item_necklace"));
		Assert.False (Data.GetHasItem ("item_pencil_gum"));
		Assert.Equal ("", Data.SetItem);

		// EVENT_USE_SMAHO depends on the scene: here it brings the ghost, and on the fifth-day PC
		// room search it shows a message.
		Event ("EVENT_USE_SMAHO", 0.5f);
		Assert.True (Data.GetEventFlg ("FLG_HORROR_SD_GHOST"));
		// Lets the ghost sequence end before the same event is started again.
		Engine.Run (6f);
		Data.SceneString = "SCENE_PC_ROOM_5DAY_SEACH";
		Event ("EVENT_USE_SMAHO", 0.5f);
		Assert.Equal ("…たすけて。パソコンの中に、閉じこめられてるの。", Play.Text ("UICanvas/Msg/Text"));

		// An unknown key must change neither the scene string nor the loaded Unity scene.
		string scene = Data.SceneString;
		Event ("EVENT_NO_SUCH_KEY");
		Assert.Equal (scene, Data.SceneString);
		Assert.Equal ("Black", UnityEngine.SceneManagement.SceneManager.GetActiveScene ().name);
	}

	// next button, full-screen text, clear day and the next scene
	[Fact]
	public void NextButtonsAndFullTextCarryTheDayEndToTheNextScene () {
		Play.At ("SCENE_LIBRARY_3DAY_AFTER_SCHOOL_SEACH_END");
		Assert.StartsWith ("助かったよ", Play.Text ("UICanvas/TouchMsg/Msg/Text"));
		// Pressing Next tints the message frame grey (0.5), and letting go brings back white.
		Play.Pointer ("UICanvas/TouchMsg/Next", true);
		Assert.Equal (new Color (0.5f, 0.5f, 0.5f, 1f), Play.Find ("UICanvas/TouchMsg/Msg/Image").GetComponent<Image> ().color);
		Play.Pointer ("UICanvas/TouchMsg/Next", false);
		Assert.Equal (Color.white, Play.Find ("UICanvas/TouchMsg/Msg/Image").GetComponent<Image> ().color);
		Play.Click ("UICanvas/TouchMsg/Next");
		Assert.Equal ("さ、さあ！今日はもう帰ろ！", Play.Text ("UICanvas/TouchMsg/Msg/Text"));
		Play.Send ("Manager", "OnTouchTextNextBtn");
		Assert.Equal ("――その夜、職員室の鍵が一本なくなった。", Play.Text ("EventCanvas/PREFAB_FULL_TEXT/Text"));
		Play.Send ("EventCanvas/PREFAB_FULL_TEXT", "OnNext", null, 1.5f);
		Assert.Null (GameObject.Find ("EventCanvas/PREFAB_FULL_TEXT"));
		// Day 4 is marked in the day table as soon as the full text closes, before the scene
		// changes.
		Assert.True (Data.GetDayDic () ["4"]);
		Engine.Run (5f);
		Assert.Equal ("SCENE_STAFF_ROOM_4DAY", Data.SceneString);
		Assert.NotNull (GameObject.Find ("PanoramaView/StaffRoom"));
		Assert.Equal ("職員室", Play.Find ("UICanvas/PREFAB_ROOM_NAME(Clone)").GetComponentInChildren<Text> ().text);
	}

	// message box, item get, quiz
	[Fact]
	public void MessageAndItemGetCloseOnTapAndAQuizAnswerRunsItsEvent () {
		Play.At ("SCENE_CLASS_ROOM_2DAY", "FLG_2DAY_INTRO_STORY");
		Play.Tap ("PanoramaView/ClassRoom/TEXT_CLASS_ROOM_CLOCK");
		// Closes the clock message first, so the item-get window is the only popup checked below.
		Play.Send ("Manager", "OnMsgBox");
		Assert.False (Play.Shown ("UICanvas/Msg"));
		Play.Tap ("PanoramaView/ClassRoom/EVENT_2DAY_TEACHER_DESK", 0.5f);
		Assert.True (Play.Shown ("UICanvas/ItemGet"));
		Play.Send ("Manager", "OnCloseItemGet", null, 1f);
		Assert.False (Play.Shown ("UICanvas/ItemGet"));
		Assert.True (Data.GetEventFlg ("FLG_2DAY_GET_SEATCHART"));
		// Lets the item-get window finish closing before the blackboard is tapped.
		Engine.Run (1f);
		Play.Tap ("PanoramaView/ClassRoom/EVENT_2DAY_BLACKBOARD");
		// While the quiz is up, Next is hidden, so only an answer button can move on.
		Assert.False (Play.Shown ("UICanvas/TouchMsg/Next"));
		// Button 1 is the wrong answer: it shows a message and leaves FLG_2DAY_ANSWER_DAILY unset.
		// Button 2 sets the flag.
		Play.Click ("EventCanvas/PREFAB_QUESTION_DAILY/1", 2f);
		Assert.StartsWith ("違うみたい", Play.Text ("UICanvas/TouchMsg/Msg/Text"));
		Assert.False (Data.GetEventFlg ("FLG_2DAY_ANSWER_DAILY"));
		Play.Click ("UICanvas/TouchMsg/Next", 1f);
		Play.Tap ("PanoramaView/ClassRoom/EVENT_2DAY_BLACKBOARD");
		Play.Click ("EventCanvas/PREFAB_QUESTION_DAILY/2", 2f);
		Assert.True (Data.GetEventFlg ("FLG_2DAY_ANSWER_DAILY"));
		Assert.StartsWith ("日直は愛梨", Play.Text ("UICanvas/TouchMsg/Msg/Text"));
		Engine.Run (1f);
		Assert.Null (GameObject.Find ("EventCanvas/PREFAB_QUESTION_DAILY"));
	}

	// a yes/no question's own view: each button runs its answer's event
	[Fact]
	public void StaffRoomTvQuestionYesTurnsItOffAndNoWatchesToTheBadEnd () {
		const string tv = "PanoramaView/StaffRoom/EVENT_4DAY_NIGHT_TV";
		Play.At ("SCENE_STAFF_ROOM_4DAY_NIGHT_SEACH", "FLG_4DAY_NIGHT_STORY");
		Play.Tap (tv);
		Play.Click ("EventCanvas/PREFAB_QUESTION_TV/1", 2f);
		Assert.True (Data.GetEventFlg ("FLG_HORROR_STAFF_ROOM_TV_GHOST"));
		// Set up again from the same scene and flag, so the No answer starts as the Yes answer
		// did.
		Play.At ("SCENE_STAFF_ROOM_4DAY_NIGHT_SEACH", "FLG_4DAY_NIGHT_STORY");
		Play.Tap (tv);
		Play.Click ("EventCanvas/PREFAB_QUESTION_TV/2", 5f);
		Assert.False (Data.GetEventFlg ("FLG_HORROR_STAFF_ROOM_TV_GHOST"));
		Assert.Equal ("SCENE_STAFF_ROOM_BAT_END", Data.SceneString);
	}

	[Fact]
	public void ItemListShowsDetailsWithJudgedGenreUsesAnItemAndFillsWithHorrorEyes () {
		Play.At ("SCENE_CLASS_ROOM_4DAY_MORNING_SEACH", "FLG_3DAY_JADGE_BOOK_CAT");
		Data.SetItemFlg ("item_book_cat");
		Play.Send ("Manager", "OnTouchTextNextBtn", null, 1f);
		Play.Send ("UICanvas", "OnMenuItem");
		Transform list = Play.Find ("UICanvas/ItemPop/ItemListWindow").transform;
		// Nine entries: seven are horror eyes and the other two are items.
		Assert.Equal (9, list.childCount);
		Assert.Equal (7, list.Cast<Transform> ().Count (t => t.name == "item_horror_eye"));
		Play.Send ("UICanvas/ItemPop/ItemListWindow/item_book_cat", "OnItemIcon");
		Assert.Equal ("[猫の本]", Play.Text ("UICanvas/ItemPop/ItemDetail/ItemContents/Name"));
		// The genre shown is the judged one that goes with FLG_3DAY_JADGE_BOOK_CAT.
		Assert.Equal ("ジャンル「芸術書」", Play.Text ("UICanvas/ItemPop/ItemDetail/ItemContents/Contents"));
		Play.Send ("UICanvas/ItemPop", "OnItemActionBtn");
		Assert.Equal ("item_book_cat", Data.SetItem);
		Assert.Null (GameObject.Find ("UICanvas/ItemPop"));
		Assert.True (Play.Find ("UICanvas/Header/SetItem/Image").GetComponent<Image> ().enabled);
		Play.Send ("UICanvas", "OnMenuItem");
		Assert.Equal (2, Play.Find ("UICanvas/ItemPop/ItemListWindow").transform.childCount);
	}

	// ten items a page; the page feed keeps the selected item's frame
	[Fact]
	public void TheItemListShowsTenItemsAPageAndTheNextPageTheRest () {
		Play.At ("SCENE_SCHOOL_ROAD_1DAY", "FLG_FIRST_DAY_INTRO_STORY");
		foreach (string i in new[] { "item_schoolbook", "item_handkerchief", "item_pencil", "item_gum", "item_pencil_gum", "item_necklace", "item_ruler", "item_cabinet_key", "item_book_cat", "item_book_pizza", "item_book_keikoto" }) Data.SetItemFlg (i);
		Play.Send ("UICanvas", "OnMenuItem");
		const string pop = "UICanvas/ItemPop/";
		Transform list = Play.Find (pop + "ItemListWindow").transform;
		// The first page holds ten. The second page holds only the last two set, item_book_pizza
		// and item_book_keikoto.
		Assert.Equal (10, list.childCount);
		Play.Click (pop + "ItemListWindow/item_gum");
		Play.Click (pop + "PageFeed/Next");
		Assert.Equal (new[] { "item_book_pizza", "item_book_keikoto" }, list.Cast<Transform> ().Select (t => t.name));
		// The second page starts again at the first slot, (-298, 46).
		Assert.Equal (new Vector3 (-298f, 46f, 0f), list.Find ("item_book_pizza").localPosition);
		Play.Click (pop + "PageFeed/Prev");
		Assert.Equal (10, list.childCount);
		// Going back a page keeps item_gum's selection frame.
		Assert.NotNull (list.Find ("item_gum/ItemOnFrame"));
		Play.Click (pop + "ItemActionBtn/Match");	// matching from the first page, back on the second
		Play.Click (pop + "PageFeed/Next");
		Play.Click (pop + "ItemActionBtn/MatchBack");
		// MatchBack on the second page goes back to the detail of the item picked on the first
		// page, item_gum.
		Assert.Equal ("[ガム]", Play.Text (pop + "ItemDetail/ItemContents/Name"));
	}

	// combining
	[Fact]
	public void AMatchingPairMakesTheThirdItemAndItsEventAndOtherPairsDoNot () {
		Play.At ("SCENE_SCHOOL_ROAD_1DAY", "FLG_FIRST_DAY_INTRO_STORY");
		foreach (string i in new[] { "item_pencil", "item_gum", "item_ruler" }) Data.SetItemFlg (i);
		Play.Send ("UICanvas", "OnMenuItem");
		Play.Send ("UICanvas/ItemPop/ItemListWindow/item_pencil", "OnItemIcon");
		// Pencil with ruler is no pair: a message shows and both items stay. Pencil with gum makes
		// item_pencil_gum and uses up both.
		Play.Send ("UICanvas/ItemPop", "OnMatch");
		Play.Send ("UICanvas/ItemPop/ItemListWindow/item_ruler", "OnItemIcon");
		Play.Send ("UICanvas/ItemPop", "OnMatch");
		Assert.True (Play.Find ("UICanvas/ItemPop/MatchDetail/Text").GetComponent<Text> ().enabled);
		Assert.True (Data.GetHasItem ("item_pencil"));
		Assert.True (Data.GetHasItem ("item_ruler"));
		Play.Send ("UICanvas/ItemPop/ItemListWindow/item_gum", "OnItemIcon");
		Play.Send ("UICanvas/ItemPop", "OnMatch");
		Assert.True (Data.GetHasItem ("item_pencil_gum"));
		Assert.False (Data.GetHasItem ("item_pencil"));
		Assert.False (Data.GetHasItem ("item_gum"));
		Assert.Equal ("鉛筆の先にガムをくっつけた。", Play.Text ("UICanvas/Msg/Text"));
		Assert.Equal ("[ガム付き鉛筆]", Play.Text ("UICanvas/ItemPop/ItemDetail/ItemContents/Name"));
	}

	[Fact]
	public void ArchiveButtonOpensThenClosesThePopup () {
		Play.At ("SCENE_SCHOOL_ROAD_1DAY", "FLG_FIRST_DAY_INTRO_STORY");
		Play.Send ("UICanvas", "OnArchive");
		Assert.NotNull (GameObject.Find ("UICanvas/ArchivePop"));
		// Opening the archive shows an interstitial and stops touches until the archive closes
		// again.
		Assert.True (Play.Has ("ad: interstitial show 0"));
		Assert.False (Data.CanTouchFlg);
		Play.Send ("UICanvas", "OnArchive");
		Assert.Null (GameObject.Find ("UICanvas/ArchivePop"));
		Assert.True (Data.CanTouchFlg);
	}

	// the files got in the table's order, unread ones new; one opens large and is read
	[Fact]
	public void ArchiveListsTheFilesGotAndOpensOneLarge () {
		const string Pop = "UICanvas/ArchivePop";
		Play.At ("SCENE_CLASS_ROOM_2DAY", "FLG_2DAY_INTRO_STORY");
		Data.SetArchiveGet ("archive_sakura_diary");
		Data.SetArchiveGet ("archive_seat_chart");
		Play.Send ("UICanvas", "OnArchive");
		// Files got come first in the table's order, not in the order they were set, so the seat
		// chart comes before the sakura diary.
		Assert.Equal (new[] { "archive_seat_chart", "archive_sakura_diary", "file_return_warehouse_memo", "file_ghoulian_1" },
			Play.Find (Pop + "/List").transform.Cast<Transform> ().Select (t => t.name).ToArray ());
		Assert.Equal ("archive_sakura_diary", Play.Find (Pop + "/List/archive_sakura_diary").GetComponent<Image> ().sprite.name);
		Play.Click (Pop + "/List/archive_sakura_diary");
		Assert.Equal ("archive_sakura_diary", Play.Find (Pop + "/File/Image").GetComponent<Image> ().sprite.name);
		Assert.False (Play.Shown (Pop + "/List"));
		Play.Click (Pop + "/File/Back");
		Play.Click (Pop + "/Close");
		Assert.False (Play.Shown (Pop));
		Play.Send ("UICanvas", "OnArchive");
		// Opening the diary marks it read, so its New badge goes away. The seat chart, never
		// opened, keeps its badge.
		Assert.False (Play.Shown (Pop + "/List/archive_sakura_diary/New"));
		Assert.True (Play.Shown (Pop + "/List/archive_seat_chart/New"));
	}

	static string[] Hints () =>
		Play.Find ("UICanvas/HintPop/List/HintList/Content").transform.Cast<Transform> ().Select (t => t.name).ToArray ();

	[Fact]
	public void HintsOfThisPlaceAreListedReleasedForCandyOrSendToTheShop () {
		Play.At ("SCENE_SCHOOL_ROAD_1DAY", "FLG_FIRST_DAY_INTRO_STORY");
		// One free candy covers hint 1 (×1). After that the candy is gone, so hint 2 offers the
		// shop instead of YES/NO.
		Data.AddFreeMagatama (1);
		Play.Send ("UICanvas", "OnHint");
		Assert.Equal (new[] { "1", "2", "13" }, Hints ());
		Play.Send ("UICanvas/HintPop/List/HintList/Content/1", "OnBtn");
		Assert.Equal ("×1", Play.Text ("UICanvas/HintPop/MagatamaPop/PopText/Count"));
		Play.Click ("UICanvas/HintPop/MagatamaPop/MagatamaSelectBtn/YES");
		Assert.Equal (0, Data.GetAllMagatama ());
		Assert.True (Data.IsHintRelease ("1"));
		Assert.StartsWith ("サクラの落とし物は", Play.Text ("UICanvas/HintPop/Contents/Text"));
		Play.Click ("UICanvas/HintPop/Contents/Back");
		// A released hint hides its cost and opens straight to its text.
		Assert.False (Play.Shown ("UICanvas/HintPop/List/HintList/Content/1/Count"));
		Play.Send ("UICanvas/HintPop/List/HintList/Content/1", "OnBtn");
		Assert.True (Play.Shown ("UICanvas/HintPop/Contents"));
		Play.Send ("UICanvas/HintPop", "OnCloseHintContents");
		Play.Send ("UICanvas/HintPop/List/HintList/Content/2", "OnBtn");
		Assert.True (Play.Shown ("UICanvas/HintPop/MagatamaPop/ShopBtn"));
		Assert.False (Play.Shown ("UICanvas/HintPop/MagatamaPop/MagatamaSelectBtn"));
		Play.Click ("UICanvas/HintPop/MagatamaPop/ShopBtn/Shop");
		Assert.True (Play.Shown ("UICanvas/HintPop/Shop"));
	}

	// the store's prices come while the hint popup's shop is still hidden; a bought no-ad pack takes the ads down at once
	[Fact]
	public void TheHintPopupsShopHasStorePricesAndTheNoAdPackStopsTheAds () {
		Play.At ("SCENE_SCHOOL_ROAD_1DAY", "FLG_FIRST_DAY_INTRO_STORY");
		PlayerPrefs.SetString ("user_id", "u17");
		Play.Send ("UICanvas", "OnHint");
		Play.Click ("UICanvas/HintPop/List/Shop");
		string shop = "UICanvas/HintPop/Shop/Scroll/Viewport/Content/";
		// Prices come from the store stub's six products in their listed order; the no-ad pack
		// costs 360.
		Assert.Equal (new[] { "¥ 120", "¥ 240", "¥ 360", "¥ 480", "¥ 600", "¥ 360" }, new[] { "1", "2", "3", "4", "5", "Ad" }.Select (n => Play.Text (shop + n + "/Price")));
		// The store stub never sells, so the no-ad pack is marked as owned before the buy.
		AndroidInAppPurchaseManager.Client.Inventory.MarkPurchasedForTest ("detective_not_ad");
		Play.Click (shop + "Ad");
		// Cleared just before the purchase, so the ad-hide records checked below can only come
		// from it.
		Engine.Records.Clear ();
		Play.Send ("UICanvas/HintPop/NotAdPurchasePop", "OnYes", null, 0f);
		Assert.True (Data.IsPurchaseAds);
		Assert.True (Play.Has ("ad: banner hide 0"));
		Assert.True (Play.Has ("ad: native hide"));
	}

	[Fact]	// releasing the last hint unlocks achievement 17
	public void ReleasingTheLastHintUnlocksItsAchievement () {
		Play.At ("SCENE_SCHOOL_ROAD_1DAY", "FLG_FIRST_DAY_INTRO_STORY");
		// Hints released directly must not unlock the achievement. Only the last release made
		// through the popup does.
		foreach (string no in Data.GetHintDic ().Keys) if (no != "1") Data.SetHintRelease (no);
		Assert.DoesNotContain (Engine.Records, r => r.StartsWith ("achievement"));
		Data.AddFreeMagatama (1);
		Play.Send ("UICanvas", "OnHint");
		Play.Send ("UICanvas/HintPop/List/HintList/Content/1", "OnBtn");
		// true is the YES answer.
		Play.Send ("UICanvas/HintPop", "OnMagatamaReleaseSelectBtn", true);
		Assert.True (Play.Has ("achievement: ACHIEVEMENT_ID_17"));
	}

	// filtering by place, scene, flags and clears; free candy first, the paid rest to the server
	[Fact]
	public void HintFilteringAndCandySpendingFreeFirstThenPaidSentToTheServer () {
		Play.At ("SCENE_SCHOOL_ROAD_1DAY", "FLG_FIRST_DAY_INTRO_STORY", "FLG_1DAY_GET_HANDKERCHIEF", "FLG_1DAY_GET_DRAINPORT_NECKLACE");
		// An account on the local game server is needed, so that the paid spend can be read back
		// from the server below.
		Client.GetInstance ().CreateAccount (Client.GetInstance ().CreateAccountSuccess);
		// WWW answers at once and a coroutine gets the answer the next frame, so 0.1 s is enough.
		Engine.Run (0.1f);
		Assert.True (PlayerPrefs.HasKey ("user_id"));
		// ClearCount 1 and the two extra flags change the list: hint 2 drops out and hint 51 comes
		// in.
		Data.ClearCount = 1;
		Data.AddFreeMagatama (1);
		Data.AddPayMagatama (5);
		Play.Send ("UICanvas", "OnHint");
		Assert.Equal (new[] { "1", "3", "13", "51" }, Hints ());
		Play.Send ("UICanvas/HintPop/List/HintList/Content/51", "OnBtn");
		Play.Send ("UICanvas/HintPop", "OnMagatamaReleaseSelectBtn", true);
		// Hint 51 costs 3 candy: the 1 free candy is spent first, then 2 of the 5 paid, which
		// leaves 3 paid.
		Assert.Equal (0, Data.GetAllMagatama () - Data.GetPayMagatama ());
		Assert.Equal (3, Data.GetPayMagatama ());
		Assert.True (Play.Has ("analytics: event Hint/Release/No:51"));
		string server = null;
		// The server's not_ad answer carries its own magatama count, so "3" shows the paid spend
		// was sent to it.
		Client.GetInstance ().SetClientStatusNotAd (r => server = (string)r ["magatama"]);
		Engine.Run (0.1f);
		Assert.Equal ("3", server);
	}

	[Fact]
	public void AdsShowBannerNativeAndAMovieButtonThatGivesOneCandy () {
		Play.Boot ("Black");
		Assert.True (Play.Has ("ad: banner show 0"));
		Assert.True (Play.Has ("ad: native show"));
		Data.SetEventFlg ("FLG_FIRST_DAY_INTRO_STORY");
		Play.Enter ("SCENE_SCHOOL_ROAD_1DAY");
		Assert.True (Play.Shown ("UICanvas/Movie"));
		// At 0.05 s the movie has started but not paid out yet. The 0.5 s run then gives 1 candy
		// and brings the button back.
		Play.Send ("UICanvas", "OnMovie", null, 0.05f);
		Assert.True (Play.Has ("ad: movie show"));
		Assert.True (Play.Has ("analytics: event MovieAds/PlayAds/Header Ads"));
		Assert.False (Play.Shown ("UICanvas/Movie"));
		Engine.Run (0.5f);
		Assert.Equal (1, Data.GetAllMagatama ());
		Assert.Equal ("1", Play.Text ("UICanvas/Header/Candy/Text"));
		Assert.True (Play.Shown ("UICanvas/Movie"));
		Play.Send ("UICanvas", "OnHint");
		// The hint popup's movie button also gives 1 candy, making 2 in all.
		Play.Send ("UICanvas/HintPop", "OnMovie", null, 0.5f);
		Assert.Equal (2, Data.GetAllMagatama ());
	}

	[Fact]
	public void TheNoAdPurchaseStopsEveryAd () {
		Play.Boot ("Black");
		// The purchase flag is set, then the game boots again from the saved data, so no ad is
		// asked for from the start: no "ad: " record at all.
		Data.IsPurchaseAds = true;
		Data.SetEventFlg ("FLG_FIRST_DAY_INTRO_STORY");
		Play.Boot ("Black", Application.persistentDataPath);
		Play.Send ("UICanvas", "OnArchive");
		Play.Send ("UICanvas", "OnMovie");
		Assert.DoesNotContain (Engine.Records, r => r.StartsWith ("ad: "));
		Assert.False (Play.Shown ("UICanvas/Movie"));
	}

	[Fact]
	public void MapShowsFloorsCurrentAndClosedPlacesAndMovesAfterTheInterstitial () {
		Play.At ("SCENE_STAFF_ROOM_4DAY", "FLG_4DAY_MORNING_STORY");
		Play.Send ("UICanvas", "OnMap");
		// The current room's button is off and uses its _02 sprite. A closed room (PC room) is
		// also off and uses _03.
		Assert.False (Play.Find ("UICanvas/MapPop/MAP_1F/StaffRoom").GetComponent<Button> ().interactable);
		Assert.Equal ("StaffRoom_02", Play.Find ("UICanvas/MapPop/MAP_1F/StaffRoom").GetComponent<Image> ().sprite.name);
		Assert.True (Play.Find ("UICanvas/MapPop/MAP_1F/Library").GetComponent<Button> ().interactable);
		Assert.False (Play.Find ("UICanvas/MapPop/1F").GetComponent<Button> ().interactable);
		Play.Click ("UICanvas/MapPop/2F");
		Assert.Null (GameObject.Find ("UICanvas/MapPop/MAP_1F"));
		Assert.True (Play.Find ("UICanvas/MapPop/MAP_2F/ClassRoom").GetComponent<Button> ().interactable);
		Assert.False (Play.Find ("UICanvas/MapPop/MAP_2F/PCRoom").GetComponent<Button> ().interactable);
		Assert.Equal ("PCRoom_03", Play.Find ("UICanvas/MapPop/MAP_2F/PCRoom").GetComponent<Image> ().sprite.name);
		Play.Click ("UICanvas/MapPop/1F");
		// At 0.02 s the interstitial has shown but the old view is still there. The move to the
		// library comes within the next 2 s.
		Play.Click ("UICanvas/MapPop/MAP_1F/Library", 0.02f);
		Assert.True (Play.Has ("ad: interstitial show 1"));
		Assert.NotNull (GameObject.Find ("PanoramaView/StaffRoom"));
		Engine.Run (2f);
		Assert.Equal ("SCENE_LIBRARY_4DAY", Data.SceneString);
		Assert.NotNull (GameObject.Find ("PanoramaView/Library"));
	}

	[Fact]
	public void SaveToTheSlotThenLoadItFromTheTitle () {
		Play.At ("SCENE_CLASS_ROOM_2DAY", "FLG_2DAY_INTRO_STORY", "FLG_2DAY_GET_SEATCHART");
		string dir = Application.persistentDataPath;
		Assert.False (Play.Shown ("UICanvas/Header/Save"));	// no save without the no-ad pack
		PlayerPrefs.SetString ("user_id", "u20");
		void NoAdPopup (string button) {	// the hint popup's shop, its no-ad pack, one of the popup's buttons
			Play.Send ("UICanvas", "OnHint");
			Play.Click ("UICanvas/HintPop/List/Shop");
			Play.Click ("UICanvas/HintPop/Shop/Scroll/Viewport/Content/Ad");
			Play.Click ("UICanvas/HintPop/NotAdPurchasePop/" + button);
		}
		// Close on the no-ad popup closes the whole hint popup and buys nothing.
		NoAdPopup ("Close");
		Assert.False (Play.Shown ("UICanvas/HintPop"));
		// Marked as owned because the store stub never sells.
		AndroidInAppPurchaseManager.Client.Inventory.MarkPurchasedForTest ("detective_not_ad");
		NoAdPopup ("Main/YES");
		Play.Enter ("SCENE_CLASS_ROOM_2DAY");
		Data.SetItemFlg ("item_ruler");
		Play.Click ("UICanvas/Header/Save", 0.1f);
		Assert.False (Data.CanPushUIFlg);	// the save tutorial holds the menus
		Play.Click ("UICanvas/SavePop/Tutorial/OK");
		Assert.True (Data.CanPushUIFlg);
		Assert.Null (GameObject.Find ("UICanvas/SavePop/Tutorial"));
		Play.Click ("UICanvas/SavePop/Yes");
		Assert.False (Play.Shown ("UICanvas/SavePop"));
		// Data is wiped before the title boots, so the checks below can only pass if the slot load
		// brings it back.
		Data.InitAllData ();
		Play.Boot ("Title", dir);
		// Gives the title time to start before its load button is used.
		Engine.Run (8f);
		Play.Send ("UICanvas", "OnSaveLoad");
		Play.Send ("UICanvas/SavedataLoadPop", "OnYes", null, 5f);
		Assert.Equal ("SCENE_CLASS_ROOM_2DAY", Data.SceneString);
		Assert.True (Data.GetEventFlg ("FLG_2DAY_GET_SEATCHART"));
		Assert.True (Data.GetHasItem ("item_ruler"));
		Assert.NotNull (GameObject.Find ("PanoramaView/ClassRoom"));
	}

	// what the slot does not take back
	[Fact]
	public void LoadingTheSlotKeepsCandyHintsSettingsAndTheNoAdPurchase () {
		Play.Boot ("Black");
		// The slot is saved before these changes. Loading it drops the intro flag but keeps what
		// follows: candy (2 free + 3 paid = 5), candy pick-up flags, released hints, sound
		// settings and the no-ad purchase.
		Data.SaveSlot ();
		Data.AddFreeMagatama (2);
		Data.AddPayMagatama (3);
		Data.SetEventFlg ("MAGATAMA_SCHOOL_ROAD_1");
		Data.SetHintRelease ("13");
		Data.IsSE = false;
		Data.IsPurchaseAds = true;
		Data.SetEventFlg ("FLG_FIRST_DAY_INTRO_STORY");
		Assert.True (Data.LoadSlot ());
		Assert.False (Data.GetEventFlg ("FLG_FIRST_DAY_INTRO_STORY"));
		Assert.Equal (5, Data.GetAllMagatama ());
		Assert.Equal (3, Data.GetPayMagatama ());
		Assert.True (Data.GetEventFlg ("MAGATAMA_SCHOOL_ROAD_1"));
		Assert.True (Data.IsHintRelease ("13"));
		Assert.False (Data.IsSE);
		Assert.True (Data.IsPurchaseAds);
	}
}
