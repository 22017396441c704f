// Puzzles, long presses/drags/tilt, the last game, horror, endings, picture frame,
// analytics and the save — each opened the way the player opens it (tap, button, drag, press, tilt).
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// xUnit runs these facts one at a time because of the assembly attribute in Play. Every fact
/// drives the same static Engine and GameData, and each starts over through Play.At or Play.Boot,
/// which reset the engine.
/// </summary>
public class PuzzleTests {
	/// <summary>
	/// This is read anew on each use, so it gives the instance left by the latest Boot or At, not
	/// one held from before.
	/// </summary>
	static GameData Data => GameData.Instance;

	/// <summary>
	/// Each send is followed by 0.5 s of engine time, so Next (3) turns three message pages over
	/// 1.5 s.
	/// </summary>
	static void Next (int times = 1) {
		for (int i = 0; i < times; i++) Play.Send ("Manager", "OnTouchTextNextBtn", null, 0.5f);
	}

	/// <summary>
	/// The pointer goes down, the hold runs as engine time, and then the pointer is released. The
	/// views under test tell a short press from a long one by this hold, as with 0.1 s against 0.5
	/// s on the PC switch below.
	/// </summary>
	static void Press (string path, float seconds) {
		Play.Pointer (path, true);
		Engine.Run (seconds);
		if (Play.Shown (path)) Play.Pointer (path, false);	// a long press may have closed it
	}

	/// <summary>
	/// IT_Gesture.Drag feeds ten moves by default, one frame each, so Drag (0, 0, 0, -200) gives
	/// ten deltas of (0, -20). The 0.5 s after lets the view answer before the next step.
	/// </summary>
	static void Drag (float x1, float y1, float x2, float y2) {
		IT_Gesture.Drag (new Vector2 (x1, y1), new Vector2 (x2, y2));
		Engine.Run (0.5f);
	}

	/// <summary>
	/// Buttons "1" to "3" under the prefab are clicked code[0], code[1] and code[2] times, 0.05 s
	/// apart, so code needs at least three entries. The facts read each click as raising its digit
	/// by one from zero: 8, 3 and 4 clicks, then one more on the third, give 835.
	/// </summary>
	static void Dial (string prefab, params int[] code) {
		for (int b = 0; b < 3; b++)
			for (int i = 0; i < code[b]; i++) Play.Click ("EventCanvas/" + prefab + "/" + (b + 1), 0.05f);
		Engine.Run (8f);
	}


	// ---- dial locks and the PC password ----

	[Fact]
	public void DialLocksOpenAt835And409OnlyAtTheRightCode () {
		Play.At ("SCENE_CLASS_ROOM_2DAY", "FLG_2DAY_INTRO_STORY", "FLG_2DAY_ANSWER_DAILY");
		Play.Tap ("PanoramaView/ClassRoom/EVENT_2DAY_LOCKER");
		Dial ("PREFAB_LOCKER_KEY", 8, 3, 4);
		// At 834 the locker stays shut.
		Assert.False (Data.GetEventFlg ("FLG_2DAY_OPEN_LOCKER"));
		// The extra click takes the third digit to 5, and the 8 s wait comes before the flag and
		// the ruler are checked.
		Play.Click ("EventCanvas/PREFAB_LOCKER_KEY/3", 8f);
		Assert.True (Data.GetEventFlg ("FLG_2DAY_OPEN_LOCKER"));
		Assert.True (Data.GetHasItem ("item_ruler"));

		Play.At ("SCENE_STAFF_ROOM_4DAY_NIGHT_SEACH", "FLG_4DAY_NIGHT_STORY");
		Play.Tap ("PanoramaView/StaffRoom/EVENT_4DAY_NIGHT_DESK");
		// One message page stands before the keypad here.
		Next ();
		Dial ("PREFAB_NUMBER_KEY", 4, 0, 9);
		// After 409 the keypad view is closed and the watch is given.
		Assert.False (Play.Shown ("EventCanvas/PREFAB_NUMBER_KEY"));
		Assert.True (Data.GetHasItem ("item_watch"));
	}

