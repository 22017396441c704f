/*
 * Holds shared values as public static fields: event command names, sound ids, a text display
 * time, scene names and scene load options. The class derives from MonoBehaviour but has only
 * static fields, so other code reads them as define.FieldName without any instance. Because the
 * fields are neither const nor readonly, any code can reassign them at runtime and every later
 * reader sees the new value.
 */
using UnityEngine;


public class define : MonoBehaviour {
	//event数
	public static string EVE_CHANGE_360VIEW_IMMEDIATE = "CHANGE_360VIEW_IMMEDIATE";
	/// <summary>
	/// Like the field above, each EVE_ value is its field name without the EVE_ prefix, spelling
	/// included (e.g. IMMEDIATRY further down), so any string meant to equal one of these must use
	/// that exact text.
	/// </summary>
	public static string EVE_GET_ITEM = "GET_ITEM";
	public static string EVE_ACTIVE_EVENT_FLG = "ACTIVE_EVENT_FLG";
	public static string EVE_CHANGE_SCENE_VALUE = "CHANGE_SCENE_VALUE";
	public static string EVE_END_EVENT = "END_EVENT";
	public static string EVE_SET_EVENT_BACKGROUND_SPRITE = "SET_EVENT_BACKGROUND_SPRITE";
	public static string EVE_JUMP_EVENT_NO_WHEN_HAS_EVENT_FLG = "JUMP_EVENT_NO_WHEN_HAS_EVENT_FLG";
	public static string EVE_JUMP_EVENT_NO_WHEN_USE_ITEM = "JUMP_EVENT_NO_WHEN_USE_ITEM";
	public static string EVE_DISPLAY_TEXT = "DISPLAY_TEXT";
	public static string EVE_DISPLAY_EVENT_TEXT = "DISPLAY_EVENT_TEXT";
	public static string EVE_CREATE_PREFAB = "CREATE_PREFAB";
	public static string EVE_DESTROY_PREFAB = "DESTROY_PREFAB";
	public static string EVE_PLAY_SE = "PLAY_SE";
	public static string EVE_DELAY = "DELAY";
	public static string EVE_SPECIAL_EVENT = "SPECIAL_EVENT";
	public static string EVE_JUMP_EVENT = "JUMP_EVENT";
	public static string EVE_DELETE_ITEM = "DELETE_ITEM";
	public static string EVE_LOAD_SCENE = "LOAD_SCENE";
	public static string EVE_PLAY_ANIMATION = "PLAY_ANIMATION";
	public static string EVE_DISPLAY_SPECIAL_TEXT = "DISPLAY_SPECIAL_TEXT";
	public static string EVE_ROTATE_CAMERA_Y = "ROTATE_CAMERA_Y";
	public static string EVE_INVISIBLE_EVENT_BACKGROUND_SPRITE = "INVISIBLE_EVENT_BACKGROUND_SPRITE";
	public static string EVE_STOP_ROOM_BGM = "STOP_ROOM_BGM";
	public static string EVE_PLAY_BGM = "PLAY_BGM";
	public static string EVE_STOP_BGM = "STOP_BGM";
	public static string EVE_MOVE_PLACE = "MOVE_PLACE";
	public static string EVE_SET_BACK_BTN_EVENT = "SET_BACK_BTN_EVENT";
	public static string EVE_FADE_OUT = "FADE_OUT";
	public static string EVE_SET_LOCAL_FLG = "SET_LOCAL_FLG";
	public static string EVE_FADE_IN = "FADE_IN";
	public static string EVE_CHANGE_360VIEW_FADE = "CHANGE_360VIEW_FADE";
	public static string EVE_START_ROOM_BGM = "START_ROOM_BGM";
	public static string EVE_VIBRATE = "VIBRATE";
	public static string EVE_UNLOCK_ACHIEVEMENT = "UNLOCK_ACHIEVEMENT";
	public static string EVE_NONACTIVE_EVENT_FLG = "NONACTIVE_EVENT_FLG";
	public static string EVE_SHAKE_CAMERA = "SHAKE_CAMERA";
	public static string EVE_DISPLAY_TOUCH_TEXT_RIGHT = "DISPLAY_TOUCH_TEXT_RIGHT";
	public static string EVE_DISPLAY_TOUCH_TEXT_LEFT = "DISPLAY_TOUCH_TEXT_LEFT";
	public static string EVE_DISPLAY_TOUCH_TEXT = "DISPLAY_TOUCH_TEXT";
	public static string EVE_DISPLAY_FULL_TEXT = "DISPLAY_FULL_TEXT";
	public static string EVE_BGM_FADE_OUT = "BGM_FADE_OUT";
	public static string EVE_ENDING = "ENDING";
	public static string EVE_DISPLAY_TEXT_NAME = "DISPLAY_TEXT_NAME";
	public static string EVE_SCENE_FADE_IN = "SCENE_FADE_IN";
	public static string EVE_END_STORY_TEXT = "END_STORY_TEXT";
	public static string EVE_DISPLAY_CHARA_RIGHT = "DISPLAY_CHARA_RIGHT";
	public static string EVE_DISPLAY_CHARA_RIGHT_DELAY = "DISPLAY_CHARA_RIGHT_DELAY";
	public static string EVE_DISPLAY_CHARA_LEFT = "DISPLAY_CHARA_LEFT";
	public static string EVE_DISPLAY_CHARA_LEFT_DELAY = "DISPLAY_CHARA_LEFT_DELAY";
	public static string EVE_DISPLAY_ENDING_CHARA = "DISPLAY_ENDING_CHARA";
	public static string EVE_DISPLAY_ENDING_CHARA_DELAY = "DISPLAY_ENDING_CHARA_DELAY";
	public static string EVE_CHANGE_SIZE_TOUCH_TEXT = "CHANGE_SIZE_TOUCH_TEXT";
	public static string EVE_RETURN_SIZE_TOUCH_TEXT = "RETURN_SIZE_TOUCH_TEXT";
	public static string EVE_INVISIBLE_CHARA_LEFT = "INVISIBLE_CHARA_LEFT";
	public static string EVE_INVISIBLE_CHARA_RIGHT = "INVISIBLE_CHARA_RIGHT";
	public static string EVE_INVISIBLE_CHARA = "INVISIBLE_CHARA";
	public static string EVE_END_SCENE_SETTING_EVENT = "END_SCENE_SETTING_EVENT";
	public static string EVE_NOT_ACTIVE_INSPHERE = "NOT_ACTIVE_INSPHERE";
	public static string EVE_NOT_ACTIVE_INSPHERE_IMMEDIATRY = "NOT_ACTIVE_INSPHERE_IMMEDIATRY";
    public static string EVE_ACTIVE_INSPHERE = "ACTIVE_INSPHERE";
	public static string EVE_JUMP_EVENT_NO_WHEN_EQUAL_SCENE = "JUMP_EVENT_NO_WHEN_EQUAL_SCENE";
    public static string EVE_FADE_OUT_IN = "FADE_OUT_IN";
    public static string EVE_CHANGE_CAMERA_Y = "CHANGE_CAMERA_Y";
    public static string EVE_SET_CLEAR_DAY = "SET_CLEAR_DAY";
    public static string EVE_LOAD_TITLE = "LOAD_TITLE";
    public static string EVE_UNDISPLAY_MENU = "UNDISPLAY_MENU";
    public static string EVE_DISPLAY_MENU = "DISPLAY_MENU";



