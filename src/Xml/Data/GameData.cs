/*
 * Holds the single game-state object for the whole run. The first instance to wake keeps itself
 * across scene loads and loads the saved SaveData through the SaveDataManager on the same
 * GameObject. It then fills lookup dictionaries from the Xml/Data resources and adds default
 * entries to the save dictionaries for any key they lack. Other code reaches it through Instance,
 * and most setters write into savedata and then call dataManager.SaveData(false) at once, so each
 * change is stored as it happens. Flags whose names start with MAGATAMA_ live in their own
 * dictionary, apart from the other event flags, and both the setup and the flag methods route on
 * that prefix.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameData : MonoBehaviour {

	/// <summary>
	/// ゲームデータを示す変数
	/// </summary>
	public SaveData savedata;

	/// <summary>
	/// Fetched in Awake before the singleton check, so every instance sets it, including one that
	/// is about to be destroyed. Every persisting setter goes through it.
	/// </summary>
	private SaveDataManager dataManager;

	/// <summary>
	/// Kept only in memory, unlike the other ad values, which live in savedata; it starts false on
	/// each launch.
	/// </summary>
	private bool isAds;
	/// <summary>
	/// フリックできる状態かどうか
	/// </summary>
	private bool canPushUI = true;
	/// <summary>
	/// タッチできる状態かどうか
	/// </summary>
	private bool canTouch = true;


	/// <summary>
	/// Filled once in SetInitData and never saved. Scene lookups such as GetSceneSpriteNo index
	/// this with savedata.scene directly, so the saved scene must be one of these keys or those
	/// lookups throw KeyNotFoundException.
	/// </summary>
	Dictionary<string,SceneData.Param> sceneDataDic = new Dictionary<string, SceneData.Param> ();
	Dictionary<string,ItemData.Param> itemDataDic = new Dictionary<string, ItemData.Param> ();
	Dictionary<string,ArchiveData.Param> archiveDataDic = new Dictionary<string, ArchiveData.Param> ();
	Dictionary<string,PlaceData.Param> placeDataDic = new Dictionary<string, PlaceData.Param> ();
	/// <summary>
	/// Keyed by param.name, not param.key, so GetTextEventContext and the condition and scene
	/// lookups below take that name.
	/// </summary>
	Dictionary<string,EventNameData.Param> eventDataDic = new Dictionary<string, EventNameData.Param> ();
	/// <summary>
	/// Hints and achievements are keyed by their no field, which is a string.
	/// </summary>
	Dictionary<string,HintData.Param> hintDic = new Dictionary<string, HintData.Param>();
	Dictionary<string,AchievementData.Param> achievementDic = new Dictionary<string,AchievementData.Param>();


	//==========================================
	//						初期設定
	//==========================================
	
	private static GameData instance = null;
	// シングルトン用のインスタンスへのアクセサ (プロパティ)
	public static GameData Instance{
		get{
			// Stays null until some GameData's Awake has run.
			return instance;		
		}
	}
	
	void Awake () {
		//フレーム数設定60FpS 
		Application.targetFrameRate = 60;
		
		//データ管理用クラス取得
		dataManager = GetComponent<SaveDataManager>();

		// The save is loaded before SetInitData because SetInitData adds missing keys into
		// savedata's dictionaries. In the other order, the defaults would go into an object that
		// is then replaced.
		if (instance == null) {
			
			instance = this;
			
			//セーブされたゲームデータを取得する
			savedata = GetComponent<SaveDataManager> ().LoadData (false);
			
			//初期化無いよう書いた
			SetInitData();
			
			//シーンをまたいでも残す
			DontDestroyOnLoad(gameObject);
		} else {
			// Any later copy removes its whole GameObject, so only the first instance remains for
			// the rest of the run.
			Destroy(this.gameObject);
		}
	}

	// Update is called once per frame
	void Update () {
		if ( Application.platform == RuntimePlatform.Android ){
			
			if ( Input.GetKeyDown(KeyCode.Escape) ) return;
		}
	}

	/// <summary>
	/// Both flags are in-memory switches only; they are never written to savedata.
	/// </summary>
	public bool CanPushUIFlg{ get{ return canPushUI; } set{ canPushUI=value; } }
	public bool CanTouchFlg{ get{ return canTouch; } set{ canTouch = value;  } }
	
	#region 基本処理

	public string SetItem{ 
		get{ return savedata.setItem; }
		set{savedata.setItem = value; dataManager.SaveData(false);}
	}

	/// <summary>
	/// For the four book items, the matching per-book judge flag being set swaps a fixed genre
	/// string in for the XML contents. For example, "item_book_pizza" with
	/// FLG_3DAY_JADGE_BOOK_PIZZA true returns the 哲学書 line; with that flag false it returns the XML
	/// contents. An item missing from the item XML gets a hard-coded string only when it is
	/// item_horror_eye; any other missing item logs an error and returns an empty string.
	/// </summary>
	public string GetItemDetailContents(string itemName){
		if (itemDataDic.ContainsKey (itemName)) {
			if(itemName.StartsWith("item_book_")){
				if(itemName.Equals("item_book_cat") && GetEventFlg("FLG_3DAY_JADGE_BOOK_CAT")){
					return"ジャンル「芸術書」";
				}
				else if(itemName.Equals("item_book_pizza") && GetEventFlg("FLG_3DAY_JADGE_BOOK_PIZZA")){
					return "ジャンル「哲学書」";
				}
				else if(itemName.Equals("item_book_keikoto") && GetEventFlg("FLG_3DAY_JADGE_BOOK_KEIKOTO")){
					return "ジャンル「歴史」";
				}
				else if(itemName.Equals("item_book_torisara") && GetEventFlg("FLG_3DAY_JADGE_BOOK_TORISARA")){
					return "ジャンル「技術書」";
				}
			}
			return itemDataDic [itemName].contents;
		} else if (itemName.Equals ("item_horror_eye")) {
			return "怜喧縺代ヱ繧ｿ繝ｼ繝ｳ";
		} 
		else {
			Debug.LogError ("Xmlにアイテムがない:"+itemName);
			return string.Empty;
		}
	}

	public string GetItemDetailName(string itemName){
		
		// Same fallback order as GetItemDetailContents: the XML row first, then the fixed
		// item_horror_eye string, then an error log and an empty string.
		if (itemDataDic.ContainsKey (itemName)) {
			return itemDataDic [itemName].name;
		} else if (itemName.Equals ("item_horror_eye")) {
			return "而耳自蒔･ｩ";
		} else {
			Debug.LogError ("Xmlにアイテムがない:"+itemName);
			return string.Empty;
		}
	}
	#endregion


	#region データ初期化/読込系処理
	/// <summary>
	/// XMLから、ゲーム情報とフラグ情報取得
	/// </summary>
	public void SetInitData(){

		//================
		//シーンデータ
		//================
		SceneData sceneDataObj = Resources.Load<SceneData> ("Xml/Data/SceneData");
		foreach(SceneData.Param param in sceneDataObj.list){
			if(!sceneDataDic.ContainsKey(param.key)){
				sceneDataDic.Add(param.key,param);
			}
		}

		//==================
		//アイテムデータ
		//==================
		ItemData itemObj = Resources.Load<ItemData> ("Xml/Data/ItemData");
		foreach(ItemData.Param param in itemObj.list){
			if(!itemDataDic.ContainsKey(param.key)){
				itemDataDic.Add(param.key,param);
			}
			// item_smaho is the only item owned from the start; every other item defaults to not
			// owned. InitItemData applies the same rule on reset.
			if(!savedata.hasItemDic.ContainsKey(param.key)){
				if(param.key.Equals("item_smaho")){savedata.hasItemDic.Add(param.key, true);}
				else{
					savedata.hasItemDic.Add(param.key, false);
				}
			}
		}

		//=======================
		//イベントテキストデータ
		//=======================
		EventNameData eventObj = Resources.Load<EventNameData> ("Xml/Data/EventNameData");
		foreach(EventNameData.Param param in eventObj.list){
			if(!eventDataDic.ContainsKey(param.name)){
				eventDataDic.Add(param.name,param);
			}
		}

		//==========================
		//マップデータ
		//==========================
		PlaceData mapDataObj = Resources.Load<PlaceData> ("Xml/Data/PlaceData");
		foreach(PlaceData.Param param in mapDataObj.list){
			if(!placeDataDic.ContainsKey(param.key)){
				placeDataDic.Add(param.key,param);
			}
		}
		
		//==========================
		//イベントフラグデータ
		//==========================
		FlgData flgDataObj = Resources.Load<FlgData> ("Xml/Data/FlgData");
		foreach(FlgData.Param param in flgDataObj.list){
			// MAGATAMA_ keys go to magatamaFlgDic and all others go to eventFlgDic. GetEventFlg
			// and SetEventFlg route on the same prefix, and InitFlgData clears only eventFlgDic,
			// so MAGATAMA_ flags survive a reset.
			if(param.key.StartsWith("MAGATAMA_")){
				if(!savedata.magatamaFlgDic.ContainsKey(param.key)){
					savedata.magatamaFlgDic.Add(param.key,false);
				}
			}
			else{
				//初期化してないやつ対策
				if(!savedata.eventFlgDic.ContainsKey(param.key)){
					savedata.eventFlgDic.Add(param.key,false);
				}
			}
		}

		//==========================
		//アーカイブデータ
		//==========================
		ArchiveData archiveObj = Resources.Load<ArchiveData> ("Xml/Data/ArchiveData");
		foreach(ArchiveData.Param param in archiveObj.list){
			if(!archiveDataDic.ContainsKey(param.key)){
				archiveDataDic.Add(param.key,param);
			}
			if(!savedata.hasArchiveDic.ContainsKey(param.key)){
				// Two archive files start as owned; InitArchiveData keeps the same two when it
				// resets.
				if(param.key.Equals("file_return_warehouse_memo") || param.key.Equals("file_ghoulian_1")){savedata.hasArchiveDic.Add(param.key, true);}
				else{
					savedata.hasArchiveDic.Add(param.key, false);
				}
			}
			// Every archive key gets a read entry, so ReadFile and SetReadFile find any archive
			// listed in the XML.
			if(!savedata.readFileDic.ContainsKey(param.key)){
				savedata.readFileDic.Add(param.key,false);
			}
		}

		//==========================
		//ヒントリストデータ
		//==========================
		HintData hintDataObj = Resources.Load<HintData> ("Xml/Data/HintData");
		foreach(HintData.Param param in hintDataObj.list){
			if(!hintDic.ContainsKey(param.no)){
				hintDic.Add(param.no,param);
			}
			// Every hint number gets a release entry set to false. SetHintRelease relies on this
			// full set to tell when all hints are released.
			if(!savedata.releaseHintDic.ContainsKey(param.no)){
				savedata.releaseHintDic.Add(param.no,false);
			}
		}

		//==========================
		//実績データ
		//==========================
		AchievementData achiveDataObj = Resources.Load<AchievementData> ("Xml/Data/AchievementData");
		foreach(AchievementData.Param param in achiveDataObj.list){
			if(!achievementDic.ContainsKey(param.no)){
				achievementDic.Add(param.no,param);
			}
		}

		// i runs from 1 to 6, giving day keys "1" to "6"; only day 1 starts as cleared.
		for (int i = 1; i < 7; i++) {
			if(!savedata.clearDayDic.ContainsKey(i.ToString())){
				if(i == 1){
					savedata.clearDayDic.Add(i.ToString(),true);
				}
				else{
					savedata.clearDayDic.Add(i.ToString(),false);
				}
			}
		}

		//初期設定
		for (int i = 0; i < 6; i++) {
			if(!savedata.bookShelfDic.ContainsKey(i.ToString())){
				savedata.bookShelfDic.Add(i.ToString(), string.Empty);
			}
		}

		// Ghost keys run from "1" to "14", matching the fourteen numbers SetGhostDictionary can
		// set. beforeGhostDic below gets the same keys.
		for (int i = 1; i < 15; i++) {
			if(!savedata.ghostDic.ContainsKey(i.ToString())){
				savedata.ghostDic.Add(i.ToString(), false);
			}
		}

		for (int i = 1; i < 15; i++) {
			if(!savedata.beforeGhostDic.ContainsKey(i.ToString())){
				savedata.beforeGhostDic.Add(i.ToString(), false);
			}
		}
	}

	/// <summary>
	/// シーンリストを返します
	/// </summary>
	/// <returns>The scene dic.</returns>
	public Dictionary<string,SceneData.Param> GetSceneDic(){
		// Returns the live dictionary rather than a copy, so a caller's changes alter the lookup
		// data. The same holds for the other Get...Dic methods.
		return sceneDataDic;
	}

	public string SceneString{ 
		get{ return savedata.scene;}
		// The new value should be a key of sceneDataDic, because the scene-based getters index
		// that dictionary with it.
		set{savedata.scene = value; dataManager.SaveData(false);}
	}

	public int PlayroomEnterCount{ 
		get{ return savedata.playroomEnterCount;}
		set{
			// Values above 5 are clamped. For example, setting 7 stores 5, while 3, 0 or a
			// negative value is stored as given.
			if(5 < value){
				savedata.playroomEnterCount = 5;
			}
			else{
				savedata.playroomEnterCount = value;
			}
			dataManager.SaveData(false);
		}
	}

	/// <summary>
	/// プレハブ名取得（今いるとこ取得用）
	/// </summary>
	/// <returns>The now place.</returns>
	public string GetNowPlaceKey(){
		// Takes the current scene's eventPrefabFolder as the place key. It throws
		// KeyNotFoundException if savedata.scene is not a scene key.
		string placeName = sceneDataDic [savedata.scene].eventPrefabFolder;
		if (placeDataDic.ContainsKey (placeName)) {
			return placeName;
		}
		else{
			return placeName;
		}
	}

	/// <summary>
	/// シーンの背景格納情報
	/// </summary>
	/// <returns>The scene sprite no.</returns>
	public string GetSceneSpriteNo(){
		return sceneDataDic [savedata.scene].spriteInfo;
	}
	/// <summary>
	/// 入った際の背景を返します
	/// </summary>
	/// <returns>The scene in sprite no.</returns>
	public string GetSceneInSpriteNo(){
		return sceneDataDic [savedata.scene].inSpriteInfo;
	}
	
	public Dictionary<string,bool> GetHasItemDic(){
		return savedata.hasItemDic;
	}
	
	public bool GetHasItem(string key){
		// Indexes directly, so an item name missing from the save throws KeyNotFoundException
		// instead of logging like SetItemFlg does.
		return savedata.hasItemDic [key];
	}
	/// <summary>
	/// 指定されたキーに対応したテキストデータ（会話内容）を文字列で取得
	/// テキストキーー>テキスト
	/// </summary>
	/// <returns>The text event context.</returns>
	/// <param name="key">Key.</param>
	public string GetTextEventContext(string key){
		if (eventDataDic.ContainsKey (key)) {
			return eventDataDic [key].contexts;
		} else {
			// A missing key is logged at normal level, not as an error, and gives an empty string.
			Debug.Log ("あれーテキストキーないよー:"+key);
			return string.Empty;
		}
	}
	#endregion


	//================================
	//				<フラグ>
	//================================

	//アイテムのフラグを立てる
	public void SetItemFlg(string itemName){
	
		// Only items already in hasItemDic can be set, which in practice means items listed in the
		// item XML and added by SetInitData.
		if (savedata.hasItemDic.ContainsKey (itemName)) {
			savedata.hasItemDic[itemName] = true;
			dataManager.SaveData(false);
		}
		else{
			Debug.LogError ("アイテムフラグない:"+itemName);
		}

	}

	//アイテムのフラグをなくす
	public void DeleteItemFlg(string itemName){
		
		if (savedata.hasItemDic.ContainsKey (itemName)) {
			savedata.hasItemDic[itemName] = false;
			dataManager.SaveData(false);
		}
		else{
			Debug.LogError ("アイテムフラグない:"+itemName);
		}
		
	}


	//イベント発生状況を表すフラグを立てる
	public void SetEventFlg(string flgName){
		// A MAGATAMA_ flag is only stored and saved. Any other flag is saved first, then passed to
		// SendAnalytics and SetGhostDictionary; SetGhostDictionary may save again through
		// SetGhostDic.
		if (flgName.StartsWith ("MAGATAMA_")) {
			if (savedata.magatamaFlgDic.ContainsKey (flgName)) {
				savedata.magatamaFlgDic [flgName] = true;
				dataManager.SaveData (false);
			} else {
				Debug.LogError ("イベントフラグない:" + flgName);
			}
		}
		else{
			if (savedata.eventFlgDic.ContainsKey (flgName)) {
				savedata.eventFlgDic [flgName] = true;
				dataManager.SaveData (false);

				//解析送信
				SendAnalytics(flgName);
				//幽霊解放
				SetGhostDictionary(flgName);


			} else {
				Debug.LogError ("イベントフラグない:" + flgName);
			}
		}

	}

	//イベントフラグを折る
	public void SetNonActiveEventFlg(string flgName){
		
		// Unlike SetEventFlg, this has no MAGATAMA_ routing and touches eventFlgDic only.
		if (savedata.eventFlgDic.ContainsKey (flgName)) {
			savedata.eventFlgDic [flgName] = false;
			dataManager.SaveData (false);
			
		} else {
			Debug.LogError ("イベントフラグない:"+flgName);
		}
	
	}

	/// <summary>
	/// フラグが立っていあるかどうか
	/// if(GetEventFlg("FLG_FIRST_DAY_INTRO_SORY") == true)
	/// </summary>
	/// <returns><c>true</c>, if event flg was gotten, <c>false</c> otherwise.</returns>
	/// <param name="flgName">Flg name.</param>
	public bool GetEventFlg(string flgName){
		// A missing flag logs an error and reads as false, so callers cannot tell an unknown flag
		// from one that is not set.
		if (flgName.StartsWith ("MAGATAMA_")) {
			if (savedata.magatamaFlgDic.ContainsKey (flgName)) {
				return savedata.magatamaFlgDic [flgName];
			} else {
				Debug.LogError ("イベントフラグない:" + flgName);
				return false;
			}
		} else {
			if (savedata.eventFlgDic.ContainsKey (flgName)) {
				return savedata.eventFlgDic [flgName];
			} else {
				Debug.LogError ("イベントフラグない:" + flgName);
				return false;
			}
		}
	}

	/// <summary>
	/// テキスト情報から条件付きフラグがないときにアクティブにするフラグを文字列で取得
	/// </summary>
	/// <returns>The active event flg.</returns>
	/// <param name="key">Key.</param>
	public string GetActiveEventNotFlg(string key){
		if (eventDataDic.ContainsKey (key)) {
			// A null condition becomes an empty string, so callers only need to test for empty.
			return (eventDataDic [key].conditionFlgInNothing != null)? eventDataDic [key].conditionFlgInNothing : string.Empty;
		} else {
			return string.Empty;
		}
	}
	/// <summary>
	/// テキスト情報からフラグを取得
	/// </summary>
	/// <returns>The active event flg.</returns>
	/// <param name="key">Key.</param>
	public string GetActiveEventFlg(string key){
		if (eventDataDic.ContainsKey (key)) {
			return (eventDataDic [key].conditionFlg != null)? eventDataDic [key].conditionFlg : string.Empty;
		} else {
			return string.Empty;
		}
	}


	/// <summary>
	/// イベント移動可能シーンリストを配列で取得
	/// if(att <= GetEventScene("diary_06_key").Length){・・・・}
	/// </summary>
	/// <returns>The event scene.</returns>
	/// <param name="key">Key.</param>
	public string[] GetEventScene(string key){
		// Returns null for an unknown key, unlike the string lookups that return an empty string,
		// so callers using .Length must check for null first.
		if (eventDataDic.ContainsKey (key)) {
			return eventDataDic [key].sceneArray;
		} else {
			return null;
		}
	}


	/// <summary>
	/// ゲームをリセットしたり、エンディング終わった時に呼ぶ
	/// マガタマと実績は初期化しない
	/// 図鑑も消去しない
	/// ベストエンドフラグも消さない
	/// </summary>
	public void InitAllData(){
		// The first three setters save at once, and so does PictureTouchCount, which also persists
		// the flag, item and archive resets done just before it. The picture, read-file and
		// bookshelf loops after SculptureTouchCount only change memory and are stored by the next
		// SaveData call.
		SetItem = string.Empty;
		// A reset sets the count to 1, not 0.
		PlayroomEnterCount  = 1;
		SceneString = "SCENE_SCHOOL_ROAD_1DAY";
		InitFlgData();
		InitItemData();
		InitArchiveData();

		//クイズの答え消す
		PictureTouchCount  = 0;
		SculptureTouchCount  = 0;
		// Copying the keys into a list first lets the loop overwrite values without enumerating
		// the same dictionary it modifies.
		List<string> pictureKeyList = new List<string> (savedata.pictureDic.Keys);
		foreach (string keyName in pictureKeyList) {
			savedata.pictureDic [keyName] = string.Empty;
		}

		//詳細を見たかどうか
		List<string> readFileKeyList = new List<string> (savedata.readFileDic.Keys);
		foreach (string keyName in readFileKeyList) {
			savedata.readFileDic [keyName] = false;
		}

		//本棚
		List<string> bookShelfKeyList = new List<string> (savedata.bookShelfDic.Keys);
		foreach (string keyName in bookShelfKeyList) {
			savedata.bookShelfDic [keyName] = string.Empty;
		}
	}

	/// <summary>
	/// Clears only the free count; payMagatama is left as it is.
	/// </summary>
	public void InitFreeMagatamaData(){
		savedata.freeMagatama = 0;
		dataManager.SaveData(false);
	}



	//イベントフラグ初期化
	public void InitFlgData(){
		List<string> keyList = new List<string> (savedata.eventFlgDic.Keys);
		foreach (string keyName in keyList) {
			savedata.eventFlgDic [keyName] = false;
		}
	}

	//アイテムの初期化
	public void InitItemData(){
		List<string> keyList = new List<string> (savedata.hasItemDic.Keys);
		foreach (string keyName in keyList) {
			if(keyName.Equals("item_smaho")){savedata.hasItemDic [keyName] = true;}
			else{savedata.hasItemDic [keyName] = false;}
		}
	}
	//アーカイブデータの初期化

	public void InitArchiveData(){
	List<string> keyList = new List<string> (savedata.hasArchiveDic.Keys);
		foreach (string keyName in keyList) {
			savedata.hasArchiveDic [keyName] = keyName.Equals("file_return_warehouse_memo") || keyName.Equals("file_ghoulian_1");	// 最初から持っている資料は残す
		}
	}


	/// <summary>
	/// 資料を手に入れているかどうかのフラグを変える
	/// ゲーム進行には不要
	/// </summary>
	/// <param name="fileName">File name.</param>
	public void SetArchiveGet(string fileName){
		// Checks the name against the archive XML list, not hasArchiveDic. The indexer assignment
		// adds the key if the save lacks it, and no SaveData call follows here.
		if (archiveDataDic.ContainsKey (fileName)) {
			savedata.hasArchiveDic [fileName] = true;
		} else {
			Debug.LogError ("アーカイブフラグない:"+fileName);
		}
	}

	/// <summary>
	/// 資料リストを返します
	/// </summary>
	/// <returns>The archive dic.</returns>
	public Dictionary<string,ArchiveData.Param> GetArchiveDic(){
		return archiveDataDic;
	}
	
	public bool GetArchiveData(string fileName){
		// An unknown file name reads as not owned, with no log.
		if (savedata.hasArchiveDic.ContainsKey (fileName)) {
			return savedata.hasArchiveDic [fileName];
		} else {
			return false;
		}
	}

	/// <summary>
	/// 資料を読んだかどうか
	/// </summary>
	/// <returns><c>true</c>, if file was read, <c>false</c> otherwise.</returns>
	/// <param name="no">No.</param>
	public bool ReadFile(string no){
		// Only reads readFileDic; SetReadFile is the method that marks a file as read.
		if (savedata.readFileDic.ContainsKey (no)) {
			return savedata.readFileDic [no];
		} else {
			Debug.LogError ("アーカイブない:"+no);
			return false;
		}
	}

	/// <summary>
	/// 資料を読んだフラグ
	/// </summary>
	/// <param name="no">No.</param>
	public void SetReadFile(string no){
		if (savedata.readFileDic.ContainsKey (no)) {
			savedata.readFileDic [no] = true;
			dataManager.SaveData(false);
		} else {
			Debug.LogError ("アーカイブない:"+no);
		}
	}


	/// <summary>
	/// 同じ場所のシーンリストを返す
	/// </summary>
	/// <returns>The place scene array.</returns>
	/// <param name="placeName">Place name.</param>
	public Dictionary<int,string> GetPlaceSceneArray(string placeName){
		// Builds a map from scene no to scene key for every scene whose eventPrefabFolder equals
		// placeName. For example, two scenes in that folder with no 1 and no 2 give {1: first key,
		// 2: second key}. If two matching scenes share the same no, Add throws ArgumentException.
		Dictionary<int,string> dic = new Dictionary<int, string> ();
		
		foreach(string key in sceneDataDic.Keys){
			if(placeName.Equals(sceneDataDic[key].eventPrefabFolder)){
				dic.Add(sceneDataDic[key].no,key);
			}
		}

		return dic;
	}
	public bool IsSceneDecisionFlg(string sceneName){
		if (sceneDataDic.ContainsKey (sceneName)) {
			string key = sceneDataDic[sceneName].conditionFlg;
			Debug.Log ("IsSceneDecisionFlg:"+key);
			// A scene with no condition flag, whether null or empty, is always allowed. An unknown
			// scene also returns true, after logging an error.
			if(key == null || string.Empty == key ){
				return true;
			}
			else{
				// The condition goes through GetEventFlg, so a MAGATAMA_ flag works as a condition
				// too.
				return GetEventFlg(key);
			}
		}
		else{
			Debug.LogError ("そのシーンないっす");
			return true;
		}
	}

	/// <summary>
	/// このアイテムのマッチキーを調べる
	/// </summary>
	/// <returns>The match item key.</returns>
	/// <param name="itemName">Item name.</param>
	public string GetMatchItemKey(string itemName){
		// Returns the raw field from the item XML row, which may itself be null or empty. Only an
		// unknown item gets the empty fallback.
		if (itemDataDic.ContainsKey (itemName)) {
			return itemDataDic [itemName].matchItem;
		}else {
			Debug.Log ("アイテムない:"+itemName);
			return string.Empty;
		}
	}

	/// <summary>
	/// このアイテムにあうキーを調べる
	/// </summary>
	/// <returns>The matched item key.</returns>
	/// <param name="itemName">Item name.</param>
	public string GetMatchedItemKey(string itemName){
		if (itemDataDic.ContainsKey (itemName)) {
			return itemDataDic [itemName].matchedItemName;
		}else {
			Debug.Log ("アイテムない:"+itemName);
			return string.Empty;
		}
	}

	/// <summary>
	/// マッチしたアイテムの持つイベント名を文字列で返します
	/// </summary>
	/// <returns>The match item event.</returns>
	/// <param name="itemName">Item name.</param>
	public string GetMatchItemEvent(string itemName){
		if (itemDataDic.ContainsKey (itemName)) {
			return itemDataDic [itemName].matchedEvent;
		}else {
			// This is the only match lookup that logs a missing item as an error; the others use
			// Debug.Log.
			Debug.LogError ("アイテムフラグない:"+itemName);
			return string.Empty;
		}
	}

	public bool IsDeleteMatchedItem(string itemName){
		if (itemDataDic.ContainsKey (itemName)) {
			// An unknown item reads as false, so nothing is removed.
			return itemDataDic [itemName].isDeleteInMatch;
		} else {
			Debug.Log ("アイテムない:"+itemName);
			return false;
		}
	}

	/// <summary>
	/// アイテムを使用したとき、使用した後に見れるイベントがあるなら取得できる
	/// nullだったり、文字列がないなら何もなし
	/// </summary>
	/// <returns>The use item event.</returns>
	/// <param name="itemName">Item name.</param>
	public string GetUseItemEvent(string itemName){
		if (itemDataDic.ContainsKey (itemName)) {
			// An unknown item gives an empty string without a log. A known item's field may still
			// be null, which per the summary means there is no event.
			return itemDataDic [itemName].usedEventArray;
		} else {
			return string.Empty;
		}
	}
	#region 端末設定関係

	public bool IsBGM {
		get { return savedata.isBGM; }
		// All three device settings save as soon as they change, and LoadSlot carries them over
		// from the current data.
		set { savedata.isBGM = value; dataManager.SaveData(false);}
	}
	public bool IsSE {
		get { return savedata.isSE; }
		set { savedata.isSE = value; dataManager.SaveData(false);}
	}
	public bool IsVIBRATE {
		get { return savedata.isVIBRATE; }
		set { savedata.isVIBRATE = value; dataManager.SaveData(false);}
	}
	#endregion

	public Dictionary<string,HintData.Param> GetHintDic(){
		return hintDic;
	}

	public string GetHintTitle(string no){
		if (hintDic.ContainsKey (no)) {
			return hintDic [no].title;
			} else {
			Debug.LogError("ヒントナンバーない:"+no);
			return string.Empty;
			}
	}

	public bool IsHintRelease(string no){
		if (savedata.releaseHintDic.ContainsKey (no)) {
			return savedata.releaseHintDic[no];
			} else {
			Debug.LogError("ヒントナンバーない:"+no);
			return false;
		}
	}

	public void SetHintRelease(string no){
		if (savedata.releaseHintDic.ContainsKey (no)) {
			// After saving, this scans every release value and returns at the first one still
			// false. Only when every hint is released does it unlock achievement "17" on the
			// object named GameData. For example, with three hints and two already released,
			// releasing the third unlocks it; any release after that unlocks it again.
			savedata.releaseHintDic [no] = true;
			dataManager.SaveData(false);
			foreach(bool flg in savedata.releaseHintDic.Values){
				if(!flg){
					return;
				}

			}
			GameObject.Find("GameData").GetComponent<AchievementManager> ().UnLockAchievement ("17");
		} else {
			Debug.LogError("ヒントナンバーない:"+no);
		}
	}

	public string GetHintContent(string no){
		if (hintDic.ContainsKey (no)) {
			return hintDic [no].content;
		} else {
			Debug.LogError("ヒントナンバーない:"+no);
			return string.Empty;
		}
	}

	public string GetHintMagatama(string no){
		if (hintDic.ContainsKey (no)) {
			// The count is returned as the string stored in the XML, not as a number.
			return hintDic [no].magatamaCount;
		} else {
			Debug.LogError("ヒントナンバーない:"+no);
			return string.Empty;
		}
	}

	public void AddFreeMagatama(int addCount){
		// Nothing limits addCount, so a negative value lowers the free count.
		savedata.freeMagatama += addCount;
		dataManager.SaveData(false);
	}

	public int GetAllMagatama(){
		return 	savedata.freeMagatama+savedata.payMagatama;
		
	}

	public void ReduceMagatama(int reduceCount){
		// When the total is too small, this logs an error and changes nothing.
		if ((savedata.freeMagatama + savedata.payMagatama) < reduceCount) {
			Debug.LogError("マガタマたりない:");
			return;
		}

		// Free magatama are spent first. For example, free 3, paid 10, cost 2 gives free 1 and
		// paid 10, with no server call. Cost 5 takes 3 from free, leaves 2, and sets paid to 8.
		if (reduceCount <= savedata.freeMagatama) {
			savedata.freeMagatama -= reduceCount;
		} else {
			reduceCount -= savedata.freeMagatama;
			savedata.freeMagatama = 0;
			savedata.payMagatama -= reduceCount;

			// Only the branch that touches payMagatama reports the new paid count to the server.
			// The local save just below runs without waiting for a reply.
			Client.GetInstance().SetMagatamaCount (savedata.payMagatama.ToString(),new Client.Receiver(SetMagatamaCountSuccess));
		} 
		dataManager.SaveData(false);

	}

	//SetMagatamaCountの成功リスナー
	void SetMagatamaCountSuccess(System.Collections.IDictionary response){}

	public void AddPayMagatama(int addCount){
		savedata.payMagatama += addCount;
		dataManager.SaveData(false);
	}

	public int GetPayMagatama(){
		return savedata.payMagatama;
	}

	public void SetPayMagatama(int magatama){
		savedata.payMagatama = magatama;
		dataManager.SaveData(false);
	}

	/// <summary>
	/// 実績リストを返す
	/// </summary>
	/// <returns>The achievement dic.</returns>
	public Dictionary<string,AchievementData.Param> GetAchievementDic(){
		return achievementDic;
	}


	/// <summary>
	/// セーブデータ保存
	/// スロットに保存するメソッド
	/// </summary>
	public void SaveSlot(){
		// Passes true, the slot variant. Every other save here passes false, and LoadSlot reads
		// the true variant back.
		dataManager.SaveData(true);
	}


	/// <summary>
	///  セーブデータ読み込み
	/// 課金/ヒント/端末設定は現在の状態を引き継ぐ
	/// </summary>
	/// <returns><c>true</c>, if slot was loaded, <c>false</c> otherwise.</returns>
	public bool LoadSlot(){
		// Loads the slot copy, then overwrites its currencies, MAGATAMA_ flags, released hints,
		// device settings and ad purchase flag with the current values before adopting it.
		// Everything else, including items, event flags, scene and clear data, comes from the
		// slot. SetInitData is not run on the loaded data.
		if (dataManager.LoadData (true) != null) {
			SaveData data = dataManager.LoadData(true);
					
			//課金マガタマと無料マガタマは現在の分を引き継ぐ
			data.payMagatama = savedata.payMagatama;
			data.freeMagatama = savedata.freeMagatama;
			//マガタマフラグ
			data.magatamaFlgDic = savedata.magatamaFlgDic;
			//ヒントのやつ
			data.releaseHintDic = savedata.releaseHintDic;
			//端末設定
			data.isBGM = savedata.isBGM;
			data.isSE = savedata.isSE;
			data.isVIBRATE = savedata.isVIBRATE;
			//広告フラグ
			data.isPurchaseAds = savedata.isPurchaseAds;
			
			// Any dictionary a caller got earlier, such as from GetHasItemDic, still points to the
			// replaced data after this line.
			savedata = data;
			
			// Saves the adopted data to the non-slot store, so it persists over the previous
			// automatic save.
			dataManager.SaveData (false);
			return true;
		} else {
			return false;
		}
	}
	#region Ads/回復

	public bool IsAds {
		get { return isAds; }
		set { isAds = value; }
	}

	public bool IsDisplayAds {
		get { return savedata.isDisplayAds; }
		// Writes savedata without calling SaveData, so the value is persisted only by the next
		// saving call.
		set { savedata.isDisplayAds = value; }
	}
	public bool IsPurchaseAds {
		get { return savedata.isPurchaseAds; }
		set { savedata.isPurchaseAds = value; dataManager.SaveData(false);}
	}
	public System.DateTime ADsTime {
		get { return savedata.adsTime; }
		set { savedata.adsTime = value; dataManager.SaveData(false);}
	}

	#endregion
	#region クイズ・図鑑・その他関係
	/// <summary>
	/// 入力された絵のナンバーと画像名で上書きする
	/// </summary>
	/// <param name="no">No.</param>
	/// <param name="picture">Picture.</param>
	public void SetPictureDic(string no, string picture){
		if(savedata.pictureDic.ContainsKey(no)){
			savedata.pictureDic[no] = picture;
			dataManager.SaveData(false);
		}
	}

	public Dictionary<string,string> GetPictureDic(){
		return savedata.pictureDic;
	}

	/// <summary>
	/// 絵をタッチした回数
	/// </summary>
	public int PictureTouchCount{ 
		get{ return savedata.pictureTouchCount; }
		set{savedata.pictureTouchCount = value; dataManager.SaveData(false);}
	}

	/// <summary>
	/// 彫刻をタッチした回数
	/// </summary>
	public int SculptureTouchCount{ 
		get{ return savedata.sculptureTouchCount; }
		set{savedata.sculptureTouchCount = value; dataManager.SaveData(false);}
	}

	/// <summary>
	/// クリア周回数
	/// </summary>
	public int ClearCount{ 
		get{ return savedata.clearCount; }
		set{savedata.clearCount = value; dataManager.SaveData(false);}
	}

	#endregion
	#region マップ・本棚・その他関係

	public string GetNowMapFloor(){
		// Uses the scene's touchPrefabName, not the eventPrefabFolder that GetNowPlaceKey uses. A
		// name that is not a place gives an empty string.
		string placeName = sceneDataDic [savedata.scene].touchPrefabName;
		if (placeDataDic.ContainsKey (placeName)) {
			return placeDataDic[placeName].floor;
		}
		else{
			return string.Empty;
		}
	}

	public List<string> GetCanMoveSceneList(string place){
		// Splits moveScene on commas with no trimming. For example, "S1,S2" gives ["S1","S2"], and
		// an empty field gives one empty entry. An unknown place throws KeyNotFoundException.
		string[] array = placeDataDic [place].moveScene.Split (',');
		List<string> listScene = new List<string> ();

		listScene.AddRange (array);
		return listScene;
	}

	public Dictionary<string,PlaceData.Param> GetPlaceDic(){
		return placeDataDic;
	}
	/// <summary>
	/// 本棚の本を返します
	/// </summary>
	/// <returns>The book sorted.</returns>
	public string GetBookShelfBook(int shelfNo){
		return savedata.bookShelfDic [shelfNo.ToString ()];
	}
	/// <summary>
	/// 本棚に本をしまいます
	/// </summary>
	/// <param name="shelfNo">Shelf no.</param>
	/// <param name="bookName">Book name.</param>
	public void SetBookShelfBook(int shelfNo, string bookName){
		// The indexer adds a new key for a shelf number outside 0 to 5 instead of throwing.
		savedata.bookShelfDic [shelfNo.ToString ()] = bookName;
		dataManager.SaveData(false);
	}

	public Dictionary<string,string> GetBookDic(){
		return savedata.bookShelfDic;
	}

	#endregion

	#region 4周め関連
	/// <summary>
	/// クリアした日数を取得
	/// </summary>
	/// <returns>The day dic.</returns>
	public Dictionary<string,bool> GetDayDic(){
		return savedata.clearDayDic;
	}

	/// <summary>
	/// クリアした日を登録
	/// </summary>
	/// <param name="day">Day.</param>
	public void SetDayDic(string day){
		// Any day string is accepted; one not in "1" to "6" is added as a new key.
		savedata.clearDayDic[day] = true;
		dataManager.SaveData(false);
	}

	/// <summary>
	/// ベストエンドフラグ取得
	/// </summary>
	/// <returns><c>true</c>, if end flg was gotten, <c>false</c> otherwise.</returns>
	public bool GetBestEndFlg(){
		return savedata.isBestEnd;
	}

	/// <summary>
	/// ベストエンドフラグ登録
	/// </summary>
	public void SetBestEndFlg(){
		savedata.isBestEnd = true;
		dataManager.SaveData(false);
	}

	public bool GetGhostDic(string no){
		// Indexes directly, so a number outside "1" to "14" throws KeyNotFoundException.
		// GetBeforeGhostDic below behaves the same.
		return savedata.ghostDic [no];
	}

	public void SetGhostDic(string no){
		savedata.ghostDic [no] = true;
		dataManager.SaveData(false);
	}

	public bool GetBeforeGhostDic(string no){
		return savedata.beforeGhostDic [no];
	}

	public void SetBeforeGhostDic(string no){
		savedata.beforeGhostDic [no] = true;
		dataManager.SaveData(false);
	}

	public void SetBeforeDic(){
		// Takes a separate copy, so later changes to ghostDic do not show in beforeGhostDic.
		// Nothing is saved here.
		savedata.beforeGhostDic = new Dictionary<string,bool> (savedata.ghostDic);
	}

	public void SetGhostDictionary(string flgName){

		// Maps fourteen horror flags to ghost numbers "1" to "14". SetGhostDic saves each time,
		// and any other flag does nothing. It runs after every non-MAGATAMA_ flag set through
		// SetEventFlg.
		if ("FLG_HORROR_SD_GHOST".Equals (flgName)) {
			SetGhostDic("1");
		} 
		else if ("FLG_HORROR_SCHOOL_ROAD_VENDING_MACHINE_GHOST".Equals (flgName)) {
			SetGhostDic("2");
		} 
		else if ("FLG_HORROR_SCHOOL_ROAD_POLL_DOLL".Equals (flgName)) {
			SetGhostDic("3");
		} 
		else if ("FLG_HORROR_CLASS_ROOM_SIT_GHOST".Equals (flgName)) {
			SetGhostDic("4");
		} 
		else if ("FLG_HORROR_SCHOOL_ROAD_CROSSROAD_GHOST".Equals (flgName)) {
			SetGhostDic("5");
		} 
		else if ("FLG_HORROR_LIBRARY_AUTO_RENTAL_GHOST".Equals (flgName)) {
			SetGhostDic("6");
		} 
		else if ("FLG_HORROR_CLASS_ROOM_CABINET_GHOST".Equals (flgName)) {
			SetGhostDic("7");
		} 
		else if ("FLG_HORROR_LIBRARY_SHELF".Equals (flgName)) {
			SetGhostDic("8");
		} 
		else if ("FLG_HORROR_CLASS_ROOM_LOCKER_GHOST".Equals (flgName)) {
			SetGhostDic("9");
		} 
		else if ("FLG_HORROR_STAFF_ROOM_CARDBOARD".Equals (flgName)) {
			SetGhostDic("10");
		} 
		else if ("FLG_HORROR_LIBRARY_HAND".Equals (flgName)) {
			SetGhostDic("11");
		} 
		else if ("FLG_HORROR_PC_ROOM_GHOST".Equals (flgName)) {
			SetGhostDic("12");
		} 
		else if ("FLG_HORROR_STAFF_ROOM_TV_GHOST".Equals (flgName)) {
			SetGhostDic("13");
		} 
		else if ("FLG_HORROR_SAKURA".Equals (flgName)) {
			SetGhostDic("14");
		}
	}
	#endregion

	private void SendAnalytics(string flgName) {
		// Maps 27 progress flags, in order, to event indices 0 to 26, and sends nothing for any
		// other flag. Each send looks up the object named GAv3 again, so that object with an
		// AnalyticsManager must exist whenever a listed flag is set.
		if ("FLG_FIRST_DAY_INTRO_STORY".Equals (flgName)) {
			GameObject.Find("GAv3").GetComponent<AnalyticsManager>().SendEventFlg(0);
		} 
		else if ("FLG_1DAY_GET_SCHOOLBOOK".Equals (flgName)) {
			GameObject.Find("GAv3").GetComponent<AnalyticsManager>().SendEventFlg(1);
		} 
		else if ("FLG_1DAY_GET_HANDKERCHIEF".Equals (flgName)) {
			GameObject.Find("GAv3").GetComponent<AnalyticsManager>().SendEventFlg(2);
		} 
		else if ("FLG_1DAY_GET_PENCIL".Equals (flgName)) {
			GameObject.Find("GAv3").GetComponent<AnalyticsManager>().SendEventFlg(3);
		}
		else if ("FLG_FIRST_DAY_SEARCHED_ITEM".Equals (flgName)) {
			GameObject.Find("GAv3").GetComponent<AnalyticsManager>().SendEventFlg(4);
		} 
		else if ("FLG_1DAY_GET_DRAINPORT_NECKLACE".Equals (flgName)) {
			GameObject.Find("GAv3").GetComponent<AnalyticsManager>().SendEventFlg(5);
		} 
		else if ("FLG_1DAY_GET_NECKLACE".Equals (flgName)) {
			GameObject.Find("GAv3").GetComponent<AnalyticsManager>().SendEventFlg(6);
		} 
		else if ("FLG_2DAY_ANSWER_DAILY".Equals (flgName)) {
			GameObject.Find("GAv3").GetComponent<AnalyticsManager>().SendEventFlg(7);
		}
		else if ("FLG_2DAY_GET_KEY".Equals (flgName)) {
			GameObject.Find("GAv3").GetComponent<AnalyticsManager>().SendEventFlg(8);
		} 
		else if ("FLG_2DAY_GET_RULER".Equals (flgName)) {
			GameObject.Find("GAv3").GetComponent<AnalyticsManager>().SendEventFlg(9);
		} 
		else if ("FLG_2DAY_GET_SEATCHART".Equals (flgName)) {
			GameObject.Find("GAv3").GetComponent<AnalyticsManager>().SendEventFlg(10);
		}
		else if ("FLG_2DAY_OPEN_LOCKER".Equals (flgName)) {
			GameObject.Find("GAv3").GetComponent<AnalyticsManager>().SendEventFlg(11);
		} 
		else if ("FLG_3DAY_JADGE_BOOK_CAT".Equals (flgName)) {
			GameObject.Find("GAv3").GetComponent<AnalyticsManager>().SendEventFlg(12);
		} 
		else if ("FLG_3DAY_GET_LIBRARY_FILE".Equals (flgName)) {
			GameObject.Find("GAv3").GetComponent<AnalyticsManager>().SendEventFlg(13);
		} 
		else if ("FLG_3DAY_END_BOOK_SORT".Equals (flgName)) {
			GameObject.Find("GAv3").GetComponent<AnalyticsManager>().SendEventFlg(14);
		}
		else if ("FLG_4DAY_TALK_LIBRARY_BOY".Equals (flgName)) {
			GameObject.Find("GAv3").GetComponent<AnalyticsManager>().SendEventFlg(15);
		} 
		else if ("FLG_4DAY_CLEAR_WATER_QUESTION".Equals (flgName)) {
			GameObject.Find("GAv3").GetComponent<AnalyticsManager>().SendEventFlg(16);
		} 
		else if ("FLG_4DAY_GET_STAFF_ROOM_KEY".Equals (flgName)) {
			GameObject.Find("GAv3").GetComponent<AnalyticsManager>().SendEventFlg(17);
		} 
		else if ("FLG_4DAY_NIGHT_OPEN_NUMBER_KEY".Equals (flgName)) {
			GameObject.Find("GAv3").GetComponent<AnalyticsManager>().SendEventFlg(18);
		}
		else if ("FLG_4DAY_NIGHT_GET_LOST_ARTICLE_KEY".Equals (flgName)) {
			GameObject.Find("GAv3").GetComponent<AnalyticsManager>().SendEventFlg(19);
		} 
		else if ("FLG_4DAY_NIGHT_FIT_WATCH".Equals (flgName)) {
			GameObject.Find("GAv3").GetComponent<AnalyticsManager>().SendEventFlg(20);
		} 
		else if ("FLG_4DAY_STAFF_ROOM_PUT_PHONE".Equals (flgName)) {
			GameObject.Find("GAv3").GetComponent<AnalyticsManager>().SendEventFlg(21);
		}
		else if ("FLG_5DAY_GET_USB".Equals (flgName)) {
			GameObject.Find("GAv3").GetComponent<AnalyticsManager>().SendEventFlg(22);
		} 
		else if ("FLG_5DAY_GET_LIBRARY_CARD".Equals (flgName)) {
			GameObject.Find("GAv3").GetComponent<AnalyticsManager>().SendEventFlg(23);
		} 
		else if ("FLG_5DAY_SUCCESS_LOGIN".Equals (flgName)) {
			GameObject.Find("GAv3").GetComponent<AnalyticsManager>().SendEventFlg(24);
		} 
		else if ("FLG_5DAY_TEL_AKIHO".Equals (flgName)) {
			GameObject.Find("GAv3").GetComponent<AnalyticsManager>().SendEventFlg(25);
		}
		else if ("FLG_5DAY_NIGHT_PUZZLE_CLEAR".Equals (flgName)) {
			GameObject.Find("GAv3").GetComponent<AnalyticsManager>().SendEventFlg(26);
		}
	}
}