	[Fact]
	public void PcPassword910LogsInWrongDigitsShowTheHintAndReset () {
		Play.At ("SCENE_PC_ROOM_5DAY", "FLG_5DAY_INTRO_STORY", "FLG_5DAY_PC_ON", "FLG_5DAY_PC_PASS_HINT_STORY");
		Play.Tap ("PanoramaView/PCRoom/EVENT_5DAY_PC");
		const string pc = "EventCanvas/PREFAB_PC_PASSWORD";
		// 911 is a wrong code. Enter shows the hint, and 2 s later the input reads empty again.
		foreach (string k in new[] { "9", "1", "1" }) Play.Click (pc + "/Key/" + k, 0.1f);
		Play.Click (pc + "/Enter");
		Assert.True (Play.Shown (pc + "/PassHint"));
		Engine.Run (2f);
		Assert.Equal ("", Play.Text (pc + "/Input"));
		// These keys are sent as OnKey messages rather than clicks. They include "x", which the
		// next assert expects to be dropped, leaving "910".
		foreach (string k in new[] { "9", "x", "1", "0" }) Play.Send (pc, "OnKey", k, 0.1f);
		Assert.Equal ("910", Play.Text (pc + "/Input"));
		Play.Click (pc + "/Enter", 1f);
		Assert.True (Data.GetEventFlg ("FLG_5DAY_SUCCESS_LOGIN"));
		Assert.False (Play.Shown (pc));
	}

	// ---- water jugs, colour memory, pipe puzzle, candy skip ----

	[Fact]
	public void WaterJugsMeasureFiveLitresAndPickingTheSameJugTwiceIsHarmless () {
		Play.At ("SCENE_CLASS_ROOM_4DAY_MORNING_SEACH", "FLG_4DAY_MORNING_STORY", "FLG_4DAY_CLASS_ROOM_MORNING");
		Play.Tap ("PanoramaView/ClassRoom/EVENT_4DAY_WATER_QUESTION");
		Next ();
		const string w = "EventCanvas/PREFAB_WATER_QUESTION";
		// The first click picks jug 10, and a second click on the same jug drops the pick: its
		// mask goes off and the guide asks again for a jug.
		Play.Click (w + "/10", 0.1f);
		Play.Click (w + "/10", 0.1f);
		Assert.False (Play.Find (w + "/10/Mask").GetComponent<Image> ().enabled);
		Assert.Equal ("水を移動する容器を選択してください。", Play.Text (w + "/Guide"));
		// Read as (from, to) pairs, these are eight pours: 10 to 7, 7 to 3, 3 to 10, 7 to 3, 3 to
		// 10, 7 to 3, 10 to 7, 7 to 3. Each pour gets 1.5 s.
		int[] pours = { 10, 7, 7, 3, 3, 10, 7, 3, 3, 10, 7, 3, 10, 7, 7, 3 };
		for (int i = 0; i < pours.Length; i += 2) {
			Play.Click (w + "/" + pours[i], 0.1f);
			Play.Click (w + "/" + pours[i + 1], 1.5f);
		}
		// Jug 7's image named 5 is on and the one named 6 is off, which the fact takes as exactly
		// five litres.
		Assert.True (Play.Find (w + "/7/5").GetComponent<Image> ().enabled);
		Assert.False (Play.Find (w + "/7/6").GetComponent<Image> ().enabled);
		Engine.Run (3f);
		Assert.True (Data.GetEventFlg ("FLG_4DAY_CLEAR_WATER_QUESTION"));
	}

	// the colours as the player sees them light up, until the answer buttons show
	static List<int> WatchColours () {
		var seen = new List<int> ();
		int lit = 0;
		// This steps one frame at a time, at most 600 frames, until the answer buttons appear.
		for (int f = 0; f < 60 * 10 && !Play.Shown ("EventCanvas/PREFAB_COLOR_BOX/Btn"); f++) {
			Engine.Step ();
			int now = 0;
			// After this loop, "now" is the highest-numbered lit colour, or 0 when none is lit.
			for (int c = 1; c <= 5; c++)
				if (Play.Find ("EventCanvas/PREFAB_COLOR_BOX/Color/" + c).GetComponent<Image> ().enabled) now = c;
			// A colour is recorded only when something lights after a frame with none lit. A
			// colour held over many frames counts once, but two colours lit back to back with no
			// dark frame between count as one.
			if (now != 0 && lit == 0) seen.Add (now);
			lit = now;
		}
		return seen;
	}

	[Fact]
	public void ColourMemoryGameRestartsOnAMistakeAndClearsWhenRepeated () {
		Play.At ("SCENE_STAFF_ROOM_4DAY_NIGHT_SEACH", "FLG_4DAY_NIGHT_STORY", "FLG_4DAY_NIGHT_FIT_WATCH");
		Play.Tap ("PanoramaView/StaffRoom/EVENT_4DAY_NIGHT_COLOR_BOX", 0.2f);
		const string box = "EventCanvas/PREFAB_COLOR_BOX";
		List<int> colours = WatchColours ();
		// The sequence is expected to be five colours long.
		Assert.Equal (5, colours.Count);
		// colours[0] % 5 + 1 is always a colour other than the first: 5 gives 1 and 3 gives 4. The
		// miss plays SE 28 and hides the buttons.
		Play.Click (box + "/Btn/" + (colours[0] % 5 + 1), 0.1f);
		Assert.True (Play.Has ("se: Sound/SE/28"));
		Assert.False (Play.Shown (box + "/Btn"));
		Engine.Run (2f);
		// After 2 s the sequence shows again. It is watched anew rather than reused, then pressed
		// in order.
		colours = WatchColours ();
		foreach (int c in colours) Play.Click (box + "/Btn/" + c, 0.1f);
		Engine.Run (5f);
		Assert.True (Data.GetHasItem ("item_lost_article_key"));
	}