	/// <summary>
	/// Sound ids are held as strings of digits rather than ints, so comparing one with a number
	/// needs a parse first.
	/// </summary>
	public static string SoundFootsteps          = "28";
	public static string SoundPuzzleClear        = "32";
	public static string SoundChangeColor        = "53";
	public static string SoundNumber             = "8";
	public static string SoundMenuCommon         = "143";
	public static string SoundSerif              = "142";
	/// <summary>
	/// SoundOpenMenu and SoundGetItem share the id "140", so both names refer to the same sound id.
	/// </summary>
	public static string SoundOpenMenu           = "140";
	public static string SoundGetItem            = "140";
	public static string SoundGetFile            = "144";
	public static string SoundGetMagatama        = "150";
	public static string SoundChild              = "303";
	public static string SoundTopBGM             = "311";
	public static string SoundPlayroomfFlowBlood = "313";
	public static string SoundPlayroomfFallBlood = "314";
	public static string SoundPut                = "319";
	public static string SoundSqueaking          = "345";


	/// <summary>
	/// Held as an int, so it can only take whole values.
	/// </summary>
	public static int DisplayTextSec = 3;

	//シーン
	public static string SceneNameGame = "Black";

	public static string SceneNameBlack = "Game";

	public static string SceneNameTop = "Title";


	//シーンロード時のオプション
	public static string SceneOptGame = "game";

	/// <summary>
	/// Like SceneOptGame above, these load options are lowercase words kept apart from the scene
	/// names.
	/// </summary>
	public static string SceneOptTop = "top";

	public static string SceneOptOP = "op";

	public static string SceneOptNewGame = "newgame";
}
