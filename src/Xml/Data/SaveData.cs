/*
 * Holds the whole player state that SaveDataManager writes to JSON and reads back. This covers the
 * current scene, the flag, item, archive, hint and ghost tables keyed by name, the shelf and
 * picture contents, counters, magatama balances, device settings and ad state. The field
 * initializers give a new game its defaults, starting in scene SCENE_SCHOOL_ROAD_1DAY.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// セーブデータ（GameDataが読み書きする内容）
/// </summary>
[Serializable]
public class SaveData {

	/// 使用中のアイテム
	public string setItem = string.Empty;
	/// 今いるシーン
	public string scene = "SCENE_SCHOOL_ROAD_1DAY";
	/// プレイルームに入った回数
	public int playroomEnterCount = 1;

	/// フラグ類
	public Dictionary<string,bool> eventFlgDic = new Dictionary<string,bool> ();
	public Dictionary<string,bool> magatamaFlgDic = new Dictionary<string,bool> ();
	public Dictionary<string,bool> hasItemDic = new Dictionary<string,bool> ();
	public Dictionary<string,bool> hasArchiveDic = new Dictionary<string,bool> ();
	public Dictionary<string,bool> readFileDic = new Dictionary<string,bool> ();
	public Dictionary<string,bool> releaseHintDic = new Dictionary<string,bool> ();
	public Dictionary<string,bool> clearDayDic = new Dictionary<string,bool> ();
	public Dictionary<string,bool> ghostDic = new Dictionary<string,bool> ();
	public Dictionary<string,bool> beforeGhostDic = new Dictionary<string,bool> ();
	/// 本棚（棚番号→本）
	public Dictionary<string,string> bookShelfDic = new Dictionary<string,string> ();
	/// 額縁（番号→絵）
	public Dictionary<string,string> pictureDic = new Dictionary<string,string> () {
		{"1", string.Empty}, {"2", string.Empty}, {"3", string.Empty}, {"4", string.Empty}
	};

	/// 診断用のタッチ回数
	public int pictureTouchCount;
	public int sculptureTouchCount;
	/// クリア周回数
	public int clearCount;

	/// マガタマ（無料/課金）
	public int freeMagatama;
	public int payMagatama;

	/// 端末設定
	public bool isBGM = true;
	public bool isSE = true;
	public bool isVIBRATE = true;

	/// 広告
	public bool isPurchaseAds;
	public bool isDisplayAds;
	public DateTime adsTime;

	/// ベストエンドを見たか
	public bool isBestEnd;
}