	[Fact]
	public void PipePuzzleClearsWhenEveryPieceConnectsAndShowsTheGhost () {
		Play.At ("SCENE_PC_ROOM_5DAY_SEACH", "FLG_5DAY_SUCCESS_LOGIN", "FLG_5DAY_TEL_AKIHO", "FLG_5DAY_GET_USB");
		Play.Tap ("PanoramaView/PCRoom/EVENT_5DAY_NIGHT_PC");
		Next ();
		// Two clicks on piece 3 leave the puzzle unsolved. A third click on it and one on piece 1
		// complete it, and the ghost view shows at once.
		Play.Click ("EventCanvas/PREFAB_PUZZLE/Piece/3");
		Play.Click ("EventCanvas/PREFAB_PUZZLE/Piece/3");
		Assert.False (Play.Shown ("EventCanvas/PREFAB_PC_GHOST"));
		Play.Click ("EventCanvas/PREFAB_PUZZLE/Piece/3");
		Play.Click ("EventCanvas/PREFAB_PUZZLE/Piece/1");
		Assert.True (Play.Shown ("EventCanvas/PREFAB_PC_GHOST"));
		Engine.Run (4f);
		Assert.True (Data.GetEventFlg ("FLG_5DAY_NIGHT_PUZZLE_CLEAR"));
	}

	/// <summary>
	/// Each row gives the scene, the touch object under PanoramaView, the puzzle view and its hint
	/// popup, the flag a skip sets, the hint number sent to analytics, and then the flags the scene
	/// needs.
	/// </summary>
	[Theory]
	[InlineData ("SCENE_CLASS_ROOM_4DAY_MORNING_SEACH", "ClassRoom/EVENT_4DAY_WATER_QUESTION", "PREFAB_WATER_QUESTION", "PREFAB_WATER_QUESTION_HINT_POP", "FLG_4DAY_CLEAR_WATER_QUESTION", "41", "FLG_4DAY_MORNING_STORY", "FLG_4DAY_CLASS_ROOM_MORNING")]
	[InlineData ("SCENE_STAFF_ROOM_4DAY_NIGHT_SEACH", "StaffRoom/EVENT_4DAY_NIGHT_COLOR_BOX", "PREFAB_COLOR_BOX", "PREFAB_COLOR_BOX_HINT_POP", "FLG_4DAY_NIGHT_GET_LOST_ARTICLE_KEY", "42", "FLG_4DAY_NIGHT_STORY", "FLG_4DAY_NIGHT_FIT_WATCH")]
	[InlineData ("SCENE_PC_ROOM_5DAY_SEACH", "PCRoom/EVENT_5DAY_NIGHT_PC", "PREFAB_PUZZLE", "PREFAB_PC_PUZZLE_HINT_POP", "FLG_5DAY_NIGHT_PUZZLE_CLEAR", "43", "FLG_5DAY_SUCCESS_LOGIN", "FLG_5DAY_TEL_AKIHO", "FLG_5DAY_GET_USB")]
	public void CandySkipClearsAPuzzleForFiveCandyButTooFewSendToTheShop (string scene, string touch, string puzzle, string pop, string flag, string hint, params string[] flags) {
		Play.At (scene, flags);
		// Spending the whole count leaves zero, so the 4 free candy added next are the player's
		// only ones.
		Data.ReduceMagatama (Data.GetAllMagatama ());
		Data.AddFreeMagatama (4);
		Play.Tap ("PanoramaView/" + touch);
		// Only some puzzles open behind a message page, so Next runs only when its button shows.
		if (Play.Shown ("UICanvas/TouchMsg/Next")) Next ();
		// With 4 candy, one short of the 5 the skip costs, Candy opens PREFAB_REDUCE_MAGATAMA
		// instead of the hint popup.
		Play.Click ("EventCanvas/" + puzzle + "/Candy");
		Assert.True (Play.Shown ("EventCanvas/PREFAB_REDUCE_MAGATAMA"));
		Assert.False (Play.Shown ("EventCanvas/" + pop));
		// Right closes that popup, and 3 more candy make 7.
		Play.Click ("EventCanvas/PREFAB_REDUCE_MAGATAMA/Right");
		Data.AddFreeMagatama (3);
		Play.Click ("EventCanvas/" + puzzle + "/Candy");
		// YES spends 5 of the 7, leaving the 2 asserted next, and the puzzle's flag is set without
		// solving it.
		Play.Click ("EventCanvas/" + pop + "/SelectBtn/YES", 5f);
		Assert.Equal (2, Data.GetAllMagatama ());
		Assert.True (Data.GetEventFlg (flag));
		Assert.True (Play.Has ("analytics: event Hint/Release/No:" + hint));
	}

