/*
 * Runs the scripted events and per-scene setup on top of a 360-degree panorama view. Start loads
 * the event table and draws the scene background. Unless the incoming scene parameter equals
 * define.SceneOptTop, it then calls InitSetting, which plays music, spawns touch objects, shows
 * fades and room names, and starts the scene's first event. An event is a set of numbered rows
 * sharing one name: SetEvent copies them into eventDic and resets eventNo to 1, then StartEvent
 * dispatches row eventNo by its kind. Each handler calls AdvanceEvent when done, either at once,
 * after a UniRx timer, or from a button callback; the chain stops when a handler does not advance,
 * EndEvent runs without isNext, or the next number is missing. GameData's touch and UI flags are
 * cleared when a numbered event starts and are reopened by EndEvent.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using DG.Tweening;

/// <summary>
/// イベント管理.
/// </summary>

public class EventManager : MonoBehaviour
{
	/// <summary>
	/// Scene objects wired in the inspector; handlers look up their children by fixed names such as
	/// Image, Text, Msg/Text, Body and Face, so renaming those children breaks the lookups.
	/// </summary>
	[SerializeField] private GameObject PanoramaView;
	[SerializeField] private GameObject MsgObj;
	[SerializeField] private GameObject MsgNameObj;
	[SerializeField] private GameObject TouchMsgObj;
	[SerializeField] private GameObject NextBtnObj;
	[SerializeField] private GameObject NextBtnImgObj;
	[SerializeField] private GameObject SpecialMsgObj;
	[SerializeField] private GameObject ItemObj;
	[SerializeField] public GameObject EventCanvas;
	[SerializeField] private GameObject EventCanvasBackBtn;
	[SerializeField] private GameObject CameraObj;
	[SerializeField] private GameObject HeaderObj;
	/// <summary>
	/// Drives the full-screen fade used by TransionScene, which calls it with 2-second durations.
	/// </summary>
	[SerializeField] private Fade fade;
	/// <summary>
	/// Character panels for the right, left and center positions; each must have Body and Face
	/// children carrying Image components, because every display and hide handler reads them by
	/// those names.
	/// </summary>
	[SerializeField] private GameObject CharaRight;
	[SerializeField] private GameObject CharaLeft;
	[SerializeField] private GameObject CharaCenter;
	/// <summary>
	/// Put on a side character's body image when the character info names a MobAtlas sprite; normal
	/// characters get their material cleared to null.
	/// </summary>
	[SerializeField] private Material mobMat;

	/// データ管理用クラス.
	private EventData eventData;

	/// イベントキー
	private string eventKey;
	/// メッセージオブジェクト破棄用
	private IDisposable disposer;
	/// 停止秒数
	public int stopSec;
	/// ランダム秒数
	public int randomSec;

	/// 戻るボタンのイベント
	public string backBtnEvent = string.Empty;
	/// イベント番号
	private int eventNo = 1;
	/// イベント用ディクショナリー
	Dictionary<int, EventData.Param> eventDic = new Dictionary<int, EventData.Param>();

	/// <summary>
	/// 初期設定.
	/// </summary>
	void Start () 
	{

		// Loaded from Resources by path and cast to EventData; if the asset is missing or of
		// another type the cast gives null and setup stops before anything is drawn or any flag is
		// changed.
		eventData = Resources.Load ("Xml/Data/EventData") as EventData;
		if (null == eventData) {
			Debug.Log ("イベント詳細データでエラー中");
			return;
		}

		// 360度Viewの黒画面消去と反映
		EventCanvas.transform.FindChild ("Image").GetComponent<Image> ().enabled = false;
		// The event image is hidden just above so that SetBackgroundView only turns it back on for
		// flat scenes whose fov is 0.
		SetBackgroundView ();

		// NewGameから飛んだときは以下の処理を行わない
		string arg = GlobalObject.getInstance ().StringParam;
		// StringParam is the string argument of the scene load; arriving with SceneOptTop skips
		// all in-room setup, leaving only the background and the fade below.
		if (!arg.Equals(define.SceneOptTop)) {
			Debug.Log ("InitSetting");
			InitSetting ();
		}

		// フェードイン演出
		GameObject fadeIn = Instantiate (Resources.Load<GameObject> ("Prefabs/Common/PREFAB_FADE_IN"), Vector3.zero, Quaternion.identity);
		fadeIn.name = "PREFAB_FADE_IN";
		fadeIn.transform.SetParent(GameObject.Find("SpecialCanvas").transform,false);

	}


	/// <summary>
	/// すべてのロード.
	/// </summary>
	void LoadResources()
	{
		// Requests each character atlas asynchronously without keeping the request, so nothing
		// here waits for or uses the results.
		Resources.LoadAsync("Sprites/Event/RinAtlas");
		Resources.LoadAsync("Sprites/Event/KaitoAtlas");
		Resources.LoadAsync("Sprites/Event/SakuraAtlas");
		Resources.LoadAsync("Sprites/Event/KyokaAtlas");
		Resources.LoadAsync("Sprites/Event/AiriAtlas");
		Resources.LoadAsync("Sprites/Event/TougoAtlas");
		Resources.LoadAsync("Sprites/Event/AkihoAtlas");
		Resources.LoadAsync("Sprites/Event/HorrorAtlas1");

		// Loads the current place's numbered atlases 1 to 3; for a place key Warehouse the paths
		// are Sprites/Event/WarehouseAtlas1 through WarehouseAtlas3.
		for(int i=1;i<4;i++)
		{
			StartCoroutine(LoadAsyncTextureCoroutine("Sprites/Event/"+GameData.Instance.GetNowPlaceKey()+"Atlas"+i));

		}
	}

	/// <summary>
	/// 非同期テクスチャ読み込み.
	/// </summary>
	/// <returns>The async texture coroutine.</returns>
	/// <param name="filePath">File path.</param>
	public IEnumerator LoadAsyncTextureCoroutine(string filePath)
	{

		// Starts one async texture load and yields once per frame until it finishes, logging
		// progress each frame; the loaded texture is not handed back to the caller.
		ResourceRequest resReq = Resources.LoadAsync<Texture2D>(filePath);
		Debug.Log("Texture:"+filePath);

		while (!resReq.isDone)
		{
			Debug.Log("Loading progress:"+resReq.progress);
			yield return 0;
		}
	}

	/// <summary>
	/// 初期設定.
	/// </summary>
	public void InitSetting()
	{
		
		Debug.Log("InitSetting");
		// Touch and UI are opened first so that StartBackgroundEvent, which may call SetEvent, can
		// close them again for the duration of the opening event; moving these lines below it
		// would leave input open during that event.
		GameData.Instance.CanTouchFlg = true;
		GameData.Instance.CanPushUIFlg = true;

		// InSphareの設定
		GameObject.Find ("PanoramaView/InSphere").GetComponent<InSphareManager> ().SetInSphare ();

		// サウンド設定
		PlaySound ();

		// タッチオブジェクト作成
		CreateTouchObject ();

		// フェードイン演出
		DisplayFadeInAnim ();

		// 部屋名表示
		DisplayRoomName ();

		// 背景イベントが必要な場合
		StartBackgroundEvent ();

		// Sphereの色設定
		SetSphereColor();

		// ヘッダー表示
		GameObject.Find ("UICanvas").GetComponent<UIManager> ().DisplayHeader ();

		// アイテムチェック
		GameObject.Find ("UICanvas").GetComponent<UIManager> ().SetUseItemIcon ();
	}

	/// <summary>
	/// 音再生.
	/// </summary>
	private void PlaySound()
	{
		// The current scene row is looked up by SceneString, so a scene absent from the dictionary
		// throws KeyNotFoundException. An empty bgmName means the scene has no music, so any music
		// from the last scene is stopped.
		Dictionary<string, SceneData.Param> dic = GameData.Instance.GetSceneDic ();
		if (string.Empty != dic [GameData.Instance.SceneString].bgmName) {
			SoundManager.Instance.PlayBGM (dic [GameData.Instance.SceneString].bgmName, dic [GameData.Instance.SceneString].bgmVol);
		} else {
			SoundManager.Instance.StopBGM ();
		}
	}

	/// <summary>
	/// Sphereの色設定.
	/// </summary>
	private void SetSphereColor()
	{
		// Colouring of the ColorSphere child is left to its ColorSphareManager.
		PanoramaView.transform.FindChild ("ColorSphere").GetComponent<ColorSphareManager> ().SetColor ();
	}

	/// <summary>
	/// スペシャルイベント
	/// </summary>
	public bool IsSpecialEvent(string sceneName="")
	{
		// An empty argument means the current scene.
		if (string.Empty == sceneName) {
			sceneName = GameData.Instance.SceneString;
		}

		Dictionary<string, SceneData.Param> dic = GameData.Instance.GetSceneDic ();
		// A scene with no room name counts as special, as do opening scenes (prefix SCENE_OP) and
		// ending scenes (prefix SCENE_ED_); SCENE_OP_WAREHOUSE returns true even when it has a
		// room name.
		if (string.Empty == dic [sceneName].roomName) {
			return true;
		}
		//定義とかあったほうが良いが、必要なシーンが少ないので決め打ち
		if (sceneName.StartsWith ("SCENE_OP")) {
			return true;
		}
		if (sceneName.StartsWith ("SCENE_ED_")) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// 背景反映
	/// </summary>
	public void SetBackgroundView()
	{
		Dictionary<string, SceneData.Param> dic = GameData.Instance.GetSceneDic ();
		// A non-empty scene name missing from the dictionary is logged and nothing is drawn.
		if (string.Empty != GameData.Instance.SceneString && !dic.ContainsKey (GameData.Instance.SceneString)) {
			Debug.Log ("そんなシーンない："+GameData.Instance.SceneString);
			return;
		}

		//360度Viewの数値が設定してあればシーンでの設定可能
		if (0 == dic [GameData.Instance.SceneString].fov) {

			// fov 0 marks a flat scene: the EventCanvas image becomes the whole background instead
			// of the panorama.
			EventCanvas.transform.FindChild ("Image").GetComponent<Image> ().enabled = true;
			// spriteInfo is "sprite,atlas": for a value A,B the sprite A is taken from atlas
			// Event/B, so the value needs at least two comma-separated parts.
			string[] param = dic [GameData.Instance.SceneString].spriteInfo.Split (',');
			SetAtlasSprite.SetSprite (EventCanvas.transform.FindChild ("Image").gameObject, "Event/" +param[1], param[0], false);

		} else {

			// Panorama scenes get the scene's default yaw first, then SetSpecialCameraAngles may
			// override it depending on where the player came from, and finally every object under
			// Sphere is asked to load its scene texture.
			GameObject.Find ("CameraObject").transform.eulerAngles = new Vector3 (0, dic [GameData.Instance.SceneString].cameraRotate, 0);
			SetSpecialCameraAngles ();
			PanoramaView.transform.FindChild ("Sphere").BroadcastMessage("SetSceneTexture",SendMessageOptions.DontRequireReceiver);

		}
	}

	/// <summary>
	/// タッチオブジェクトを作成
	/// </summary>
	public void CreateTouchObject() 
	{
		// The bad-end scene and flat (fov 0) scenes get no touch prefab.
		if (GameData.Instance.SceneString.Equals ("SCENE_BAD_END")) {
			return;
		}

		Dictionary<string, SceneData.Param> dic = GameData.Instance.GetSceneDic ();
		//360度Viewの数値が設定してあればタッチオブジェクトの表示可能
		if (0 == dic [GameData.Instance.SceneString].fov) {
			return;
		}

		if (string.Empty != dic [GameData.Instance.SceneString].touchPrefabName) {

			// The prefab comes from Prefabs/Touch and is named after itself under PanoramaView, so
			// later Find calls by that name work.
			GameObject obj = Instantiate (Resources.Load ("Prefabs/Touch/" + dic [GameData.Instance.SceneString].touchPrefabName), Vector3.zero, Quaternion.identity) as GameObject;
			obj.transform.SetParent (PanoramaView.transform,false);
			obj.name = dic [GameData.Instance.SceneString].touchPrefabName;
		}

	}

	/// <summary>
	/// ドリームスコープ関係
	/// </summary>
	private void SetSpecialCameraAngles()
	{
		// StringParam is compared with place keys here; the yaw is overridden only for these
		// current/previous place pairs, and otherwise the scene's cameraRotate set by
		// SetBackgroundView stays.
		string beforeSceneString = GlobalObject.getInstance ().StringParam;
		if (GameData.Instance.GetNowPlaceKey().Equals ("Warehouse")) {
			if(beforeSceneString.Equals("Playroom"))
			{
				// Angles are absolute yaw values in degrees set on CameraObject, replacing
				// whatever was there.
				GameObject.Find("CameraObject").transform.eulerAngles = new Vector3(0, 200,0);
			}

		} else if (GameData.Instance.GetNowPlaceKey().Equals ("Playroom")) {
			if (beforeSceneString.Equals ("Dogroom")) {
				GameObject.Find ("CameraObject").transform.eulerAngles = new Vector3 (0, 290, 0);
			} else if (beforeSceneString.Equals ("Crucifixion")) {
				GameObject.Find ("CameraObject").transform.eulerAngles = new Vector3 (0, 200, 0);
			} else if (beforeSceneString.Equals ("Portrait")) {
				GameObject.Find ("CameraObject").transform.eulerAngles = new Vector3 (0, 115, 0);
			}

		} else if (GameData.Instance.GetNowPlaceKey().Equals ("ExhibitionI")) {
			if (beforeSceneString.Equals ("Warehouse")) {
				GameObject.Find ("CameraObject").transform.eulerAngles = new Vector3 (0, 180, 0);
			}
		}
	}

	/// <summary>
	/// 部屋へのフェードインアニメーション表示
	/// </summary>
	private void DisplayFadeInAnim()
	{
		// Chooses the room-entry fade from the current place and the incoming StringParam;
		// entering with SceneOptTop shows no fade from here.
		string beforeSceneString = GlobalObject.getInstance ().StringParam;
		Debug.Log ("arg:"+beforeSceneString);
		if (beforeSceneString.Equals (define.SceneOptTop)) {
			return;
		}

		// リビングへ（更衣室からとプレイルームからは違う）
		GameObject fadeIn = null;
		// For Playroom, Dogroom, Portrait and Crucifixion a white fade is used whenever
		// StringParam is non-empty; an empty one shows no fade.
		if (GameData.Instance.GetNowPlaceKey ().Equals ("Playroom")) {
			if (string.Empty != beforeSceneString) {
				fadeIn = Instantiate (Resources.Load ("Prefabs/Common/PREFAB_FADE_IN_WHITE"), Vector3.zero, Quaternion.identity) as GameObject;
			}
		} else if (GameData.Instance.GetNowPlaceKey ().Equals ("Dogroom")) {
			if (string.Empty != beforeSceneString) {
				fadeIn = Instantiate (Resources.Load ("Prefabs/Common/PREFAB_FADE_IN_WHITE"), Vector3.zero, Quaternion.identity) as GameObject;
			}


		} else if (GameData.Instance.GetNowPlaceKey ().Equals ("Portrait")) {
			if (string.Empty != beforeSceneString) {
				fadeIn = Instantiate (Resources.Load ("Prefabs/Common/PREFAB_FADE_IN_WHITE"), Vector3.zero, Quaternion.identity) as GameObject;
			}
		} else if (GameData.Instance.GetNowPlaceKey ().Equals ("Crucifixion")) {
			if (string.Empty != beforeSceneString) {
				fadeIn = Instantiate (Resources.Load ("Prefabs/Common/PREFAB_FADE_IN_WHITE"), Vector3.zero, Quaternion.identity) as GameObject;
			}
		} else if (GameData.Instance.GetNowPlaceKey ().Equals ("Warehouse")) {

			// Warehouse uses white only when coming from Playroom and black otherwise; ExhibitionI
			// always uses black.
			if (beforeSceneString.Equals ("Playroom")) {
				fadeIn = Instantiate (Resources.Load ("Prefabs/Common/PREFAB_FADE_IN_WHITE"), Vector3.zero, Quaternion.identity) as GameObject;
			} else {
				fadeIn = Instantiate (Resources.Load ("Prefabs/Common/PREFAB_FADE_IN"), Vector3.zero, Quaternion.identity) as GameObject;
			}
		} else if (GameData.Instance.GetNowPlaceKey ().Equals ("ExhibitionI")) {
			fadeIn = Instantiate (Resources.Load ("Prefabs/Common/PREFAB_FADE_IN"), Vector3.zero, Quaternion.identity) as GameObject;
		} else if (beforeSceneString.Equals (define.SceneOptNewGame)) {

			//初回起動
			fadeIn = Instantiate (Resources.Load ("Prefabs/Common/PREFAB_FADE_IN"), Vector3.zero, Quaternion.identity) as GameObject;
			// SceneOptNewGame is only checked for places not matched above, and its fade goes to
			// SpecialCanvas instead of UICanvas, so it returns before the common parenting below.
			fadeIn.transform.SetParent(GameObject.Find("SpecialCanvas").transform,false);
			return;
		}

		// fadeIn stays null when no branch matched, for example an unlisted place, or a listed
		// white-fade place with an empty StringParam.
		if (null != fadeIn) {
			fadeIn.transform.SetParent(GameObject.Find("UICanvas").transform,false);
		}
	}

	/// <summary>
	/// 部屋名表示
	/// </summary>
	private void DisplayRoomName()
	{
		//アナリティクスのシーン送信
		string roomKey = GameData.Instance.GetNowPlaceKey();
		// The place key is reported to the object named GAv3 for every scene, even ones without a
		// room name.
		GameObject.Find("GAv3").GetComponent<AnalyticsManager>().SendScene(roomKey);

		//部屋名
		Dictionary<string, SceneData.Param> dic = GameData.Instance.GetSceneDic ();
		// Scenes with an empty room name show no name banner.
		if(string.Empty == dic [GameData.Instance.SceneString].roomName){
			return;
		}
		GameObject roomName = Instantiate (Resources.Load ("Prefabs/Common/PREFAB_ROOM_NAME"), Vector3.zero, Quaternion.identity) as GameObject;
		roomName.transform.SetParent(GameObject.Find("UICanvas").transform,false);
		roomName.GetComponentInChildren<Text> ().text= dic [GameData.Instance.SceneString].roomName;

	}

	/// <summary>
	/// カメラの制御
	/// </summary>
	/// <param name="isActive">If set to <c>true</c> is active.</param>
	public void SetMainCamera(bool isActive)
	{
		// Toggles the whole camera object on or off.
		CameraObj.SetActive (isActive);
	}

	/// <summary>
	/// 360度view背景用のイベントを開始
	/// </summary>
	private void StartBackgroundEvent()
	{
		Dictionary<string, SceneData.Param> dic = GameData.Instance.GetSceneDic ();
		// A background event takes priority; the scene's own first event then runs only when the
		// background script reaches EVE_END_SCENE_SETTING_EVENT, and runs directly when there is
		// no background event.
		if (null != dic [GameData.Instance.SceneString].backgroundEventkey && string.Empty != dic [GameData.Instance.SceneString].backgroundEventkey) {

			SetEvent (dic [GameData.Instance.SceneString].backgroundEventkey);
			StartEvent ();

		} else {

			StartSceneFirstEvent ();
		}
	}

	/// <summary>
	/// シーン冒頭直後のイベントを開始
	/// </summary>
	private void StartSceneFirstEvent()
	{
		Dictionary<string, SceneData.Param> dic = GameData.Instance.GetSceneDic ();
		// Both null and empty keys mean the scene has no opening event, and nothing starts.
		if (null != dic [GameData.Instance.SceneString].eventKey && string.Empty != dic [GameData.Instance.SceneString].eventKey) {

			SetEvent (dic [GameData.Instance.SceneString].eventKey);
			StartEvent ();
		}
	}

	/// <summary>
	/// メッセージキャンセル
	/// </summary>
	public void CancelMsgDispose()
	{
		// Hides the message box and cancels its pending auto-hide timer so that timer can neither
		// hide a later message nor advance the event.
		MsgObj.SetActive (false);
		if (null != disposer) {
			disposer.Dispose ();
		}
	}

	/// <summary>
	/// イベント開始/
	/// </summary>
	/// <returns>The event.</returns>
	/// <param name="key">Key.</param>
	public bool SetEvent(string key)
	{
		// Returns true only when a numbered event was loaded; empty keys and TEXT_ keys return
		// false, which CheckBookController uses to decide whether to call StartEvent. A non-text
		// key with no rows still returns true.
		if (string.Empty == key) {
			return false;
		}

		//現在のイベントキーを格納
		eventKey = key;
		// TEXT_ keys are one-off messages: they count diagnosis touches and show their text
		// through DisplayMsg, never touching eventDic, eventNo or the input flags.
		if (key.StartsWith ("TEXT_")) {
			//診断データ存在

			// テキスト用ディクショナリー
			SetDiagnosis(key);

			string msg = GameData.Instance.GetTextEventContext (key);
			if (msg != string.Empty) {
				DisplayMsg (msg);
			} else {
				Debug.LogError ("テキストメッセージが表示されていないようです");
			}
			return false;
		}

		// Numbered events lock touch and UI until EndEvent reopens them.
		GameData.Instance.CanTouchFlg = false;
		GameData.Instance.CanPushUIFlg = false;


		MsgObj.SetActive(false);
		EventCanvasBackBtn.SetActive(false);

		//イベント実行
		eventDic.Clear ();
		// Every event starts at row 1, so rows must be numbered from 1 without gaps; the first
		// missing number stops the chain in StartEvent.
		eventNo = 1;
		// Scans the whole table and keeps each row whose name equals key; for a duplicate row
		// number the first row wins and the later one is only logged.
		foreach (EventData.Param param in eventData.list) {
			//同じイベント名を抜き出す
			if (param.name.Equals (key)) {
				if (!eventDic.ContainsKey(param.no)) {
					eventDic.Add (param.no, param);
				} else {
					Debug.LogError ("イベントのキー重なってるっぽい:" + key + ":" + param.no);
				}
			}
		}

		Debug.Log ("スタートイベント："+eventKey);

		return true;
	}

	/// <summary>
	/// イベント開始
	/// </summary>
	public void StartEvent()
	{
		// Does nothing when no event was set, and also for TEXT_ and MAGATAMA_ keys, whose rows
		// are never dispatched from here.
		if (string.Empty == eventKey) {
			return;
		}

		if (eventKey.StartsWith ("TEXT_") || eventKey.StartsWith ("MAGATAMA_")) {
			return;
		}

		// Reached when the script runs past its last row or jumps to a missing number; the event
		// simply stops and the input flags keep their current values.
		if (!eventDic.ContainsKey (eventNo)) {
			Debug.LogError ("イベントキー飛んでる？:" + eventNo + " event_key:" + eventKey);
			return;
		}

		// Dispatch on the row's kind string; content and other are the row's two parameters, and
		// their meaning depends on the kind. Each handler is responsible for calling AdvanceEvent,
		// now, after a delay or from a callback, or the chain halts at that row.
		string kind = eventDic [eventNo].kind;
		if(define.EVE_CHANGE_360VIEW_IMMEDIATE.Equals(kind))
		{
			Change360ViewImmediate(eventDic [eventNo].content, eventDic [eventNo].other);
		}
		else if(define.EVE_GET_ITEM.Equals(kind))
		{
			GetItem(eventDic [eventNo].content, eventDic [eventNo].other);

		}
		else if(define.EVE_ACTIVE_EVENT_FLG.Equals(kind))
		{
			ActiveEventFlg(eventDic [eventNo].content, eventDic [eventNo].other);
		}
		else if(define.EVE_CHANGE_SCENE_VALUE.Equals(kind))
		{
			ChangeSceneValue(eventDic [eventNo].content);
		}
		else if(define.EVE_END_EVENT.Equals(kind))
		{
			EndEvent(eventDic [eventNo].content,eventDic [eventNo].other);
		}
		else if(define.EVE_SET_EVENT_BACKGROUND_SPRITE.Equals(kind))
		{
			SetEventBackgroundImg(eventDic [eventNo].content, eventDic [eventNo].other);
		}
		else if(define.EVE_JUMP_EVENT_NO_WHEN_HAS_EVENT_FLG.Equals(kind))
		{
			JumpEventNOWhenHasEventFlg(eventDic [eventNo].content, eventDic [eventNo].other);
		}
		else if(define.EVE_JUMP_EVENT_NO_WHEN_USE_ITEM.Equals(kind))
		{
			JumpEventNOWhenUseItem(eventDic [eventNo].content, eventDic [eventNo].other);
		}
		else if(define.EVE_DISPLAY_TEXT.Equals(kind))
		{
			DisplayMsg(eventDic [eventNo].content);
		}
		else if(define.EVE_DISPLAY_SPECIAL_TEXT.Equals(kind))
		{
			DisplaySpecialMsg(eventDic [eventNo].content);
		}
		else if(define.EVE_DISPLAY_EVENT_TEXT.Equals(kind))
		{
			DisplayEventMsg(eventDic [eventNo].content);
		}
		else if(define.EVE_CREATE_PREFAB.Equals(kind))
		{
			CreatePrefab(eventDic [eventNo].content, eventDic [eventNo].other);
		}
		else if(define.EVE_DESTROY_PREFAB.Equals(kind))
		{
			DestroyPrefab(eventDic [eventNo].content, eventDic [eventNo].other);
		}
		else if(define.EVE_PLAY_SE.Equals(kind))
		{
			PlaySE(eventDic [eventNo].content, eventDic [eventNo].other);
		}
		else if(define.EVE_DELAY.Equals(kind))
		{
			PutDelay(eventDic [eventNo].content);
		}
		else if(define.EVE_JUMP_EVENT.Equals(kind))
		{
			JumpEvent(eventDic [eventNo].content, eventDic [eventNo].other);
		}
		else if(define.EVE_DELETE_ITEM.Equals(kind))
		{
			DeleteItem(eventDic [eventNo].content);
		}
		else if(define.EVE_LOAD_SCENE.Equals(kind))
		{
			LoadScene(eventDic [eventNo].content, eventDic [eventNo].other);
		}
		else if(define.EVE_PLAY_ANIMATION.Equals(kind))
		{
			PlayAnimation(eventDic [eventNo].content, eventDic [eventNo].other);
		}
		else if(define.EVE_ROTATE_CAMERA_Y.Equals(kind))
		{
			RotateCameraY(eventDic [eventNo].content, eventDic [eventNo].other);
		}
		else if(define.EVE_INVISIBLE_EVENT_BACKGROUND_SPRITE.Equals(kind))
		{
			InvisibleEventBackgroundSprite();
		}
		else if(define.EVE_PLAY_BGM.Equals(kind))
		{
			PlayBGM(eventDic [eventNo].content,eventDic [eventNo].other);
		}
		else if(define.EVE_STOP_BGM.Equals(kind))
		{
			StopBGM();
		}
		else if(define.EVE_MOVE_PLACE.Equals(kind))
		{
			MovePlace(eventDic [eventNo].content,eventDic [eventNo].other);
		}
		else if(define.EVE_SET_BACK_BTN_EVENT.Equals(kind))
		{
			SetBackBtnEvent(eventDic [eventNo].content);
		}
		else if(define.EVE_FADE_OUT.Equals(kind))
		{
			FadeOut(eventDic [eventNo].content);
		}
		else if(define.EVE_SET_LOCAL_FLG.Equals(kind))
		{
			SetLocalFlg();
		}
		else if(define.EVE_FADE_IN.Equals(kind))
		{
			FadeIn(eventDic [eventNo].content);
		}
		else if(define.EVE_CHANGE_360VIEW_FADE.Equals(kind))
		{
			Change360ViewFade(eventDic [eventNo].content,eventDic [eventNo].other);
		}
		else if (define.EVE_VIBRATE.Equals (kind)) 
		{
			StartVibrate (eventDic [eventNo].content);	
		}
		else if (define.EVE_UNLOCK_ACHIEVEMENT.Equals (kind)) 
		{
			UnLockAchievement (eventDic [eventNo].content, eventDic [eventNo].other);
		}
		else if (define.EVE_NONACTIVE_EVENT_FLG.Equals (kind)) {
			NonActiveEventFlg (eventDic [eventNo].content);
		}
		else if (define.EVE_SHAKE_CAMERA.Equals (kind)) {
			ShakeCamera ();
		}
		else if(define.EVE_DISPLAY_TOUCH_TEXT_RIGHT.Equals(kind))
		{
			DisplayTouchTextRight(eventDic [eventNo].content,eventDic [eventNo].other);
		}
		else if(define.EVE_DISPLAY_TOUCH_TEXT_LEFT.Equals(kind))
		{
			DisplayTouchTextLeft(eventDic [eventNo].content,eventDic [eventNo].other);
		}
		else if(define.EVE_DISPLAY_TOUCH_TEXT.Equals(kind))
		{
			DisplayTouchText(eventDic [eventNo].content,eventDic [eventNo].other);
		}
		else if(define.EVE_DISPLAY_FULL_TEXT.Equals(kind))
		{
			DisplayFullText(eventDic [eventNo].content);
		}
		else if(define.EVE_BGM_FADE_OUT.Equals(kind))
		{
			BGMFadeOut();
		}
		else if(define.EVE_DISPLAY_TEXT_NAME.Equals(kind))
		{
			DisplayTextName(eventDic [eventNo].content);
		}
		else if(define.EVE_SCENE_FADE_IN.Equals(kind))
		{
			TransionScene();
		}
		else if(define.EVE_END_STORY_TEXT.Equals(kind))
		{
			EndStoryText();
		}
		else if(define.EVE_DISPLAY_CHARA_RIGHT.Equals(kind))
		{
			DisplayRightChara(eventDic [eventNo].content,eventDic [eventNo].other);
		}
		else if(define.EVE_DISPLAY_CHARA_RIGHT_DELAY.Equals(kind))
		{
			DisplayRightCharaDelay(eventDic [eventNo].content,eventDic [eventNo].other);
		}
		else if(define.EVE_DISPLAY_CHARA_LEFT.Equals(kind))
		{
			DisplayLeftChara(eventDic [eventNo].content,eventDic [eventNo].other);
		}
		else if(define.EVE_DISPLAY_CHARA_LEFT_DELAY.Equals(kind))
		{
			DisplayLeftCharaDelay(eventDic [eventNo].content,eventDic [eventNo].other);
		}
		else if(define.EVE_INVISIBLE_CHARA_LEFT.Equals(kind))
		{
			InvisibleCharaLeft(eventDic [eventNo].content);
		}
		else if(define.EVE_INVISIBLE_CHARA_RIGHT.Equals(kind))
		{
			InvisibleCharaRight(eventDic [eventNo].content);
		}
		else if(define.EVE_INVISIBLE_CHARA.Equals(kind))
		{
			InvisibleChara(eventDic [eventNo].content);
		}
		else if(define.EVE_DISPLAY_ENDING_CHARA_DELAY.Equals(kind))
		{
			DisplayEndingCharaDelay(eventDic [eventNo].content, eventDic [eventNo].other);

		}
		else if(define.EVE_CHANGE_SIZE_TOUCH_TEXT.Equals(kind))
		{
			ChangeSizaTouchText(eventDic [eventNo].content);
		}
		else if(define.EVE_RETURN_SIZE_TOUCH_TEXT.Equals(kind))
		{
			ReturnSizaTouchText();
		}
		else if(define.EVE_DISPLAY_ENDING_CHARA.Equals(kind))
		{
			DisplayEndingChara(eventDic [eventNo].content,eventDic [eventNo].other);
		}
		else if(define.EVE_END_SCENE_SETTING_EVENT.Equals(kind))
		{
			EndSceneSettingEvent();
		}
		else if(define.EVE_NOT_ACTIVE_INSPHERE.Equals(kind))
		{
			NotActiveInsphere();
		}
		else if(define.EVE_NOT_ACTIVE_INSPHERE_IMMEDIATRY.Equals(kind))
		{
			NotActiveInsphereImmediately();
		}
		else if(define.EVE_ACTIVE_INSPHERE.Equals(kind))
		{
			ActiveInsphere(eventDic [eventNo].content);
		}
		else if(define.EVE_FADE_OUT_IN.Equals(kind))
		{
			FadeOutAndIn(eventDic [eventNo].content);
		}
		else if (define.EVE_CHANGE_CAMERA_Y.Equals (kind)) {
			ChangeCamaraY (eventDic [eventNo].content);
		}
		else if (define.EVE_JUMP_EVENT_NO_WHEN_EQUAL_SCENE.Equals (kind)) {
			JumpEventNOWhenEqualScene (eventDic [eventNo].content, eventDic [eventNo].other);
		}
		else if (define.EVE_SET_CLEAR_DAY.Equals (kind)) {
			SetClearDay (eventDic [eventNo].content);
		}
		else if (define.EVE_LOAD_TITLE.Equals (kind)) {
			LoadTitle ();
		}
		else if (define.EVE_UNDISPLAY_MENU.Equals (kind)) {
			UndisplayMenu ();
		}
		else if (define.EVE_DISPLAY_MENU.Equals (kind)) {
			DisplayMenu ();
		}
		else if (define.EVE_ENDING.Equals (kind)) {
			Ending ();
		}
		else if (define.EVE_SPECIAL_EVENT.Equals (kind)) {
			// Special kinds pick a hard-coded controller by content; content matching none of
			// these names halts the chain without any log.
			if (eventDic [eventNo].content.Equals ("CheckBook")) {
				CheckBookController ();
			} else if (eventDic [eventNo].content.Equals ("ClassRoomGhost")) {
				ClassRoomGhostController ();
			} else if (eventDic [eventNo].content.Equals ("LibraryHorror")) {
				LibraryHorrorController ();
			} else if (eventDic [eventNo].content.Equals ("SchoolRoadPopup")) {
				SchoolRoadPopupController ();
			} else if (eventDic [eventNo].content.Equals ("SchoolRoadHorrorPopup")) {
				SchoolRoadHorrorPopupController ();
			} else if (eventDic [eventNo].content.Equals ("SakuraHorror")) {
				SakuraHorrorController ();
			} else if (eventDic [eventNo].content.Equals ("BrokenGlassEnd")) {
				BrokenGlassEndController ();
			} else if (eventDic [eventNo].content.Equals ("MouseEventBGM")) {
				MouseEventBGMController ();
			} else if (eventDic [eventNo].content.Equals ("LockerHorror")) {
				LockerHorrorController ();
			} else if (eventDic [eventNo].content.Equals ("BadEndFlip")) {
				BadEndFlipController ();
			} 
		}
		else

		{
			// An unknown kind is logged and the chain halts at this row.
			Debug.LogError ("イベント指定間違い:" + kind);
		}
	}

	/// <summary>
	/// イベント次のイベントに行く
	/// </summary>
	public void AdvanceEvent()
	{
		
		// The increment happens before dispatch, which is why the conditional jump handlers store
		// the target minus one into eventNo.
		eventNo++;
		StartEvent ();
		
	}
				

	/// <summary>
	/// イベント終わり用
	/// 第1引数は、必ず最初に入れるのは
	/// isDspBackBtn : 戻るボタンを表示したい場合に設定
	/// isNotEndPrefab : プレハブを削除したく無い場合
	/// isNext : 次のイベント番号以外のイベントを設定する場合、きる
	/// isNotTouch : タップ禁止
	/// isNotEndEventCanvas : イベントキャンバスを使い終わっても消さない場合
	/// isNotUI : UI禁止
	/// </summary>
	/// <param name="eventName">Event name.</param>
	public void EndEvent(string allPram, string eventName="")
	{		
		// Hides dialogue, both side characters and the item panel, and restores the header
		// colours; DisplayMenu and EndStoryText are called with false so this cleanup does not
		// itself advance the script.
		MsgObj.SetActive (false);
		DisplayMenu (false);

		//デフォルトで切る
		EndStoryText (false);
		CharaLeft.SetActive(false);
		CharaRight.SetActive(false);
		ItemObj.SetActive(false);

		// allPram is a comma-separated list of option tokens matched exactly, such as
		// isDspBackBtn,isNotEndPrefab; an empty string gives a single empty token and so selects
		// every default.
		string[] prams =  allPram.Split(',');
		var param = new System.Collections.Generic.List<string>();
		param.AddRange(prams);

		//プレハブ削除
		if (param.Contains ("isNotEndPrefab")) {
		} else {
			// By default every object under EventCanvas with a DestoryPrefab method is told to
			// remove itself; isNotEndPrefab keeps them.
			EventCanvas.BroadcastMessage("DestoryPrefab",SendMessageOptions.DontRequireReceiver);
		}

		//背景のEventCanvasを消す
		Dictionary<string, SceneData.Param> dic = GameData.Instance.GetSceneDic();
		// With isDspBackBtn, a visible event image in a panorama scene stays and the back button
		// appears; a hidden image in a flat scene is left as is; otherwise the image stays only
		// with isNotEndEventCanvas.
		if (param.Contains ("isDspBackBtn")) {
			if (EventCanvas.transform.FindChild ("Image").GetComponent<Image> ().isActiveAndEnabled
				&& 0 != dic [GameData.Instance.SceneString].fov) {
				EventCanvasBackBtn.SetActive (true);
			} else if (!EventCanvas.transform.FindChild ("Image").GetComponent<Image> ().isActiveAndEnabled
				&& 0 == dic [GameData.Instance.SceneString].fov){
			} else if (param.Contains ("isNotEndEventCanvas")) {
				EventCanvas.transform.FindChild ("Image").GetComponent<Image> ().enabled = true;
			} else {
				EventCanvas.transform.FindChild ("Image").GetComponent<Image> ().enabled = false;
			}

		} else {

			// Without isDspBackBtn the back button is hidden; flat scenes (fov 0) keep the image
			// because it is their background, and panorama scenes keep it only with
			// isNotEndEventCanvas.
			EventCanvasBackBtn.SetActive (false);
			if (0 == dic [GameData.Instance.SceneString].fov) {
				EventCanvas.transform.FindChild ("Image").GetComponent<Image> ().enabled = true;
			} else if (param.Contains ("isNotEndEventCanvas")) {
				EventCanvas.transform.FindChild ("Image").GetComponent<Image> ().enabled = true;
			} else {
				EventCanvas.transform.FindChild ("Image").GetComponent<Image> ().enabled = false;
			}
		}

		//フラグ１
		if (param.Contains ("isNotTouch")) {
			// isNotTouch keeps touch locked; otherwise touch reopens after 0.3 seconds through a
			// UniRx timer, so during that interval handlers that check CanTouchFlg still refuse
			// input.
			GameData.Instance.CanTouchFlg = false;
		} else {
			Observable.Timer (TimeSpan.FromSeconds (0.3f)).Subscribe (_ => {
				GameData.Instance.CanTouchFlg = true;
			});
		}
		// Same rule for UI buttons, controlled by isNotUI.
		if (param.Contains ("isNotUI")) {
			GameData.Instance.CanPushUIFlg = false;
		} else {
			Observable.Timer (TimeSpan.FromSeconds (0.3f)).Subscribe (_ => {
				GameData.Instance.CanPushUIFlg = true;
			});
		}

		// isNext continues with the following row of the same event, after all the cleanup above.
		if (param.Contains ("isNext")) {
			AdvanceEvent ();
		}

	}

	/// <summary>
	/// メッセージ表示
	/// </summary>
	/// <param name="msg">Message.</param>
	public void DisplayMsg(string msg,bool isNext=true, bool isAutoUndisplay=true)
	{
		// isNext decides whether the auto-hide timer advances the event; TEXT_ events force it off
		// because they have no rows to advance to.
		bool isNextEvent = isNext;

		MsgObj.SetActive (true);
		MsgObj.transform.FindChild ("Text").GetComponent<Text> ().text = msg;

		//オブジェクト初期化
		if (null != disposer) {
			// Only one auto-hide timer is kept in disposer; disposing the old one stops it from
			// hiding this new message early or advancing a second time.
			disposer.Dispose ();
		}

		//テキストイベントの場合は、タッチした時には次のイベントに行かないように
		if (eventKey.StartsWith ("TEXT_")) {
			isNextEvent = false;
		}

		//自動で表示を消す
		if (isAutoUndisplay) {
			// After define.DisplayTextSec seconds the box hides and, when allowed, the event moves
			// on; with isAutoUndisplay false the message stays until something else hides it.
			disposer = Observable.Timer (TimeSpan.FromSeconds (define.DisplayTextSec)).Subscribe (_ => {
				if (null == MsgObj) {
					//この時点でオブジェクト無くなってる場合あり
					return;
				}
				MsgObj.SetActive (false);
				if (isNextEvent) {
					AdvanceEvent ();
				}
			});
		}
	}

	/// <summary>
	/// スペシャルメッセージ表示
	/// </summary>
	/// <param name="msg">Message.</param>
	private void DisplaySpecialMsg(string msg)
	{
		// Shows the special message and advances at once, so later rows run while it is visible;
		// it hides itself 2 seconds later.
		SpecialMsgObj.SetActive (true);
		SpecialMsgObj.transform.FindChild ("Text").GetComponent<Text> ().text = msg;
		AdvanceEvent ();

		Observable.Timer (TimeSpan.FromSeconds (2)).Subscribe (_ => {		
			SpecialMsgObj.SetActive (false);
		});
	}

	/// <summary>
	/// イベント表示
	/// </summary>
	/// <param name="msg">Message.</param>
	private void DisplayEventMsg(string msg)
	{
		// Ends the current event first, keeping its prefabs and offering the back button, then
		// shows a message whose timer only hides it and never advances.
		EndEvent ("isDspBackBtn,isNotEndPrefab",string.Empty);

		MsgObj.SetActive (true);
		MsgObj.transform.FindChild ("Text").GetComponent<Text> ().text = msg;

		//オブジェクト初期化
		if (null != disposer) {
			disposer.Dispose ();
		}

		//自動で表示を消す
		disposer = Observable.Timer (TimeSpan.FromSeconds(define.DisplayTextSec)).Subscribe (_ => {
			MsgObj.SetActive(false);
		});

	}

	/// <summary>
	/// ※一応こうしておく。360度Viewを即座に変
	/// </summary>
	private void Change360ViewImmediate(string changePrefabs, string strSceneNo, bool isNext=true)
	{
		// other must be an integer scene number; a bad value is logged and the row is skipped by
		// advancing.
		int sceneNo = 0;
		if(!int.TryParse(strSceneNo,out sceneNo)){
			Debug.LogError("360度viewチェンジのシーン設定おかしい:"+strSceneNo +" EVENT:"+eventKey +" NO:"+eventNo);
			AdvanceEvent ();
			return;
		}

		//配列、リスト化
		string[] prefabs =  changePrefabs.Split(',');
		// content lists polygon names separated by commas: for a,b the children Sphere/polygon_a
		// and Sphere/polygon_b switch to sceneNo at once, and names with no matching child are
		// skipped.
		var prefabList = new System.Collections.Generic.List<string>();
		prefabList.AddRange(prefabs);

		//プレハブ作って、シーン番号入れて、表から見え無くして、初期配置に置く
		foreach (string prefab in prefabList) {
			if (null != PanoramaView.transform.FindChild ("Sphere/polygon_" + prefab)) {
				PanoramaView.transform.FindChild ("Sphere/polygon_" + prefab).GetComponent<SphareTextureView> ().ChangeSceneTextureImmediate(sceneNo);
			}
		}

		// Callers can pass isNext false to switch textures without moving the script.
		if (isNext) {
			AdvanceEvent ();
		}
	}

	/// <summary>
	/// アイテムゲット表示
	/// </summary>
	/// <param name="itemName">Item name.</param>
	/// <param name="text">Text.</param>
	private void GetItem(string itemName, string text)
	{

		// text "flg" means a silent pickup: the item_ or archive_ flag is set with no panel, sound
		// or message, and the event advances at once.
		if (text.Equals ("flg")) {
			if (itemName.StartsWith ("item_")) {
				GameData.Instance.SetItemFlg (itemName);
			} else if (itemName.StartsWith ("archive_")) {
				GameData.Instance.SetArchiveGet (itemName);
			}
			AdvanceEvent ();
			return;
		}


		// The panel is shown before the key prefix is checked, so a key with neither prefix still
		// shows the panel and message but records nothing.
		ItemObj.SetActive (true);

		//アイテム
		if(itemName.StartsWith("item_"))
		{
			GameData.Instance.SetItemFlg (itemName);

			SoundManager.Instance.PlaySE (define.SoundGetItem, 1);

			GameObject itemImg = ItemObj.transform.FindChild ("Image").gameObject;
			//見てるファイル
			if (string.Empty != itemName) {
				// SetSprite returns false when the sprite is absent from that atlas, so the item
				// atlases are tried in order 1, 2, 3 until one contains it.
				if (!SetAtlasSprite.SetSprite (itemImg, "UI/ItemAtlas1", itemName, true)) {

					if (!SetAtlasSprite.SetSprite (itemImg, "UI/ItemAtlas2", itemName, true)) {

						SetAtlasSprite.SetSprite (itemImg, "UI/ItemAtlas3", itemName, true);
					}
				}
			}
		}
		//アーカイブ
		else if(itemName.StartsWith("archive_"))
		{
			// Archive sprites are searched in FileAtlas1, then FileAtlas2, and the get-file sound
			// plays after the sprite is set.
			GameData.Instance.SetArchiveGet (itemName);

			GameObject itemImg = ItemObj.transform.FindChild ("Image").gameObject;
			//見てるファイル
			if (string.Empty != itemName) {
				if (!SetAtlasSprite.SetSprite (itemImg, "UI/FileAtlas1", itemName, true)) {
					SetAtlasSprite.SetSprite (itemImg, "UI/FileAtlas2", itemName, true);
				}
			}

			SoundManager.Instance.PlaySE(define.SoundGetFile,1);

		}

		// The message is shown with isNext false so that only the item timer below or
		// OnCloseItemGet moves the event on.
		DisplayMsg(text,false,true);

		//自動で表示を消す
		Observable.Timer (TimeSpan.FromSeconds (define.DisplayTextSec)).Subscribe (_ => {
			// Advances only if the panel is still showing, so when OnCloseItemGet has already
			// hidden it this timer adds no second advance.
			if(null != ItemObj && ItemObj.activeSelf){
				ItemObj.SetActive(false);
				AdvanceEvent ();
			}

		});

	}

	/// <summary>
	/// ボタンでアイテムゲット表示を消す
	/// </summary>
	public void OnCloseItemGet()
	{		
		// Hides the message and item panel after 0.3 seconds and then advances; a later GetItem
		// timer then finds the panel hidden and does not advance again.
		Observable.Timer (TimeSpan.FromSeconds (0.3f)).Subscribe (_ => {
			MsgObj.SetActive (false);
			ItemObj.SetActive (false);
			AdvanceEvent ();
		});
	}

	/// <summary>
	/// イベントFLG起動 パラメータにOFFと入れるとフラグを消せる
	/// </summary>
	private void ActiveEventFlg(string flgName, string prm)
	{
		// An unset flag is turned on. OFF in other clears the flag only when it is already set; on
		// an unset flag the first branch runs and turns it on.
		if (!GameData.Instance.GetEventFlg (flgName)) {
			GameData.Instance.SetEventFlg (flgName);
			// Every object under PanoramaView with a ChangeFlg method is told to re-read the
			// flags.
			PanoramaView.BroadcastMessage("ChangeFlg",SendMessageOptions.DontRequireReceiver);
			Debug.Log ("フラグON："+flgName);

		} else if (prm.Contains ("OFF")) {
			GameData.Instance.SetNonActiveEventFlg (flgName);
			PanoramaView.BroadcastMessage("ChangeFlg",SendMessageOptions.DontRequireReceiver);
		}
		AdvanceEvent ();
	}

	/// <summary>
	/// イベントFLG解除
	/// </summary>
	private void NonActiveEventFlg(string flgName)
	{
		// Clears the flag whether or not it was set and notifies the panorama the same way as
		// ActiveEventFlg.
		GameData.Instance.SetNonActiveEventFlg (flgName);
		PanoramaView.BroadcastMessage("ChangeFlg",SendMessageOptions.DontRequireReceiver);
		AdvanceEvent ();
	}

	/// <summary>
	/// シーンのスイッチ部分だけ書き換える
	/// </summary>
	/// <param name="scene">Scene.</param>
	private void ChangeSceneValue(string scene)
	{
		// Changes only SceneString inside the loaded scene, with no reload; panorama touch objects
		// are told to refresh through ChangeTouchInScene, and later scene lookups here use the new
		// key.
		GameData.Instance.SceneString = scene;
		PanoramaView.BroadcastMessage ("ChangeTouchInScene", SendMessageOptions.DontRequireReceiver);
		AdvanceEvent ();
	}

	/// <summary>
	/// イベントの背景を反映
	/// </summary>
	/// <param name="spriteName">Sprite name.</param>
	/// <param name="atlasName">Atlas name.</param>
	private void SetEventBackgroundImg (string spriteName, string atlasName)
	{
		// content is the sprite name and other the atlas name under Event/. The tint is opaque
		// white unless the scene row has a colorInfo HTML colour string such as #808080.
		EventCanvas.transform.FindChild ("Image").GetComponent<Image> ().enabled = true;
		Color col = new Color32 (255, 255, 255, 255);
		Dictionary<string, SceneData.Param> dic = GameData.Instance.GetSceneDic ();
		if (string.Empty != dic [GameData.Instance.SceneString].colorInfo) {
			ColorUtility.TryParseHtmlString (dic [GameData.Instance.SceneString].colorInfo, out col);
		}
		EventCanvas.transform.FindChild ("Image").GetComponent<Image> ().color = col;

		SetAtlasSprite.SetSprite (EventCanvas.transform.FindChild ("Image").gameObject, "Event/" + atlasName, spriteName, false);
		AdvanceEvent ();
	}

	/// <summary>
	/// ジャンプイベント(Flgあるとき)
	/// </summary>
	private void JumpEventNOWhenHasEventFlg(string flgName, string jumpEventNo)
	{
		// Jumps only when the flag is set; otherwise the next row runs. A target of 5 stores 4, so
		// AdvanceEvent lands on row 5. A non-integer target is logged and the chain halts.
		if (GameData.Instance.GetEventFlg (flgName)) {
			int eventNoNum = 0;
			if(int.TryParse(jumpEventNo,out eventNoNum)){
				eventNo = eventNoNum - 1;
			}else{
				Debug.LogError("JumpEventWhenHasEventFlg のジャンプする値が変: EVENT:"+eventKey +" NO:"+eventNo);
				return;
			}			
		}
		AdvanceEvent ();
	}

	/// <summary>
	/// ジャンプイベント(シーンに入ってるとき)
	/// </summary>
	private void JumpEventNOWhenEqualScene(string sceneName, string jumpEventNo)
	{
		// Same jump rule, applied when the current scene name equals content exactly.
		if (GameData.Instance.SceneString.Equals (sceneName)) {
			int eventNoNum = 0;
			if(int.TryParse(jumpEventNo,out eventNoNum)){
				eventNo = eventNoNum - 1;
			}else{
				Debug.LogError("JumpEventNOWhenEqualScene のジャンプする値が変: EVENT:"+eventKey +" NO:"+eventNo);
				return;
			}			
		}
		AdvanceEvent ();
	}

	/// <summary>
	/// ジャンプイベント(アイテム使ってるとき)
	/// </summary>
	private void JumpEventNOWhenUseItem(string itemName, string jumpEventNo)
	{
		// Same jump rule, applied when the currently selected item equals content.
		if(GameData.Instance.SetItem.Equals(itemName)){
			int eventNoNum = 0;
			if(int.TryParse(jumpEventNo,out eventNoNum)){
				eventNo = eventNoNum - 1;
			}else{
				Debug.LogError("JumpEventWhenUseItem のジャンプする値が変: EVENT:"+eventKey +" NO:"+eventNo);
				return;
			}
		}
		AdvanceEvent ();
	}

	/// <summary>
	/// プレハブ生成
	/// </summary>
	private void CreatePrefab(string prefabName, string parentInfo)
	{
		// Prefabs are searched under the current place's folder first, then under Common; the copy
		// keeps the prefab asset's own position and rotation.
		string placeKey = GameData.Instance.GetNowPlaceKey ();
		GameObject obj = null;
		if (null != Resources.Load<GameObject>("Prefabs/" + placeKey + "/" + prefabName)) {
			GameObject origin = Resources.Load<GameObject>("Prefabs/" + placeKey + "/" + prefabName);
			obj = Instantiate (origin, origin.transform.position, origin.transform.rotation);
		} else if (null != Resources.Load<GameObject>("Prefabs/Common/" + prefabName)) {
			GameObject origin = Resources.Load<GameObject>("Prefabs/Common/" + prefabName);
			obj = Instantiate (origin, origin.transform.position, origin.transform.rotation);
		} else {
			// A missing prefab is logged and the event continues. On success CreatePrefab does not
			// advance, so the script waits for the prefab or another call to move it on.
			Debug.LogError("作成するプレハブがありません:Prefabs/" + placeKey + "/" + prefabName+" EVENT:"+eventKey +" NO:"+eventNo);
			AdvanceEvent ();
			return;
		}
		// Named after the prefab so DestroyPrefab can later find it by the same name.
		obj.name = prefabName;
		SetPicturePopupScript picturePop = obj.GetComponent<SetPicturePopupScript> ();
		if (null != picturePop) {
			picturePop.SetPicture ();
			// Picture popups resume the event themselves: yes calls SetPictureDic with key 1 and
			// the selected item and then advances, while no ends the event with default options.
			picturePop.func = isYes => {
				if (isYes) {
					GameData.Instance.SetPictureDic ("1", GameData.Instance.SetItem);
					AdvanceEvent ();
				} else {
					EndEvent (string.Empty, string.Empty);
				}
			};
		}

		//親指定なしはEventCanvasに入れる
		if (string.Empty == parentInfo) {
			// An empty parent puts the object under EventCanvas, where EndEvent's DestoryPrefab
			// broadcast reaches it.
			obj.transform.SetParent (EventCanvas.transform,false);
		} else {
			//Firstはシーン空間に入れる
			if (!parentInfo.Equals ("first")) {
				// Any value other than first is a GameObject.Find path; first leaves the object at
				// the scene root.
				obj.transform.SetParent (GameObject.Find (parentInfo).transform,false);
				if (prefabName.Contains ("ENDING")) {
					// Ending prefabs become the first sibling, so in UI draw order they render
					// behind their siblings.
					obj.transform.SetAsFirstSibling ();
				}
			}

		}

	}

	/// <summary>
	/// 戻るボタンを消す
	/// </summary>
	public void OnReturnBtnFromEventCanvas()
	{
		// The back button is ignored while touch is locked.
		if (!GameData.Instance.CanTouchFlg) {
			return;
		}
		// A pending back-button event is used once: it is cleared before the event starts, so a
		// second tap takes the plain end path.
		if (string.Empty != backBtnEvent) {
			SetEvent (backBtnEvent);
			backBtnEvent = string.Empty;
			StartEvent ();
		} else {
			// With no pending event, the event ends after 0.2 seconds with all default options.
			Observable.Timer (TimeSpan.FromSeconds (0.2f)).Subscribe (_ => {
				EndEvent (string.Empty, string.Empty);
			});
		}
	}

	/// <summary>
	/// メッセージボックスタップ
	/// </summary>
	public void OnMsgBox()
	{
		// Tapping the box hides it and cancels its timer, so a DisplayMsg that would have advanced
		// the event when the timer fired will not advance.
		if (GameData.Instance.CanTouchFlg) {
			if (null != disposer) {
				disposer.Dispose ();
			}
			MsgObj.SetActive (false);
		}
	}

	/// <summary>
	/// プレハブを削除
	/// </summary>
	/// <param name="prefabName">Prefab name.</param>
	private void DestroyPrefab(string prefabName, string path)
	{		
		//デフォルトはEventCanvasに入ってる
		if (string.Empty == path) {
			// An empty path looks only among the direct children of EventCanvas, first searches
			// the whole scene by name, and any other path is joined as path/name for
			// GameObject.Find. A missing object is ignored, and the event advances in every case.
			if (null != EventCanvas.transform.FindChild (prefabName)) {
				Destroy (EventCanvas.transform.FindChild (prefabName).gameObject);
			}
		}else if(path.Equals("first")){
			if (null != GameObject.Find(prefabName)) {
				Destroy (GameObject.Find(prefabName));
			}
		} else {
			Debug.Log(path+"/"+prefabName);
			if (null != GameObject.Find(path+"/"+prefabName)) {
				Destroy (GameObject.Find(path+"/"+prefabName));
			}
		}

		AdvanceEvent ();
	}

	/// <summary>
	/// seを鳴らす
	/// </summary>
	/// <param name="seName">Se name.</param>
	private void PlaySE(string seName, string strVol)
	{
		// Volume parsing: "0.5" plays at 0.5, while "0", an empty string or text all play at full
		// volume 1.
		float vol = 0;
		if(float.TryParse(strVol,out vol)){
			if (0 == vol) {
				vol = 1;
			}
			SoundManager.Instance.PlaySE(seName,vol);
		}else{
			SoundManager.Instance.PlaySE(seName,1);
		}
		AdvanceEvent ();
	}

	/// <summary>
	/// ディレイをかける
	/// </summary>
	/// <param name="strDelaySec">Str delay sec.</param>
	private void PutDelay(string strDelaySec)
	{
		// content is the delay in seconds as a float, so 1.5 continues the event 1.5 seconds
		// later; an unparsable value is logged and continues immediately.
		float delaySec = 0;
		if (float.TryParse (strDelaySec, out delaySec)) {
			Observable.Timer (TimeSpan.FromSeconds (delaySec)).Subscribe (_ => {
				AdvanceEvent ();
			});
		} else {
			Debug.LogError("ディレイの時間がfloatにできません:"+delaySec+" EVENT:"+eventKey +" NO:"+eventNo);
			AdvanceEvent ();
		}
	}

	/// <summary>
	/// ジャンプイベント
	/// </summary>
	/// <param name="eventName">Event name.</param>
	/// <param name="strEventNo">Str event no.</param>
	private void JumpEvent(string eventName, string strEventNo)
	{
		int eventNoNum = 0;
		// A non-integer row number is logged and the chain halts.
		if (int.TryParse (strEventNo, out eventNoNum)) {
			Debug.Log ("JumpEvent");
			// SetEvent resets eventNo to 1 and the next line overwrites it. No minus-one offset is
			// needed because StartEvent is called directly, so content EVENT_A with other 3 runs
			// EVENT_A from row 3.
			SetEvent (eventName);
			eventNo = eventNoNum;
			StartEvent ();
		} else {
			Debug.LogError("JumpEvent の値が変: EVENT:"+eventKey +" NO:"+eventNo);
		}
	}

	/// <summary>
	/// アイテム破棄
	/// </summary>
	/// <param name="itemName">Item name.</param>
	public void DeleteItem(string itemName, bool isNext=true)
	{
		// Besides clearing the item flag, the selected item is reset and the header's use-item
		// icon refreshed.
		GameData.Instance.DeleteItemFlg (itemName);
		GameData.Instance.SetItem= string.Empty;
		//使用アイテムのリセット
		GameObject.Find("UICanvas").GetComponent<UIManager>().SetUseItemIcon ();

		if (isNext) {
			AdvanceEvent ();
		}
	}

	/// <summary>
	/// シーン移動
	/// </summary>
	/// <param name="sceneName">Scene name.</param>
	/// <param name="color">Color.</param>
	public void LoadScene(string sceneName, string color)
	{
		GameObject fadeOut = null;
		// Fade choice: an empty colour gives a black fade, except when leaving a
		// SCENE_OP_WAREHOUSE scene, where none is shown; white gives a white fade; any other value
		// gives no fade.
		if (string.Empty == color) {
			if (!GameData.Instance.SceneString.StartsWith ("SCENE_OP_WAREHOUSE")) {
				fadeOut = Instantiate (Resources.Load ("Prefabs/Common/PREFAB_FADE_OUT"), Vector3.zero, Quaternion.identity) as GameObject;
			}
		} else if (color.Equals ("white")) {
			fadeOut = Instantiate (Resources.Load ("Prefabs/Common/PREFAB_FADE_OUT_WAHITE"), Vector3.zero, Quaternion.identity) as GameObject;
		}
		if (null != fadeOut) {
			fadeOut.name = "FADE_OUT";
			fadeOut.transform.SetParent (GameObject.Find ("SpecialCanvas").transform, false);
		}

		// The old place and scene are captured before SceneString is overwritten, because the
		// delayed load below needs the values from before the change.
		string beforePlace = GameData.Instance.GetNowPlaceKey ();
		string beforeScene = GameData.Instance.SceneString;
		GameData.Instance.SceneString = sceneName;

		//アニメーション終了後にシーン移動
		Observable.Timer (TimeSpan.FromSeconds (3)).Subscribe (_ => {
			// After 3 seconds the game scene is loaded again; leaving an opening warehouse scene
			// passes SceneOptOP instead of the old place key. The event is not advanced here.
			if(beforeScene.StartsWith("SCENE_OP_WAREHOUSE")){
				GlobalObject.LoadLevelWithString(define.SceneNameGame,define.SceneOptOP);
			}else{
				GlobalObject.LoadLevelWithString(define.SceneNameGame, beforePlace);
			}
			Destroy(GameObject.Find("MainThreadDispatcher"));
		});
	}

	/// <summary>
	/// アニメーション再生
	/// </summary>
	/// <param name="anmFileName">Anm file name.</param>
	/// <param name="prefabName">Prefab name.</param>
	private void PlayAnimation(string anmFileName, string prefabName)
	{
		// content names the controller under Anim/ and other the GameObject found by name. The
		// wait is the length of layer 0's current state as read right after assignment, and then
		// the event advances.
		Animator anm = GameObject.Find (prefabName).GetComponent<Animator> ();
		anm.runtimeAnimatorController = Instantiate (Resources.Load ("Anim/" + anmFileName)) as RuntimeAnimatorController;

		//アニメーション終了後に次のイベントに行く
		Observable.Timer (TimeSpan.FromSeconds (anm.GetCurrentAnimatorStateInfo (0).length)).Subscribe (_ => {
			AdvanceEvent();
		});
	}

	/// <summary>
	/// カメラを回転
	/// </summary>
	/// <param name="angle">Angle.</param>
	private void RotateCameraY(string angle, string strTime)
	{
		float rotate = 0;
		float time = 0;
		// Both values must parse as floats, and on failure the method only logs. Either way the
		// event advances at once, and the turn starts later on its own timer.
		if (float.TryParse (angle, out rotate) &&  float.TryParse (strTime, out time)) {
			
			float starTime = Time.time;
			// After time seconds PlayRotateAnimY starts turning CameraObject toward yaw rotate.
			Observable.Timer (TimeSpan.FromSeconds (time)).Subscribe (_ => {
				PlayRotateAnimY (rotate, starTime, time);
			});

		} else {
			Debug.LogError("RotateCameraYの値がおかしい");
		}
		AdvanceEvent ();
	}

	/// <summary>
	/// カメラの角度Yを変更
	/// </summary>
	/// <param name="angle">Angle.</param>
	private void ChangeCamaraY(string angle)
	{
		// Sets only the yaw of CameraObject, keeping pitch and roll; bad input is logged and the
		// event still advances.
		float y = 0;
		if (float.TryParse (angle, out y)) {
			GameObject cameraObj = GameObject.Find("CameraObject");
			cameraObj.transform.eulerAngles = new Vector3(cameraObj.transform.eulerAngles.x,y,cameraObj.transform.eulerAngles.z);
		} else {
			Debug.LogError("ChangeCamaraY");
		}
		AdvanceEvent ();
	}

	/// <summary>
	/// イベント用背景スプライトを消す
	/// </summary>
	private void InvisibleEventBackgroundSprite()
	{
		// Hides the event image and moves on.
		EventCanvas.transform.FindChild ("Image").GetComponent<Image> ().enabled = false;
		AdvanceEvent ();
	}

	/// <summary>
	/// Y回転アニメーション再生
	/// </summary>
	/// <param name="rotate">Rotate.</param>
	/// <param name="starTime">Start time.</param>
	/// <param name="time">Time.</param>
	private void PlayRotateAnimY(float rotate, float starTime, float time)
	{
		GameObject cameraObj = GameObject.Find("CameraObject");
		// While touch is allowed the camera snaps straight to the target yaw and the loop ends, so
		// anything that reopens touch, such as EndEvent's timer, finishes a running turn.
		if (GameData.Instance.CanTouchFlg) {
			
			cameraObj.transform.eulerAngles = new Vector3(cameraObj.transform.eulerAngles.x,rotate,cameraObj.transform.eulerAngles.z);
			return;
		}
		Quaternion temp = Quaternion.Euler (cameraObj.transform.eulerAngles.x, rotate, cameraObj.transform.eulerAngles.z);
		// Otherwise each tick slerps from the current rotation by the factor time: with time 0.1
		// each tick covers 10 percent of the remaining angle, and with 1 or more the target is
		// reached on the first tick.
		cameraObj.transform.rotation = Quaternion.Slerp (cameraObj.transform.rotation, temp, time);

		//アニメーション終了後に同じメソッド
		Observable.Timer (TimeSpan.FromSeconds (0.001f)).Subscribe (_ => {
			// Reschedules itself roughly once per frame until touch is reopened.
			PlayRotateAnimY(rotate,starTime,time);
		});

	}

	/// <summary>
	/// 音楽再生
	/// </summary>
	/// <param name="bgmName">Bgm name.</param>
	private void PlayBGM(string bgmName, string strVol)
	{
		Debug.Log ("不穏BGM:"+bgmName);
		// Volume follows the same rule as PlaySE: 0 or an unparsable value plays at 1.
		float vol = 0;
		if(float.TryParse(strVol,out vol)){
			if (0 == vol) {
				vol = 1;
			}
			SoundManager.Instance.PlayBGM(bgmName,vol);
		}else{
			SoundManager.Instance.PlayBGM(bgmName,1);
		}
		AdvanceEvent ();
	}

	/// <summary>
	/// 音楽停止
	/// </summary>
	private void StopBGM()
	{
		SoundManager.Instance.StopBGM();
		AdvanceEvent ();
	}

	/// <summary>
	/// エリア移動
	/// </summary>
	private void MovePlace(string placeName, string color)
	{
		// Gets the place's scenes keyed by number and tries them from the highest number down,
		// loading the first whose decision flag is set; keys 1, 2, 3 are tried as 3, 2, 1.
		Dictionary<int, string> placeDic = GameData.Instance.GetPlaceSceneArray (placeName);
		List<int> list = new List<int> (placeDic.Keys);
		list.Sort();
		list.Reverse ();	// 多=>少に降順ソート
		// If no scene qualifies, nothing is loaded and the event does not advance.
		foreach(int num in list){
			if (GameData.Instance.IsSceneDecisionFlg (placeDic [num])) {

				LoadScene (placeDic [num], color);	// フェードの色はLoadSceneが選ぶ

				break;
			}
		}
	}

	/// <summary>
	/// 戻るボタンのイベント設定
	/// </summary>
	/// <param name="eventName">Event name.</param>
	private void SetBackBtnEvent(string eventName)
	{
		// Stores the event that the next back-button press runs; see OnReturnBtnFromEventCanvas.
		backBtnEvent = eventName;
		AdvanceEvent ();
	}

	/// <summary>
	/// フェードアウト（シーンを移動しない）
	/// </summary>
	/// <param name="color">Color.</param>
	private void FadeOut(string color)
	{		
		GameObject fadeOut = null;
		// Only white selects the white prefab, and any other content fades to black; the scene is
		// not changed and the event advances at once.
		if (color.Equals ("white")) {
			fadeOut = Instantiate (Resources.Load<GameObject> ("Prefabs/Common/PREFAB_FADE_OUT_WAHITE"), Vector3.zero, Quaternion.identity);
		} else {
			fadeOut = Instantiate (Resources.Load<GameObject> ("Prefabs/Common/PREFAB_FADE_OUT"), Vector3.zero, Quaternion.identity);
		}
		fadeOut.name = "FADE_OUT";
		fadeOut.transform.SetParent(GameObject.Find ("SpecialCanvas").transform,false);
		AdvanceEvent ();
	}

	/// <summary>
	/// フェードアウトしてインさせる（中身が次の演出見せるようになっている）
	/// </summary>
	/// <param name="strIndex">Sibling index.</param>
	private void FadeOutAndIn(string strIndex)
	{	
		// content is an optional sibling index under SpecialCanvas. 0 or an unparsable value
		// leaves the fade as the last child, drawn above the others, while 2 moves it to index 2
		// so later siblings draw over it.
		int index = 0;
		if(int.TryParse(strIndex,out index)){
		}

		GameObject fade = Instantiate (Resources.Load<GameObject> ("Prefabs/Common/PREFAB_FADE_IN_OUT"), Vector3.zero, Quaternion.identity);
		fade.name = "PREFAB_FADE_IN_OUT";
		fade.transform.SetParent(GameObject.Find ("SpecialCanvas").transform,false);
		if (0 != index) {
			fade.transform.SetSiblingIndex (index);
		}
		AdvanceEvent ();
	}

	/// <summary>
	/// フェードイン（シーンを移動しない）
	/// </summary>
	/// <param name="color">Color.</param>
	private void FadeIn(string color)
	{		
		// Same colour rule as FadeOut: white or black, with the event advancing at once.
		GameObject fadeIn = Instantiate (Resources.Load<GameObject> (color.Equals ("white") ? "Prefabs/Common/PREFAB_FADE_IN_WHITE" : "Prefabs/Common/PREFAB_FADE_IN"), Vector3.zero, Quaternion.identity);
		fadeIn.name = "FADE_IN";
		fadeIn.transform.SetParent(GameObject.Find ("SpecialCanvas").transform,false);
		AdvanceEvent ();
	}

	/// <summary>
	/// Flgを設定する
	/// </summary>
	private void SetLocalFlg()
	{
		// Only advances; this kind changes no state.
		AdvanceEvent ();
	}

	/// <summary>
	/// マガタマ取得
	/// </summary>
	public void GetMagatama(){
		// Grants one free magatama with a half-volume sound; it is called from outside the event
		// table and does not touch the script.
		SoundManager.Instance.PlaySE(define.SoundGetMagatama,0.5f);
		GameData.Instance.AddFreeMagatama (1);
	}

	/// <summary>
	/// フェードしながら360度View変更
	/// </summary>
	/// <param name="allPrefab">All prefab.</param>
	/// <param name="strSceneNo">Str scene no.</param>
	private void Change360ViewFade(string allPrefab, string strSceneNo)
	{
		int sceneNo = 0;
		// other must be an integer scene number; a bad value is logged and the row is skipped by
		// advancing.
		if(!int.TryParse(strSceneNo,out sceneNo)){
			Debug.LogError("360度view Fadeチェンジのシーン設定おかしい:"+strSceneNo +" EVENT:"+eventKey +" NO:"+eventNo);
			AdvanceEvent ();
			return;
		}

		//配列、リスト化
		string[] prefabs =  allPrefab.Split(',');
		var prefabList = new System.Collections.Generic.List<string>();
		prefabList.AddRange(prefabs);

		//プレハブ作って、シーン番号入れて、表から見え無くして、初期配置に置く
		//ﾌｧｲﾙ無くて、落ちた場合は、タイム表示に変更する
		foreach (string prefab in prefabList) {
			if (null != PanoramaView.transform.FindChild ("Sphere/polygon_" + prefab)) {
				bool isReturn = PanoramaView.transform.FindChild ("Sphere/polygon_" + prefab).GetComponent<SphareTextureView> ().ChangeSceneTextureFade (sceneNo);

				// A false return from ChangeSceneTextureFade switches to the text fallback. EVENT
				// in the key becomes TEXT, so EVENT_DOOR becomes TEXT_DOOR; the event ends with
				// defaults and that text message is shown instead, without advancing.
				if (!isReturn) {
					string eventName = eventKey.Replace ("EVENT", "TEXT");
					EndEvent (string.Empty, string.Empty);
					SetEvent (eventName);
					return;
				}
			}
		}

		AdvanceEvent ();
	}

	/// <summary>
	/// カメラ を振動させる
	/// </summary>
	/// <param name="strSec">String sec.</param>
	public void ShakeCamera(string strSec)
	{
		float sec = 0;
		// The Shake broadcast reaches objects under EventCanvas with a Shake method, and it is
		// sent only when the seconds argument parses as a float.
		if (float.TryParse (strSec, out sec)) {
			EventCanvas.BroadcastMessage("Shake",SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// バイブスタート
	/// </summary>
	/// <param name="strSec">String sec.</param>
	void StartVibrate(string strSec)
	{

		// When GameData.IsVIBRATE is false the row is skipped.
		if (!GameData.Instance.IsVIBRATE) {
			AdvanceEvent ();
			return;
		}

		int iSec = 0;
		if (int.TryParse (strSec, out iSec)) {
			// The event advances before the device vibrates; a non-integer content is logged and
			// the chain halts.
			AdvanceEvent ();
			Handheld.Vibrate ();
			VibrateScript.vibrate (iSec);
		} else {
			Debug.LogError ("StartVibrate の値が変: EVENT:" + eventKey + " NO:" + eventNo);
		}
	}

	/// <summary>
	/// 実績を解除する
	/// </summary>
	public void UnLockAchievement(string no, string prm)
	{
		GameObject.Find ("GameData").GetComponent<AchievementManager> ().UnLockAchievement (no);

		// The event continues only when other contains next; otherwise the script halts at this
		// row.
		if (prm.Contains ("next")) {
			AdvanceEvent ();
		}
	}

	/// <summary>
	/// ShakeCamera
	/// </summary>
	private void ShakeCamera()
	{
		// Shakes through the EventManager on the object named Manager with a fixed argument of 2,
		// then advances.
		GameObject.Find ("Manager").GetComponent<EventManager> ().ShakeCamera ("2");
		AdvanceEvent ();
	}

	/// <summary>
	/// テキスト：向かって右側が話してるので明るくする
	/// </summary>
	/// <param name="msg">Message.</param>
	/// <param name="prm">Parameter.</param>
	private void DisplayTouchTextRight(string msg, string prm)
	{
		// The speaking right-hand character is drawn at full colour and the left one dimmed to
		// half grey, then the text is shown as usual.
		CharaRight.transform.FindChild ("Body").GetComponent<Image> ().color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
		CharaRight.transform.FindChild ("Face").GetComponent<Image> ().color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
		CharaLeft.transform.FindChild ("Body").GetComponent<Image> ().color = new Color (0.5f, 0.5f, 0.5f, 1.0f);
		CharaLeft.transform.FindChild ("Face").GetComponent<Image> ().color = new Color (0.5f, 0.5f, 0.5f, 1.0f);
		DisplayTouchText (msg, prm);
	}

	/// <summary>
	/// テキスト：向かって左側が話してるので明るくする
	/// </summary>
	/// <param name="msg">Message.</param>
	/// <param name="prm">Parameter.</param>
	private void DisplayTouchTextLeft(string msg, string prm)
	{
		// Mirror of the right-hand case: the left speaker is bright and the right one dimmed.
		CharaLeft.transform.FindChild ("Body").GetComponent<Image> ().color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
		CharaLeft.transform.FindChild ("Face").GetComponent<Image> ().color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
		CharaRight.transform.FindChild ("Body").GetComponent<Image> ().color = new Color (0.5f, 0.5f, 0.5f, 1.0f);
		CharaRight.transform.FindChild ("Face").GetComponent<Image> ().color = new Color (0.5f, 0.5f, 0.5f, 1.0f);
		DisplayTouchText (msg, prm);
	}

	/// <summary>
	/// 白文字でテキスト表示
	/// </summary>
	/// <param name="msg">Message.</param>
	/// <param name="prm">Parameter.</param>
	private void DisplayTouchText(string msg, string prm)
	{
		// other selects the mode. Not hides the next button and advances at once, leaving the text
		// up. Q hides the next button and the name and waits for something else to continue. Any
		// other value shows the next button and waits for OnTouchTextNextBtn: an empty value hides
		// the name, and a value V shows the sprite common_name_V.
		TouchMsgObj.SetActive (true);
		if (prm.Equals ("Not")) {
			NextBtnObj.SetActive (false);
			NextBtnImgObj.SetActive (false);
			AdvanceEvent ();
		} else if (prm.Equals ("Q")) {
			NextBtnObj.SetActive (false);
			NextBtnImgObj.SetActive (false);
			MsgNameObj.SetActive (false);
		} else {
			NextBtnObj.SetActive (true);
			NextBtnImgObj.SetActive (true);
			if (string.Empty == prm) {
				MsgNameObj.SetActive (false);
			} else {
				SetAtlasSprite.SetSprite (MsgNameObj.transform.FindChild ("Name").gameObject, "UI/CharaNamaAtlas", "common_name_" + prm, true);
				MsgNameObj.SetActive (true);
			}
		}

		//２週目が１以上のとき特定秘密リンクを赤に替える
		if (0 < GameData.Instance.ClearCount) {
			// On a replay (ClearCount above 0; LoadTitle increments it), the first phrase in this
			// list found in the message is wrapped in red rich-text colour tags; at most one
			// phrase is coloured per message.
			if (msg.Contains ("蛇から垂れ下がっている舌を引っ張る")) {
				msg = msg.Replace ("蛇から垂れ下がっている舌を引っ張る", "<color=red>蛇から垂れ下がっている舌を引っ張る</color>");
			} else if (msg.Contains ("赤は嫌い")) {
				msg = msg.Replace ("赤は嫌い", "<color=red>赤は嫌い</color>");
			} else if (msg.Contains ("鼻がボタンになってて押せる")) {
				msg = msg.Replace ("鼻がボタンになってて押せる", "<color=red>鼻がボタンになってて押せる</color>");
			} else if (msg.Contains ("マウスの汚れは、叩くとポロポロとはがれて落ちる")) {
				msg = msg.Replace ("マウスの汚れは、叩くとポロポロとはがれて落ちる", "<color=red>マウスの汚れは、叩くとポロポロとはがれて落ちる</color>");
			}
		}
			
		TouchMsgObj.transform.FindChild ("Msg/Text").GetComponent<Text> ().text = msg;
	}

	/// <summary>
	/// 白文字テキスト表示中、次のボタンタップ
	/// </summary>
	public void OnTouchTextNextBtn(){

		SoundManager.Instance.PlaySE ("145",0.6f);

		//場所左、右指定の場合はMsgObjは消さない
		if(!eventDic.ContainsKey(eventNo+1) || (!define.EVE_DISPLAY_TOUCH_TEXT_LEFT.Equals(eventDic [eventNo+1].kind) 
			&& !define.EVE_DISPLAY_TOUCH_TEXT_RIGHT.Equals(eventDic [eventNo+1].kind))){
			// The panel stays open only when the next row exists and is a left or right speaker
			// line, so it remains up between consecutive speaker lines; in every other case it
			// hides before advancing.
			TouchMsgObj.SetActive (false);
		}

		AdvanceEvent();
	}

	/// <summary>
	/// 360°画面いっぱいにテキスト表示
	/// </summary>
	/// <param name="msg">Message.</param>
	private void DisplayFullText(string msg)
	{
		// Creates the full-screen text under EventCanvas and does not advance, so another trigger
		// must continue the event.
		GameObject fullTextObj = Instantiate (Resources.Load ("Prefabs/Common/PREFAB_FULL_TEXT"), Vector3.zero, Quaternion.identity) as GameObject;
		fullTextObj.transform.SetParent(EventCanvas.transform,false);
		fullTextObj.name = "PREFAB_FULL_TEXT";
		fullTextObj.transform.FindChild ("Text").GetComponent<Text> ().text = msg;
	}

	/// <summary>
	/// BGMフェードアウト
	/// </summary>
	private void BGMFadeOut()
	{
		SoundManager.Instance.BGMFadeOut ();
		AdvanceEvent ();
	}

	/// <summary>
	/// エンディング表示
	/// </summary>
	private void Ending()
	{
		// Clears the touch text and EventCanvas prefabs, then shows the ending prefab on UICanvas;
		// the event does not advance from here.
		TouchMsgObj.SetActive (false);
		EventCanvas.BroadcastMessage("DestoryPrefab",SendMessageOptions.DontRequireReceiver);
		GameObject endingObj = Instantiate (Resources.Load<GameObject> ("Prefabs/ED/PREFAB_ENDING"), Vector3.zero, Quaternion.identity);
		endingObj.name = "PREFAB_ENDING";
		endingObj.transform.SetParent(GameObject.Find("UICanvas").transform,false);
	}

	/// <summary>
	/// 診断用のタッチ回数を数える
	/// </summary>
	/// <param name="name">Text event name.</param>
	private void SetDiagnosis(string name)
	{
		// Only sculpture and picture text keys are counted; other TEXT_ keys leave both counters
		// unchanged.
		if (name.StartsWith ("TEXT_SCULPTURE_")) {
			GameData.Instance.SculptureTouchCount++;
		} else if (name.StartsWith ("TEXT_PICTURE_")) {
			GameData.Instance.PictureTouchCount++;
		}
	}

	/// <summary>
	/// 操作が止まっている秒数を数える
	/// </summary>
	private void UpdateStopSecEvent()
	{
		// Runs only in Playroom after FLG_MOVE_WAY_MSG_END. Each second with both touch and UI
		// open adds one to stopSec; starting from 0, the 11th such second (stopSec above 10) drops
		// the doll and ends the loop. stopSec is not reset here.
		if (!GameData.Instance.GetNowPlaceKey ().Equals ("Playroom")) {
			return;
		}
		if (!GameData.Instance.GetEventFlg ("FLG_MOVE_WAY_MSG_END")) {
			return;
		}

		// Seconds with input locked are not counted, but the loop keeps rescheduling itself.
		Observable.Timer (TimeSpan.FromSeconds (1)).Subscribe (_ => {
			if (GameData.Instance.CanTouchFlg && GameData.Instance.CanPushUIFlg) {
				stopSec++;
				if (10 < stopSec) {
					FallDoll ();
					return;
				}
			}
			UpdateStopSecEvent ();
		});
	}

	/// <summary>
	/// 人形が落ちる演出
	/// </summary>
	private void FallDoll()
	{
		// The flag records that the doll event happened; the message box is hidden and the doll
		// prefab goes on UICanvas.
		GameData.Instance.SetEventFlg ("FLG_COMMON_FALL_DOLL");
		MsgObj.SetActive (false);
		GameObject dollObj = Instantiate (Resources.Load<GameObject> ("Prefabs/Common/PREFAB_FALL_DOLL"), Vector3.zero, Quaternion.identity);
		dollObj.transform.SetParent(GameObject.Find("UICanvas").transform,false);
		dollObj.name = "PREFAB_FALL_DOLL";
	}

	/// <summary>
	/// ランダムイベントまでの秒数を数える
	/// </summary>
	private void UpdateRandomEvent()
	{
		// Outside random-event rooms the countdown does not run.
		if (!IsRandomEventRoom ()) {
			return;
		}

		Observable.Timer (TimeSpan.FromSeconds (1)).Subscribe (_ => {
			// randomSec counts down once per second, so starting from 3 the event fires on the
			// third tick. If input is locked at that moment, the loop ends without firing and is
			// not rescheduled.
			randomSec--;
			if (randomSec < 1) {
				if (GameData.Instance.CanTouchFlg && GameData.Instance.CanPushUIFlg) {
					StartRandomEvent ();
				}
			} else {
				UpdateRandomEvent ();
			}
		});
	}

	/// <summary>
	/// ランダムイベントが起きる部屋か
	/// </summary>
	private bool IsRandomEventRoom()
	{
		// Crucifixion, Dogroom and ExhibitionII always qualify; Warehouse qualifies only after
		// FLG_ESCAPE_PLAYROOM.
		if (GameData.Instance.GetNowPlaceKey ().Equals ("Crucifixion")) {
			return true;
		}
		if (GameData.Instance.GetNowPlaceKey ().Equals ("Warehouse") && GameData.Instance.GetEventFlg ("FLG_ESCAPE_PLAYROOM")) {
			return true;
		}
		if (GameData.Instance.GetNowPlaceKey ().Equals ("Dogroom")) {
			return true;
		}
		if (GameData.Instance.GetNowPlaceKey ().Equals ("ExhibitionII")) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// ランダムイベント開始
	/// </summary>
	private void StartRandomEvent()
	{
		// Crucifixion and Warehouse get the child-face event and Dogroom and ExhibitionII the
		// phone event; the message box is hidden first in both cases.
		if (GameData.Instance.GetNowPlaceKey ().Equals ("Crucifixion") || GameData.Instance.GetNowPlaceKey ().Equals ("Warehouse")) {
			MsgObj.SetActive (false);
			StartChildFaceEvent ();
		} else if (GameData.Instance.GetNowPlaceKey ().Equals ("Dogroom") || GameData.Instance.GetNowPlaceKey ().Equals ("ExhibitionII")) {
			MsgObj.SetActive (false);
			StartTellEvent ();
		}
	}

	/// <summary>
	/// 子供の顔イベント
	/// </summary>
	private void StartChildFaceEvent()
	{
		GameData.Instance.SetEventFlg ("FLG_COMMON_CHILD");
		GameObject childObj = Instantiate (Resources.Load<GameObject> ("Prefabs/Common/PREFAB_CHILD"), Vector3.zero, Quaternion.identity);
		childObj.transform.SetParent(GameObject.Find("UICanvas").transform,false);
		childObj.name = "PREFAB_CHILD";
	}

	/// <summary>
	/// 電話イベント
	/// </summary>
	private void StartTellEvent()
	{
		GameData.Instance.SetEventFlg ("FLG_COMMON_TELL");
		GameObject tellObj = Instantiate (Resources.Load<GameObject> ("Prefabs/Common/PREFAB_TELL"), Vector3.zero, Quaternion.identity);
		tellObj.transform.SetParent(GameObject.Find("UICanvas").transform,false);
		tellObj.name = "PREFAB_TELL";
		// Unlike the child event, the phone event locks touch and UI, and nothing in this class
		// reopens them for it.
		GameData.Instance.CanTouchFlg = false;
		GameData.Instance.CanPushUIFlg = false;
	}

	/// <summary>
	/// テキスト用話者名表示
	/// </summary>
	/// <param name="name">Name.</param>
	private void DisplayTextName(string name)
	{
		// Shows the speaker-name sprite common_name_ followed by content above the normal message
		// box, then advances.
		SetAtlasSprite.SetSprite (MsgNameObj.transform.FindChild ("Name").gameObject, "UI/CharaNamaAtlas", "common_name_" + name, true);
		MsgNameObj.SetActive (true);
		AdvanceEvent ();

	}

	/// <summary>
	/// ストーリーテキスト（画面真っ黒にしてシーン移動）
	/// </summary>
	private void TransionScene()
	{
		// Fades to black over 2 seconds, advances while the screen is covered, then 2 seconds
		// later fades back over 2 seconds, so the following rows run during the dark interval.
		fade.FadeIn (2f,() => {
			AdvanceEvent ();
			Observable.Timer (TimeSpan.FromSeconds (2)).Subscribe (_ => {
				fade.FadeOut (2f);
			});
		});
	}

	/// <summary>
	/// ストーリーテキスト表示用プレハブ終了
	/// </summary>
	public void EndStoryText(bool isNext=true)
	{
		// EndEvent and the delayed character handlers pass false so the story text is cleared
		// without moving the script.
		MsgNameObj.SetActive (false);
		TouchMsgObj.SetActive (false);
		if (isNext) {
			AdvanceEvent ();
		}
	}

	/// <summary>
	/// 向かって右側 キャラ表示
	/// </summary>
	private void DisplayRightChara(string name, string info, bool isDelay=false)
	{

		// If info starts with MobAtlas, info is the atlas and name the body sprite; the face is
		// hidden and mobMat applied. Otherwise name is the character and info the expression: name
		// X with info smile uses atlas Event/XAtlas, body X_body and face X_smile.
		if(info.StartsWith("MobAtlas")){
			SetAtlasSprite.SetSprite (CharaRight.transform.FindChild ("Body").gameObject, "Event/"+info, name, true);
			CharaRight.transform.FindChild ("Face").GetComponent<Image> ().enabled = false;
			CharaRight.transform.FindChild ("Body").GetComponent<Image> ().material = mobMat;

		}else{
			SetAtlasSprite.SetSprite (CharaRight.transform.FindChild ("Body").gameObject, "Event/"+name+"Atlas", name+"_body", true);
			SetAtlasSprite.SetSprite (CharaRight.transform.FindChild ("Face").gameObject, "Event/"+name+"Atlas", name+"_"+info, true);
			CharaRight.transform.FindChild ("Face").GetComponent<Image> ().enabled = true;
			CharaRight.transform.FindChild ("Body").GetComponent<Image> ().material = null;
		}

		// A hidden panel fades in from alpha 0 over 0.5 seconds; a panel already visible just
		// swaps sprites without a fade.
		if (!CharaRight.activeSelf) {
			Debug.Log ("Fade");
			CharaRight.transform.FindChild ("Body").GetComponent<Image> ().color = new Color (1.0f, 1.0f, 1.0f, 0f);
			CharaRight.transform.FindChild ("Face").GetComponent<Image> ().color = new Color (1.0f, 1.0f, 1.0f, 0f);
			CharaRight.SetActive (true);

			DOTween.ToAlpha (() => CharaRight.transform.FindChild ("Body").GetComponent<Image> ().color, color => CharaRight.transform.FindChild ("Body").GetComponent<Image> ().color = color, 1f, 0.5f);
			DOTween.ToAlpha (() => CharaRight.transform.FindChild ("Face").GetComponent<Image> ().color, color => CharaRight.transform.FindChild ("Face").GetComponent<Image> ().color = color, 1f, 0.5f);
		}

		//表情の場所
		if (name.Equals ("Rin")) {
			// Each listed character has its own face offset on the body; any other name keeps the
			// face where it was.
			CharaRight.transform.FindChild ("Face").SetLocalPosition (-345, -285);
		} else if (name.Equals ("Sakura")) {
			CharaRight.transform.FindChild ("Face").SetLocalPosition (-332, -306);
		} else if (name.Equals ("Kaito")) {
			CharaRight.transform.FindChild ("Face").SetLocalPosition (-352, -297);
		} else if (name.Equals ("Airi")) {
			CharaRight.transform.FindChild ("Face").SetLocalPosition (-348, -296);
		} else if (name.Equals ("Akiho")) {
			CharaRight.transform.FindChild ("Face").SetLocalPosition (-382, -277);
		}

		//ディレイ
		if (isDelay) {
			// The delayed variant continues after 0.5 seconds, the same length as the fade-in.
			Observable.Timer (TimeSpan.FromSeconds (0.5f)).Subscribe (_ => {
				AdvanceEvent ();
			});
		} else {
			AdvanceEvent ();
		}
	}

	/// <summary>
	/// 終わりのキャラクター表示
	/// </summary>
	private void DisplayEndingChara(string name, string info, bool isDelay=false)
	{
		// The 6-day bad-end scene takes its sprites from the plain ending atlas and every other
		// scene from the best-ending atlas; face sprites are the fixed prefix plus info.
		if (GameData.Instance.SceneString.Equals ("SCENE_PC_ROOM_6DAY_BADEND")) {
			SetAtlasSprite.SetSprite (CharaCenter.transform.FindChild ("Body").gameObject, "Event/SakuraEndingAtlas", name, true);
			SetAtlasSprite.SetSprite (CharaCenter.transform.FindChild ("Face").gameObject, "Event/SakuraEndingAtlas", "SakuraEnding_"+info, true);

		} else {
			SetAtlasSprite.SetSprite (CharaCenter.transform.FindChild ("Body").gameObject, "Event/SakuraBestEndingAtlas", name, true);
			SetAtlasSprite.SetSprite (CharaCenter.transform.FindChild ("Face").gameObject, "Event/SakuraBestEndingAtlas", "SakuraEnding_"+info, true);
		}
		// The center character fades in over 3 seconds, slower than the side panels.
		if (!CharaCenter.activeSelf) {
			CharaCenter.transform.FindChild ("Body").GetComponent<Image> ().color = new Color (1.0f, 1.0f, 1.0f, 0f);
			CharaCenter.transform.FindChild ("Face").GetComponent<Image> ().color = new Color (1.0f, 1.0f, 1.0f, 0f);
			CharaCenter.SetActive (true);

			DOTween.ToAlpha (() => CharaCenter.transform.FindChild ("Body").GetComponent<Image> ().color, color => CharaCenter.transform.FindChild ("Body").GetComponent<Image> ().color = color, 1f, 3f);
			DOTween.ToAlpha (() => CharaCenter.transform.FindChild ("Face").GetComponent<Image> ().color, color => CharaCenter.transform.FindChild ("Face").GetComponent<Image> ().color = color, 1f, 3f);
		}

		//表情の場所
		if (name.Equals ("SakuraEnding_bad")) {
			// Face offsets depend on the body sprite name; other bodies keep the previous face
			// position.
			CharaCenter.transform.FindChild ("Face").SetLocalPosition (-165, -270);
		} else if (name.Equals ("SakuraEnding_bestandbad")) {
			CharaCenter.transform.FindChild ("Face").SetLocalPosition (-139, -209);
		} else if (name.Equals ("SakuraEnding_body_best")) {
			CharaCenter.transform.FindChild ("Face").SetLocalPosition (-146, -250);
		} 

		//ディレイ
		if (isDelay) {
			// Delayed variant continues after 0.5 seconds, although the center fade itself lasts
			// 3.
			Observable.Timer (TimeSpan.FromSeconds (0.5f)).Subscribe (_ => {
				AdvanceEvent ();
			});
		} else {
			AdvanceEvent ();
		}
	}

	/// <summary>
	/// ディレイをかけて右側キャラ表示
	/// </summary>
	private void DisplayRightCharaDelay(string name, string info)
	{
		// Clears the story text and resets both images to opaque, undoing any speaker dimming,
		// before showing the character with a delayed advance.
		EndStoryText (false);
		CharaRight.transform.FindChild ("Body").GetComponent<Image> ().color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
		CharaRight.transform.FindChild ("Face").GetComponent<Image> ().color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
		DisplayRightChara (name, info, true);
	}

	/// <summary>
	/// ディレイをかけて終わりキャラ表示
	/// </summary>
	private void DisplayEndingCharaDelay(string name, string info)
	{
		// Same preparation as the right-hand delay, for the center character.
		EndStoryText (false);
		CharaCenter.transform.FindChild ("Body").GetComponent<Image> ().color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
		CharaCenter.transform.FindChild ("Face").GetComponent<Image> ().color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
		DisplayEndingChara (name, info, true);
	}

	/// <summary>
	/// 向かって左側のキャラ表示
	/// </summary>
	private void DisplayLeftChara(string name, string info, bool isDelay=false)
	{
		// Same rules as the right side, except that normal characters use the body sprite
		// name_body_reverse.
		if(info.StartsWith("MobAtlas")){
			SetAtlasSprite.SetSprite (CharaLeft.transform.FindChild ("Body").gameObject, "Event/"+info, name, true);
			CharaLeft.transform.FindChild ("Face").GetComponent<Image> ().enabled = false;
			CharaLeft.transform.FindChild ("Body").GetComponent<Image> ().material = mobMat;

		}else{
			SetAtlasSprite.SetSprite (CharaLeft.transform.FindChild ("Body").gameObject, "Event/"+name+"Atlas", name+"_body_reverse", true);
			SetAtlasSprite.SetSprite (CharaLeft.transform.FindChild ("Face").gameObject, "Event/"+name+"Atlas", name+"_"+info, true);
			CharaLeft.transform.FindChild ("Face").GetComponent<Image> ().enabled = true;
			CharaLeft.transform.FindChild ("Body").GetComponent<Image> ().material = null;
		}

		if (!CharaLeft.activeSelf) {
			CharaLeft.transform.FindChild ("Body").GetComponent<Image> ().color = new Color (1.0f, 1.0f, 1.0f, 0f);

			// With an empty info the face keeps its current alpha and is not faded in.
			if (string.Empty != info) {
				CharaLeft.transform.FindChild ("Face").GetComponent<Image> ().color = new Color (1.0f, 1.0f, 1.0f, 0f);
			}
			CharaLeft.SetActive (true);

			DOTween.ToAlpha (() => CharaLeft.transform.FindChild ("Body").GetComponent<Image> ().color, color => CharaLeft.transform.FindChild ("Body").GetComponent<Image> ().color = color, 1f, 0.5f);
			if (string.Empty != info) {
				DOTween.ToAlpha (() => CharaLeft.transform.FindChild ("Face").GetComponent<Image> ().color, color => CharaLeft.transform.FindChild ("Face").GetComponent<Image> ().color = color, 1f, 0.5f);
			}
		}
		//表情の場所
		if (name.Equals ("Rin")) {
			// Left-side face offsets differ from the right-side ones for the same character.
			CharaLeft.transform.FindChild ("Face").SetLocalPosition (-363, -294);
		} else if (name.Equals ("Sakura")) {
			CharaLeft.transform.FindChild ("Face").SetLocalPosition (-358, -314);
		} else if (name.Equals ("Kaito")) {
			CharaLeft.transform.FindChild ("Face").SetLocalPosition (-362, -307);
		} else if (name.Equals ("Kyoka")) {
			CharaLeft.transform.FindChild ("Face").SetLocalPosition (-335, -446);
		} else if (name.Equals ("Airi")) {
			CharaLeft.transform.FindChild ("Face").SetLocalPosition (-347, -307);
		} else if (name.Equals ("Tougo")) {
			CharaLeft.transform.FindChild ("Face").SetLocalPosition (-381, -195);
		} else if (name.Equals ("Akiho")) {
			CharaLeft.transform.FindChild ("Face").SetLocalPosition (-326, -289);
		}

		//ディレイ
		if (isDelay) {
			// The left side waits 1 second before advancing, longer than the right side's 0.5.
			Observable.Timer (TimeSpan.FromSeconds (1f)).Subscribe (_ => {
				AdvanceEvent ();
			});
		} else {
			AdvanceEvent ();
		}		
	}

	/// <summary>
	/// ディレイをかけて向かって左側のキャラ表示
	/// </summary>
	private void DisplayLeftCharaDelay(string name, string info)
	{
		// Clears the story text and resets the left images to opaque before the delayed show.
		EndStoryText (false);
		CharaLeft.transform.FindChild ("Body").GetComponent<Image> ().color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
		CharaLeft.transform.FindChild ("Face").GetComponent<Image> ().color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
		DisplayLeftChara (name, info, true);
	}

	/// <summary>
	/// 向かって左側のキャラを消す
	/// </summary>
	private void InvisibleCharaLeft(string prm)
	{
		// not hides the panel at once. Otherwise both images fade to 0 over 0.5 seconds, then
		// their colours are reset to opaque and the panel deactivated, so the next show goes
		// through the inactive branch that fades in. The event advances immediately, not after the
		// fade.
		if (prm.Equals ("not")) {
			CharaLeft.SetActive (false);
		} else {
			DOTween.ToAlpha (() => CharaLeft.transform.FindChild ("Body").GetComponent<Image> ().color, color => CharaLeft.transform.FindChild ("Body").GetComponent<Image> ().color = color, 0f, 0.5f);
			DOTween.ToAlpha (() => CharaLeft.transform.FindChild ("Face").GetComponent<Image> ().color, color => CharaLeft.transform.FindChild ("Face").GetComponent<Image> ().color = color, 0f, 0.5f);

			Observable.Timer (TimeSpan.FromSeconds (0.5f)).Subscribe (_ => {
				CharaLeft.transform.FindChild ("Body").GetComponent<Image> ().color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
				CharaLeft.transform.FindChild ("Face").GetComponent<Image> ().color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
				CharaLeft.SetActive (false);
			});
		}

		AdvanceEvent ();

	}

	/// <summary>
	/// 向かって右側のキャラを消す
	/// </summary>
	private void InvisibleCharaRight(string prm)
	{
		// Same as InvisibleCharaLeft, for the right panel.
		if (prm.Equals ("not")) {
			CharaRight.SetActive (false);
		} else {
			DOTween.ToAlpha (() => CharaRight.transform.FindChild ("Body").GetComponent<Image> ().color, color => CharaRight.transform.FindChild ("Body").GetComponent<Image> ().color = color, 0f, 0.5f);
			DOTween.ToAlpha (() => CharaRight.transform.FindChild ("Face").GetComponent<Image> ().color, color => CharaRight.transform.FindChild ("Face").GetComponent<Image> ().color = color, 0f, 0.5f);

			Observable.Timer (TimeSpan.FromSeconds (0.5f)).Subscribe (_ => {
				CharaRight.transform.FindChild ("Body").GetComponent<Image> ().color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
				CharaRight.transform.FindChild ("Face").GetComponent<Image> ().color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
				CharaRight.SetActive (false);
			});
		}
		AdvanceEvent ();
	}

	/// <summary>
	/// 真ん中のキャラを消す
	/// </summary>
	private void InvisibleChara(string prm)
	{
		// Center version with a 3-second fade before the panel is deactivated.
		if (prm.Equals ("not")) {
			CharaCenter.SetActive (false);
		} else {
			DOTween.ToAlpha (() => CharaCenter.transform.FindChild ("Body").GetComponent<Image> ().color, color => CharaCenter.transform.FindChild ("Body").GetComponent<Image> ().color = color, 0f, 3f);
			DOTween.ToAlpha (() => CharaCenter.transform.FindChild ("Face").GetComponent<Image> ().color, color => CharaCenter.transform.FindChild ("Face").GetComponent<Image> ().color = color, 0f, 3f);

			Observable.Timer (TimeSpan.FromSeconds (3)).Subscribe (_ => {
				CharaCenter.transform.FindChild ("Body").GetComponent<Image> ().color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
				CharaCenter.transform.FindChild ("Face").GetComponent<Image> ().color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
				CharaCenter.SetActive (false);
			});
		}
		AdvanceEvent ();
	}

	/// <summary>
	/// 次の設定を反映（TOPは飛ばない）
	/// </summary>
	private void EndSceneSettingEvent()
	{
		// Runs the scene's own opening event after a background script; with none, the event ends
		// with default options.
		Dictionary<string, SceneData.Param> dic = GameData.Instance.GetSceneDic ();
		if (null != dic [GameData.Instance.SceneString].eventKey && string.Empty != dic [GameData.Instance.SceneString].eventKey) {
			SetEvent (dic [GameData.Instance.SceneString].eventKey);
			StartEvent ();
		} else {
			EndEvent (string.Empty, string.Empty);
		}
	}

	/// <summary>
	/// InSphareの画像を消す
	/// </summary>
	private void NotActiveInsphere()
	{
		// Hides all InSphere textures through its manager and advances; the next method calls the
		// manager's immediate variant instead.
		PanoramaView.transform.FindChild ("InSphere").GetComponent<InSphareManager> ().NotAllActiveTexture ();
		AdvanceEvent ();
	}

	/// <summary>
	/// InSphareの画像すぐに消す
	/// </summary>
	private void NotActiveInsphereImmediately()
	{
		PanoramaView.transform.FindChild ("InSphere").GetComponent<InSphareManager> ().NotAllActiveTextureImmediately ();
		AdvanceEvent ();
	}

	/// <summary>
	/// InSphareの指定画像出す
	/// </summary>
	private void ActiveInsphere(string no)
	{
		// content is passed to the manager as the texture id string.
		PanoramaView.transform.FindChild ("InSphere").GetComponent<InSphareManager> ().SetTextureEvent (no);
		AdvanceEvent ();
	}

	/// <summary>
	/// タッチテキストのサイズ変更
	/// </summary>
	/// <param name="strSize">Size.</param>
	private void ChangeSizaTouchText(string strSize)
	{
		int size = 0;
		// A non-integer size returns without advancing, which halts the chain.
		if (!int.TryParse (strSize, out size)) {
			return;
		}

		TouchMsgObj.transform.FindChild ("Msg/Text").GetComponent<Text> ().fontSize = size;
		AdvanceEvent ();
	}

	/// <summary>
	/// クリア日数設定
	/// </summary>
	/// <param name="day">Day.</param>
	private void SetClearDay(string day)
	{
		// content is handed to SetDayDic as given.
		GameData.Instance.SetDayDic (day);
		AdvanceEvent ();
	}

	/// <summary>
	/// タッチテキストのサイズ戻す
	/// </summary>
	private void ReturnSizaTouchText()
	{
		// Restores the fixed font size 32.
		TouchMsgObj.transform.FindChild ("Msg/Text").GetComponent<Text> ().fontSize = 32;
		AdvanceEvent ();
	}

	/// <summary>
	/// タイトルに戻る
	/// </summary>
	public void LoadTitle()
	{
		// ClearCount is incremented before InitAllData runs, and the clear is reported to the GAv3
		// object.
		GameData.Instance.ClearCount++;
		GameObject.Find("GAv3").GetComponent<AnalyticsManager>().SendGameClear();

		//オプションの値を変えてTopに戻る
		GameObject fadeOut = Instantiate (Resources.Load ("Prefabs/Common/PREFAB_FADE_OUT"), Vector3.zero, Quaternion.identity) as GameObject;
		fadeOut.name = "FADE_OUT";
		fadeOut.transform.SetParent(GameObject.Find ("SpecialCanvas").transform,false);
		// Game data is reset and the start scene set immediately; after 5 seconds the title scene
		// loads with SceneOptGame, and the event does not advance.
		GameData.Instance.InitAllData();
		GameData.Instance.SceneString = "SCENE_SCHOOL_ROAD_1DAY";
		GameData.Instance.SetBeforeDic ();
		Observable.Timer (TimeSpan.FromSeconds (5)).Subscribe (_ => {
			GlobalObject.LoadLevelWithString(define.SceneNameTop,define.SceneOptGame);
		});
	}

	/// <summary>
	/// メニューを押せなくする
	/// </summary>
	private void UndisplayMenu()
	{
		// Greys the header icons and the optional UICanvas/Movie image; only colours change here,
		// and the input flags are untouched.
		HeaderObj.transform.FindChild ("Candy").GetComponent<Image> ().color = new Color (0.5f, 0.5f, 0.5f, 1.0f);
		HeaderObj.transform.FindChild ("Candy/Text").GetComponent<Text> ().color = new Color (0.5f, 0.5f, 0.5f, 1.0f);
		HeaderObj.transform.FindChild ("Item").GetComponent<Image> ().color = new Color (0.5f, 0.5f, 0.5f, 1.0f);
		HeaderObj.transform.FindChild ("File").GetComponent<Image> ().color = new Color (0.5f, 0.5f, 0.5f, 1.0f);
		HeaderObj.transform.FindChild ("Map").GetComponent<Image> ().color = new Color (0.5f, 0.5f, 0.5f, 1.0f);
		HeaderObj.transform.FindChild ("Config").GetComponent<Image> ().color = new Color (0.5f, 0.5f, 0.5f, 1.0f);
		HeaderObj.transform.FindChild ("Ad").GetComponent<Image> ().color = new Color (0.5f, 0.5f, 0.5f, 1.0f);
		if (null != GameObject.Find ("UICanvas/Movie")) {
			GameObject.Find ("UICanvas/Movie").GetComponent<Image> ().color = new Color (0.5f, 0.5f, 0.5f, 1.0f);
		}

		AdvanceEvent ();
	}

	/// <summary>
	/// メニューを押せるようにする
	/// </summary>
	private void DisplayMenu(bool isNext = true)
	{
		// Restores full colour; EndEvent calls this with false so the restore does not advance.
		HeaderObj.transform.FindChild ("Candy").GetComponent<Image> ().color = new Color (1f, 1f, 1f, 1.0f);
		HeaderObj.transform.FindChild ("Candy/Text").GetComponent<Text> ().color = new Color (1f, 1f, 1f, 1.0f);
		HeaderObj.transform.FindChild ("Item").GetComponent<Image> ().color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
		HeaderObj.transform.FindChild ("File").GetComponent<Image> ().color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
		HeaderObj.transform.FindChild ("Map").GetComponent<Image> ().color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
		HeaderObj.transform.FindChild ("Config").GetComponent<Image> ().color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
		HeaderObj.transform.FindChild ("Ad").GetComponent<Image> ().color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
		if (null != GameObject.Find ("UICanvas/Movie")) {
			GameObject.Find ("UICanvas/Movie").GetComponent<Image> ().color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
		}

		if (isNext) {
			AdvanceEvent ();
		}
	}



	//----------------シーン変更用の特殊処理---------------

	/// <summary>
	/// マガタマ用程文パズル
	/// </summary>
	private void CheckBookController()
	{
		// Book slots are keyed by strings; the answer requires slots 0, 1, 4 and 5 to hold
		// specific books, checked in that order, stopping at the first mismatch.
		Dictionary<string, string> dic = GameData.Instance.GetBookDic ();

		//正解
		bool isAnswer = true;
		if (!dic ["0"].Equals ("item_book_pizza")) {
			isAnswer = false;
		} else if (!dic ["1"].Equals ("item_book_keikoto")) {
			isAnswer = false;
		} else if (!dic ["4"].Equals ("item_book_torisara")) {
			isAnswer = false;
		} else if (!dic ["5"].Equals ("item_book_cat")) {
			isAnswer = false;
		}

		// シーン移動
		if (isAnswer) {

			GameData.Instance.SetEventFlg ("FLG_3DAY_END_BOOK_SORT");
			LoadScene ("SCENE_LIBRARY_3DAY_AFTER_SCHOOL_SEACH_END", string.Empty);

		} else {	// 不正解

			// Wrong answer: non-empty values are counted across every slot; exactly 4 filled
			// starts the mistake event, and any other count ends the event with defaults.
			int num = 0;
			foreach (string book in dic.Values) {
				if (string.Empty != book) {
					num++;
				}
			}

			// 4つ入力済なら不正解
			if (4 == num) {

				// StartEvent is called only when SetEvent reports a numbered event.
				if (SetEvent ("EVENT_LIBRARY_BOOK_MISTAKE")) {
					StartEvent ();
				}

			} else {
				EndEvent (string.Empty, string.Empty);
			}
		}

	}

	/// <summary>
	/// ホラー教室のghost
	/// </summary>
	private void ClassRoomGhostController()
	{
		//プレハブ作って、シーン番号入れて、表から見え無くして、初期配置に置く
		PanoramaView.transform.FindChild ("InSphere").GetComponent<InSphareManager> ().SetTextureEvent ("3");
		// Shows InSphere texture 3, switches the InSphere shader for this scene, and adds a touch
		// prefab under PanoramaView before advancing; the other horror controllers follow the same
		// steps.
		PanoramaView.transform.FindChild ("InSphere").GetComponent<InSphareManager> ().ChangeShaderClassRoomGhost ();

		GameObject obj = Instantiate(Resources.Load("Prefabs/Touch/ClassRoomGhost"), Vector3.zero, Quaternion.identity) as GameObject;
		obj.transform.SetParent(PanoramaView.transform,false);
		obj.name = "ClassRoomGhost";
		AdvanceEvent ();

	}

	/// <summary>
	/// ホラー図書室のハンド
	/// </summary>
	private void LibraryHorrorController()
	{
		//プレハブ作って、シーン番号入れて、表から見え無くして、初期配置に置く
		PanoramaView.transform.FindChild ("InSphere").GetComponent<InSphareManager> ().SetTextureEvent ("3");
		PanoramaView.transform.FindChild ("InSphere").GetComponent<InSphareManager> ().ChangeShaderLibraryHand ();

		GameObject obj = Instantiate(Resources.Load("Prefabs/Touch/LibraryHand"), Vector3.zero, Quaternion.identity) as GameObject;
		obj.transform.SetParent(PanoramaView.transform,false);
		obj.name = "LibraryHand";
		AdvanceEvent ();

	}

	/// <summary>
	/// 俺 ポップアップ表示
	/// </summary>
	private void SchoolRoadPopupController()
	{
		// Shows a popup on SpecialCanvas and does not advance.
		GameObject obj = Instantiate(Resources.Load("Prefabs/SchoolRoad/PREFAB_POPUP_HORROR_ANDROID"), Vector3.zero, Quaternion.identity) as GameObject;
		obj.transform.SetParent(GameObject.Find("SpecialCanvas").transform,false);
		obj.name = "PREFAB_POPUP_HORROR";
	}

	/// <summary>
	/// 俺 ポップアップ表示して消える
	/// </summary>
	private void SchoolRoadHorrorPopupController()
	{
		GameObject obj = Instantiate(Resources.Load("Prefabs/SchoolRoad/PREFAB_POPUP_HORROR_END_ANDROID"), Vector3.zero, Quaternion.identity) as GameObject;
		obj.transform.SetParent(GameObject.Find("SpecialCanvas").transform,false);
		obj.name = "PREFAB_POPUP_HORROR";
		// The popup is removed after 1 second, and then the event advances.
		Observable.Timer (TimeSpan.FromSeconds (1)).Subscribe (_ => {
			Destroy(obj);
			AdvanceEvent ();
		});
	}

	/// <summary>
	/// ホラー桜
	/// </summary>
	private void SakuraHorrorController()
	{
		// Skipped unless the best-end flag is set and FLG_HORROR_SAKURA is not; this method does
		// not set FLG_HORROR_SAKURA itself.
		if (!GameData.Instance.GetBestEndFlg () || GameData.Instance.GetEventFlg ("FLG_HORROR_SAKURA")) {
			AdvanceEvent ();
			return;
		}

		//プレハブ作って、シーン番号入れて、表から見え無くして、初期配置に置く
		PanoramaView.transform.FindChild ("InSphere").GetComponent<InSphareManager> ().SetTextureEvent ("4");
		PanoramaView.transform.FindChild ("InSphere").GetComponent<InSphareManager> ().ChangeShaderSakuraHorror ();

		GameObject obj = Instantiate(Resources.Load("Prefabs/Touch/SakuraHorror"), Vector3.zero, Quaternion.identity) as GameObject;
		obj.transform.SetParent(PanoramaView.transform,false);
		obj.name = "SakuraHorror";
		AdvanceEvent ();
	}

	/// <summary>
	/// ガラスのエンディングイベント
	/// </summary>
	private void BrokenGlassEndController()
	{
		GameObject fadeOut = Instantiate (Resources.Load ("Prefabs/Common/PREFAB_FADE_OUT"), Vector3.zero, Quaternion.identity) as GameObject;
		fadeOut.name = "FADE_OUT";
		fadeOut.transform.SetParent(GameObject.Find ("SpecialCanvas").transform,false);

		// The scene is switched by name, and the flags listed for that scene in the DBGData table
		// are then applied.
		GameData.Instance.SceneString = "SCENE_STAFF_ROOM_4DAY_NIGHT_STORY";

		// Each row whose event_key equals the new scene contributes all its flags; item entries
		// starting with archive are recorded as archives, other non-empty ones as items, and empty
		// ones are skipped.
		DBGData data = Resources.Load ("Xml/Data/DBGData") as DBGData;
		foreach (DBGData.Param param in data.list) {
			if (GameData.Instance.SceneString.Equals (param.event_key)) {
				for (int i = 0; i < param.flg_array.Length; i++) {
					GameData.Instance.SetEventFlg (param.flg_array [i]);
				}

				for (int i = 0; i < param.item_flg_array.Length; i++) {
					//SetEventでアイテムはflgのため
					if (param.item_flg_array [i].StartsWith ("archive")) {
						GameData.Instance.SetArchiveGet (param.item_flg_array [i]);
					} else if (string.Empty != param.item_flg_array [i]) {
						GameData.Instance.SetItemFlg (param.item_flg_array [i]);
					}
				}
			}
		}
		// The selected item is cleared, and after 5 seconds the title scene loads with
		// SceneOptGame; the event does not advance.
		GameData.Instance.SetItem = string.Empty;

		//シーン移動
		Observable.Timer (TimeSpan.FromSeconds (5)).Subscribe (_ => {
			GlobalObject.LoadLevelWithString(define.SceneNameTop,define.SceneOptGame);
		});
	}

	/// <summary>
	/// マウスイベントのBGM
	/// </summary>
	public void MouseEventBGMController()
	{
		// Music changes only in that scene, but the event advances in every scene.
		if (GameData.Instance.SceneString.Equals ("SCENE_PC_ROOM_5DAY_SEACH")) {
			SoundManager.Instance.PlayBGM ("101", 0.5f);
		}
		AdvanceEvent ();
	}

	/// <summary>
	/// ロッカーのホラー
	/// </summary>
	public void LockerHorrorController()
	{
		//プレハブ作って、シーン番号入れて、表から見え無くして、初期配置に置く
		PanoramaView.transform.FindChild ("InSphere").GetComponent<InSphareManager> ().SetTextureEvent ("4");
		PanoramaView.transform.FindChild ("InSphere").GetComponent<InSphareManager> ().ChangeShaderLockerHorror ();

		GameObject obj = Instantiate(Resources.Load("Prefabs/Touch/LockerHorror"), Vector3.zero, Quaternion.identity) as GameObject;
		obj.transform.SetParent(PanoramaView.transform,false);
		obj.name = "LockerHorror";
		AdvanceEvent ();
	}
		
	/// <summary>
	/// バッドエンドの物の入り口
	/// </summary>
	public void BadEndFlipController()
	{
		//微調整
		TouchMsgObj.transform.FindChild ("Msg").SetLocalEulerAnglesY (-180);
		// Turns the Msg panel to local Y -180 and moves the Next button to local x -77, then
		// advances.
		TouchMsgObj.transform.FindChild ("Next").SetLocalPositionX (-77.0f);
		AdvanceEvent ();
	}
}