	// ---- long presses, drags and tilt ----

	[Fact]
	public void LongPressesTurnOnThePcAndTurnTheSignButAShortPressDoesNot () {
		Play.At ("SCENE_PC_ROOM_5DAY", "FLG_5DAY_INTRO_STORY");
		Play.Tap ("PanoramaView/PCRoom/EVENT_5DAY_PC");
		Next ();
		// A 0.1 s hold leaves the switch's timer fill at 0 and the PC off. The 0.5 s hold, with 1
		// s after, turns it on.
		Press ("EventCanvas/PREFAB_PC_SWITCH/Switch", 0.1f);
		Assert.Equal (0f, Play.Find ("EventCanvas/PREFAB_PC_SWITCH/Timer").GetComponent<Image> ().fillAmount);
		Assert.False (Data.GetEventFlg ("FLG_5DAY_PC_ON"));
		Press ("EventCanvas/PREFAB_PC_SWITCH/Switch", 0.5f);
		Engine.Run (1f);
		Assert.True (Data.GetEventFlg ("FLG_5DAY_PC_ON"));

		Play.At ("SCENE_SCHOOL_ROAD_1DAY", "FLG_FIRST_DAY_INTRO_STORY");
		Play.Tap ("PanoramaView/SchoolRoad/EVENT_1DAY_CROSSROAD_SIGN");
		Next ();
		// The sign takes the same 0.5 s hold, and 6 s pass before the gum is checked.
		Press ("EventCanvas/PREFAB_CROSSROAD_SIGN/Sign", 0.5f);
		Engine.Run (6f);
		Assert.True (Data.GetHasItem ("item_gum"));
	}

	[Fact]
	public void DragsPullTheHandkerchiefAndScreenDownAndSweepTheRuler () {
		Play.At ("SCENE_SCHOOL_ROAD_1DAY", "FLG_FIRST_DAY_INTRO_STORY");
		Play.Tap ("PanoramaView/SchoolRoad/EVENT_1DAY_POLE");
		Next ();
		// A 50-pixel drag up gives nothing, while 200 pixels down pulls the handkerchief out.
		Drag (0, 0, 0, 50);
		Assert.False (Data.GetHasItem ("item_handkerchief"));
		Drag (0, 0, 0, -200);
		Engine.Run (5f);
		Assert.True (Data.GetHasItem ("item_handkerchief"));

		Play.At ("SCENE_CLASS_ROOM_2DAY", "FLG_2DAY_INTRO_STORY");
		Play.Tap ("PanoramaView/ClassRoom/EVENT_2DAY_SCREEN");
		Next ();
		Drag (0, 0, 0, -100);
		Engine.Run (5f);
		Assert.True (Data.GetHasItem ("item_cabinet_key"));

		Play.At ("SCENE_PC_ROOM_5DAY", "FLG_5DAY_INTRO_STORY");
		// The ruler is set as the item in use, as the item menu sets it.
		Data.SetItem = "item_ruler";
		Play.Tap ("PanoramaView/PCRoom/EVENT_5DAY_DESK_GAP");
		Next ();
		// A 100-pixel sweep right then left gives no card. The second pair differs only in
		// starting at -20, so its sweep right is 120 pixels, and the card follows.
		Drag (0, 0, 100, 0);
		Drag (0, 0, -100, 0);
		Assert.False (Data.GetHasItem ("item_library_card"));
		Drag (-20, 0, 100, 0);
		Drag (0, 0, -100, 0);
		Engine.Run (5f);
		Assert.True (Data.GetHasItem ("item_library_card"));
	}

	[Fact]
	public void TiltingLeftRollsThePencilOut () {
		Play.At ("SCENE_SCHOOL_ROAD_1DAY", "FLG_FIRST_DAY_INTRO_STORY", "FLG_HORROR_SCHOOL_ROAD_VENDING_MACHINE_GHOST");
		Play.Tap ("PanoramaView/SchoolRoad/EVENT_1DAY_VENDING_MACHINE");
		Next ();
		// Tilting right shows the pencil, and tilting left for the next 12 s gives it to the
		// player.
		Input.acceleration = new Vector3 (1, 0, 0);
		Engine.Run (3f);
		Assert.True (Play.Shown ("EventCanvas/PREFAB_PENCIL"));
		Input.acceleration = new Vector3 (-1, 0, 0);
		Engine.Run (12f);
		Input.acceleration = Vector3.zero;
		Assert.True (Data.GetHasItem ("item_pencil"));
	}

	// ---- the last game and the bookshelf ----

	static void LastGame () {
		// This reaches the last game after three message pages and the full-text page.
		Play.At ("SCENE_PC_ROOM_6DAY_INTRO_STORY", "FLG_5DAY_NIGHT_PUZZLE_CLEAR");
		Next (3);
		Play.Send ("EventCanvas/PREFAB_FULL_TEXT", "OnNext", null, 1f);
	}

	[Fact]
	public void LastGameDoneInTwentyCountsLeadsToTheBestEnd () {
		LastGame ();
		const string g = "EventCanvas/PREFAB_LAST_GAME";
		// The nose comes first, then ten OnMouse and three OnColor sends, then a 200-pixel drag up
		// from y -400. After 30 s, SE 44 and the best-end scene key are expected.
		Play.Send (g, "OnNose");
		for (int i = 0; i < 10; i++) Play.Send (g, "OnMouse", null, 0.05f);
		for (int i = 0; i < 3; i++) Play.Send (g, "OnColor", null, 0.05f);
		Drag (0, -400, 0, -200);
		Engine.Run (30f);
		Assert.True (Play.Has ("se: Sound/SE/44"));
		Assert.Equal ("SCENE_PC_ROOM_6DAY_BESTEND", Data.SceneString);
	}

	[Fact]
	public void LastGameLeftUndoneLeadsToTheBadEndAndItsCreditsWithTheGhostRate () {
		LastGame ();
		Data.SetBeforeDic ();	// as the return to the title after an earlier ending keeps the ghosts met then
		Data.SetGhostDic ("1");
		Data.SetGhostDic ("14");
		Play.Send ("EventCanvas/PREFAB_LAST_GAME", "OnNose");
		// Only the nose is done. After 32 s the bad end plays SE 43 and sets its scene key.
		Engine.Run (32f);
		Assert.True (Play.Has ("se: Sound/SE/43"));
		Assert.Equal ("SCENE_PC_ROOM_6DAY_BADEND", Data.SceneString);
		Engine.Run (3f);
		// Two pages on and 8 s later the credits show, with a NumSprite value of 16 that analytics
		// also receives as the rate.
		Next (2);
		Engine.Run (8f);
		Assert.True (Play.Shown ("UICanvas/PREFAB_CREDIT_ENDING/NumPer"));
		Assert.Equal (16, Play.Find ("UICanvas/PREFAB_CREDIT_ENDING/Num").GetComponent<NumSprite> ().Value);
		Assert.True (Play.Has ("analytics: event AchievementRate/Rate/16%"));
		Assert.True (Play.Has ("analytics: event Achievement/Clear/No:1"));	// met in this play, so new
	}

	static void Shelve (string book, int shelf) {	// the book used from the item menu, then its shelf tapped
		Data.SetItem = book;
		Play.Click ("EventCanvas/PREFAB_BOOKSHELF/" + shelf);
	}

	[Fact]
	public void BookshelfViewShelvesTheBookInUseAndChecksOnceFourStand () {
		Play.At ("SCENE_LIBRARY_3DAY", "FLG_3DAY_INTRO_STORY", "FLG_3DAY_GET_LIBRARY_FILE");
		Play.Tap ("PanoramaView/Library/EVENT_3DAY_BOOKSHELF", 2f);
		// Moving the cat book from shelf 3 to shelf 0 leaves shelf 3 empty, since a book stands on
		// one shelf only.
		Shelve ("item_book_cat", 3);
		Shelve ("item_book_cat", 0);	// a book stands on one shelf only
		Assert.Equal ("", Play.Text ("EventCanvas/PREFAB_BOOKSHELF/3/Text"));
		Assert.Equal ("猫の本", Play.Text ("EventCanvas/PREFAB_BOOKSHELF/0/Text"));
		Shelve ("item_book_pizza", 1);
		Shelve ("item_book_keikoto", 2);
		Assert.False (Data.GetEventFlg ("FLG_HORROR_LIBRARY_SHELF"));
		// The fourth book standing starts the check. This order is wrong, so SE 52 plays, the
		// horror flag is set and shelf 0 reads empty again.
		Shelve ("item_book_torisara", 3);
		Assert.True (Play.Has ("se: Sound/SE/52"));
		Assert.True (Data.GetEventFlg ("FLG_HORROR_LIBRARY_SHELF"));
		Assert.Equal ("本が一斉に棚から落ちた…並べ方が違うようだ。", Play.Text ("UICanvas/TouchMsg/Msg/Text"));
		Assert.Equal ("", Play.Text ("EventCanvas/PREFAB_BOOKSHELF/0/Text"));	// the books fell
		// Closing the message closes the bookshelf too. The second visit shelves the four books on
		// 0, 1, 4 and 5, which ends the sort and moves the scene key on.
		Next ();
		Assert.False (Play.Shown ("EventCanvas/PREFAB_BOOKSHELF"));
		Play.Tap ("PanoramaView/Library/EVENT_3DAY_BOOKSHELF", 2f);
		Shelve ("item_book_pizza", 0);
		Shelve ("item_book_keikoto", 1);
		Shelve ("item_book_torisara", 4);
		Shelve ("item_book_cat", 5);
		Engine.Run (3f);
		Assert.True (Data.GetEventFlg ("FLG_3DAY_END_BOOK_SORT"));
		Assert.Equal ("SCENE_LIBRARY_3DAY_AFTER_SCHOOL_SEACH_END", Data.SceneString);
	}

	// ---- horror ----

	[Fact]
	public void BusStopPopupCascadesToBlackThenEnds () {
		Play.At ("SCENE_SCHOOL_ROAD_1DAY", "FLG_FIRST_DAY_INTRO_STORY");
		Play.Tap ("PanoramaView/SchoolRoad/EVENT_1DAY_BUS_STOP");
		Next ();
		const string pop = "SpecialCanvas/PREFAB_POPUP_HORROR";
		Assert.False (Play.Shown (pop + "/Popup6"));
		// StartHorror is sent straight to the popup view. After 5 s the sixth popup and the black
		// cover stand with SE 52, and 3.5 s later the view is gone and the flag is set.
		Play.Send (pop, "StartHorror", null, 5f);
		Assert.True (Play.Shown (pop + "/Popup6"));
		Assert.True (Play.Shown (pop + "/Black"));
		Assert.True (Play.Has ("se: Sound/SE/52"));
		Engine.Run (3.5f);
		Assert.False (Play.Shown (pop));
		Assert.True (Data.GetEventFlg ("FLG_HORROR_CLASS_ROOM_POPUP"));
	}

	[Fact]
	public void GhostsAppearWhenTheCameraTurns () {
		Play.Boot ("Black");
		// The best-end flag is set before the scene is entered.
		Data.SetBestEndFlg ();
		Play.Enter ("SCENE_SCHOOL_ROAD_1DAY");
		Next (4);
		Engine.Run (1f);
		Assert.False (Data.GetEventFlg ("FLG_HORROR_SAKURA"));
		Drag (0, 0, 50, 0);	// a few degrees back across 0
		Engine.Run (1f);
		Assert.False (Data.GetEventFlg ("FLG_HORROR_SAKURA"));
		// 500 pixels left turns the camera far enough to set the flag, where 50 right did not.
		Drag (0, 0, -500, 0);
		Engine.Run (5f);
		Assert.True (Data.GetEventFlg ("FLG_HORROR_SAKURA"));

		Play.At ("SCENE_PLAYROOM", "FLG_MOVE_WAY_MSG_END");
		Play.Tap ("PanoramaView/Playroom/EVENT_PLAYROOM_PORTRAIT", 8f);
		Assert.False (Data.GetEventFlg ("FLG_PLAYROOM_LADY_GHOST"));
		// The playroom ghost needs a far longer drag, 2500 pixels left, after the portrait's 8 s.
		Drag (0, 0, -2500, 0);
		Engine.Run (5f);
		Assert.True (Data.GetEventFlg ("FLG_PLAYROOM_LADY_GHOST"));
	}

	[Fact]
	public void WhiteRoomReturnsToTheNightLibraryAndAGhostShakes () {
		Play.At ("SCENE_HORROR_ROOM");
		Assert.True (Play.Shown ("EventCanvas/PREFAB_WHITE_ROOM"));
		// 13 s in the white room bring back the night library scene and its panorama.
		Engine.Run (13f);
		Assert.Equal ("SCENE_LIBRARY_4DAY_NIGHT_SEACH", Data.SceneString);
		Assert.True (Play.Shown ("PanoramaView/Library"));

		Play.At ("SCENE_SCHOOL_ROAD_1DAY", "FLG_FIRST_DAY_INTRO_STORY");
		Play.Tap ("PanoramaView/SchoolRoad/EVENT_1DAY_VENDING_MACHINE", 0.2f);
		// 0.2 s after the tap the ghost already shakes: its intensity is above zero, it has moved
		// off the origin, and a vibrate record is made.
		Assert.True (Play.Find ("EventCanvas/PREFAB_SHAKE_GHOST").GetComponent<ShakeScript> ().shake_intensity > 0);
		Assert.NotEqual (Vector3.zero, Play.Find ("EventCanvas/PREFAB_SHAKE_GHOST").transform.localPosition);
		Assert.True (Engine.Records.Exists (r => r.StartsWith ("vibrate")));
	}

	// ---- endings ----

	[Fact]
	public void EndingShowsNameRateHintDiagnosisAndAStarReviewToMailOrStore () {
		Play.Boot ("Black");
		// FLG_ED_CUTTER and 20 picture touches are set before the frame-clear ending. The ending
		// then shows ED4 at 40% and the picture-researcher diagnosis.
		Data.SetEventFlg ("FLG_ED_CUTTER");
		Data.PictureTouchCount = 20;
		Play.Enter ("SCENE_ED_FRAME_CLEAR");
		Next ();
		const string ed = "UICanvas/PREFAB_ENDING";
		Assert.Equal ("ED4 組作品「プレイルーム」", Play.Text (ed + "/EDName"));
		Assert.Equal ("40%", Play.Text (ed + "/Achievement"));
		Assert.StartsWith ("達成への道 その", Play.Text (ed + "/HintTitle"));
		Assert.NotEqual ("", Play.Text (ed + "/Hint"));
		Assert.True (Play.Has ("analytics: event GameClear/ClearCount/1"));
		Assert.True (Play.Has ("achievement: ACHIEVEMENT_ID_16"));
		Assert.True (Play.Has ("ad: native hide"));	// the Playroom ending hides the native ad
		Play.Click (ed + "/Diagnosis");
		Assert.Equal ("絵画の研究者タイプ", Play.Text ("UICanvas/PREFAB_DIAGNOSIS_POP/Title"));
		Play.Click ("UICanvas/PREFAB_DIAGNOSIS_POP/Twitter");
		Assert.Contains (Engine.Records, r => r.StartsWith ("share: タイプ診断は「絵画の研究者タイプ」でした！"));
		Play.Click ("UICanvas/PREFAB_DIAGNOSIS_POP/Close");
		// Title leads to the share view first, and a second Title reaches the Title scene after 6
		// s.
		Play.Click (ed + "/Title", 3f);
		const string share = "UICanvas/PREFAB_END_SHARE";
		Play.Click (share + "/Twitter");
		Assert.Contains (Engine.Records, r => r.StartsWith ("share: 「ED4 組作品「プレイルーム」」でクリア！") && r.Contains ("達成率40%！"));
		// The tap's x picks the star rating. The fact expects 2 stars at x -100, which leads to
		// the mail popup, while the tap at x 200 leads to the store popup.
		IT_Gesture.MultiTap (new Vector2 (-100, -300), 1);
		Assert.True (Play.Shown (share + "/Review/ReviewBtn"));
		Play.Click (share + "/Review/ReviewBtn");
		Assert.True (Play.Has ("analytics: event Review/Star/2"));
		Play.Click ("UICanvas/PREFAB_REVIEW_MAIL/YES");
		Assert.True (Engine.Records.Exists (r => r.StartsWith ("url: mailto:")));
		IT_Gesture.MultiTap (new Vector2 (200, -300), 1);
		Play.Click (share + "/Review/ReviewBtn");
		Play.Click ("UICanvas/PREFAB_REVIEW_STORE/YES");
		Assert.True (Play.Has ("url: market://details?id=com.example.playroom"));
		Play.Click (share + "/Title", 6f);
		Assert.Equal ("Title", UnityEngine.SceneManagement.SceneManager.GetActiveScene ().name);
		Play.Click ("UICanvas/TitileBtn/Achievements");
		Assert.True (Play.Has ("achievement: list opened"));
	}

	[Fact]
	public void DiagnosisTypeFollowsWhichWorksWereTouchedMore () {
		Play.Boot ("Black");
		Play.Enter ("SCENE_ED_CUTTER");
		Next ();
		// This sets both counts, opens and closes the diagnosis popup by message, and returns its
		// title.
		string Type (int pictures, int sculptures) {
			Data.PictureTouchCount = pictures;
			Data.SculptureTouchCount = sculptures;
			Play.Send ("UICanvas/PREFAB_ENDING", "OnDiagnosis");
			string t = Play.Text ("UICanvas/PREFAB_DIAGNOSIS_POP/Title");
			Play.Send ("UICanvas/PREFAB_DIAGNOSIS_POP", "OnClose");
			return t;
		}
		// Equal counts (3, 3) give the sculpture-lover type, and 9 pictures give the picture-lover
		// type. 10 pictures give the picture-museum owner, and 35 on either side gives that side's
		// appraiser type.
		Assert.Equal ("彫刻好きタイプ", Type (3, 3));
		Assert.Equal ("絵画好きタイプ", Type (9, 3));
		Assert.Equal ("絵画美術館のオーナータイプ", Type (10, 3));
		Assert.Equal ("絵画の鑑定人タイプ", Type (35, 3));
		Assert.Equal ("彫刻の鑑定人タイプ", Type (3, 35));
		Assert.Equal ("ED1 行方不明の少女", Play.Text ("UICanvas/PREFAB_ENDING/EDName"));
	}

	// ---- picture frame ----

	[Fact]
	public void PictureFrameAsksThenTheRightPictureClearsAndAWrongOneMisses () {
		Play.At ("SCENE_PLAYROOM", "FLG_MOVE_WAY_MSG_END");
		// The dog picture is owned and in use before the frame is tapped.
		Data.SetItemFlg ("item_picture_dogroom");
		Data.SetItem = "item_picture_dogroom";
		Play.Tap ("PanoramaView/Playroom/EVENT_PLAYROOM_FRAME");
		const string pop = "EventCanvas/PREFAB_PICTURE_POP";
		Assert.Equal ("イヌの絵を飾りますか？", Play.Text (pop + "/Text"));
		// Right declines: the popup closes and slot "1" stays empty.
		Play.Click (pop + "/Right", 1f);
		Assert.False (Play.Shown (pop));
		Assert.Equal ("", Data.GetPictureDic ()["1"]);
		Play.Tap ("PanoramaView/Playroom/EVENT_PLAYROOM_FRAME");
		// Left hangs the dog picture, the wrong one, which leads to the frame-miss ending.
		Play.Click (pop + "/Left", 3f);
		Assert.True (Data.GetEventFlg ("FLG_ED_FRAME_MISS"));
		Assert.Equal ("SCENE_ED_FRAME_MISS", Data.SceneString);

		Play.At ("SCENE_PLAYROOM", "FLG_MOVE_WAY_MSG_END");
		Data.SetItemFlg ("item_picture_playroom");
		Data.SetItem = "item_picture_playroom";
		Play.Tap ("PanoramaView/Playroom/EVENT_PLAYROOM_FRAME");
		// The playroom picture is the right one, so the clear ending follows and slot "1" keeps
		// it.
		Play.Click (pop + "/Left", 3f);
		Assert.Equal ("SCENE_ED_FRAME_CLEAR", Data.SceneString);
		Assert.Equal ("item_picture_playroom", Data.GetPictureDic ()["1"]);
	}

	// ---- analytics, save and resume ----

	[Fact]
	public void AnalyticsHitsForSceneFlagAndAds () {
		Play.At ("SCENE_CLASS_ROOM_2DAY", "FLG_2DAY_INTRO_STORY", "FLG_2DAY_ANSWER_DAILY");
		Assert.True (Play.Has ("analytics: screen ClassRoom"));
		Play.Tap ("PanoramaView/ClassRoom/EVENT_2DAY_LOCKER");
		// Dialling 8, 3, 5 in one go opens the locker, which sends its clear event.
		Dial ("PREFAB_LOCKER_KEY", 8, 3, 5);
		Assert.True (Play.Has ("analytics: event Event/Clear/11_EVENT_2DAY_OPEN_LOCKER"));
		// OnMovie on the UI canvas sends the movie-ad event.
		Play.Send ("UICanvas", "OnMovie");
		Assert.True (Play.Has ("analytics: event MovieAds/PlayAds/Header Ads"));
	}

	[Fact]
	public void EveryChangeIsSavedAndARestartResumesIt () {
		// Passing the same folder to both Boots lets the second Boot, after Engine.Reset, read
		// what the first saved. Left null, Boot would pick a new random folder.
		string dir = Path.Combine (Path.GetTempPath (), "sakura-tests", System.Guid.NewGuid ().ToString ("N"));
		Play.Boot ("Black", dir);
		Data.SetEventFlg ("FLG_2DAY_INTRO_STORY");
		Data.SetEventFlg ("FLG_2DAY_ANSWER_DAILY");
		Play.Enter ("SCENE_CLASS_ROOM_2DAY");
		Play.Tap ("PanoramaView/ClassRoom/EVENT_2DAY_LOCKER");
		Dial ("PREFAB_LOCKER_KEY", 8, 3, 5);
		Data.AddFreeMagatama (7);
		int candy = Data.GetAllMagatama ();

		// Booting at Title brings back the flags, the item, the candy total and the scene key. 8 s
		// later Continue enters the classroom.
		Play.Boot ("Title", dir);
		Assert.True (Data.GetEventFlg ("FLG_2DAY_OPEN_LOCKER"));
		Assert.True (Data.GetHasItem ("item_ruler"));
		Assert.Equal (candy, Data.GetAllMagatama ());
		Assert.Equal ("SCENE_CLASS_ROOM_2DAY", Data.SceneString);
		Engine.Run (8f);
		Play.Send ("Manager", "OnStartContinue", null, 4f);
		Assert.True (Play.Shown ("PanoramaView/ClassRoom"));
	}
}
