/*
 * Shows the floor map popup for the current floor and moves the player when a place is tapped.
 * Start and OnFloorBtn both run CreateFloorPrefab, SetImpossibleScene and SetFloorBtn in that
 * order, with nowFloorNum as the shared floor state. MovePlace, reached from the place buttons
 * through MapFloorScript, picks the scene to enter and stores it on GameData.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
public class MapScript : MonoBehaviour {

    /// <summary>
    /// Holds 1 or 2. Any floor string other than "1F" is treated as 2F, both here and in
    /// GetFloorString.
    /// </summary>
    int nowFloorNum = 1;
    int F1 = 1;
    int F2 = 2;
	// Use this for initialization
	void Start () {

        string floor = GameData.Instance.GetNowMapFloor();// 今の階の取得
        if (floor.Equals("1F"))
        {
            nowFloorNum = F1;
        }
        else if (floor.Equals("2F"))
        {
            nowFloorNum = F2;
        }
        else
        {
            nowFloorNum = F2;
        }
        CreateFloorPrefab(floor);
        SetImpossibleScene();
        SetFloorBtn();
    }
    
    void SetFloorBtn()
    {
        GameObject floorOnBtn = null;
        GameObject floorOffBtn = null;
        if (F1 == nowFloorNum)
        {
            floorOnBtn = transform.FindChild("1F").gameObject;
            floorOffBtn = transform.FindChild("2F").gameObject;
        }
        else if(F2 == nowFloorNum)
        {
            floorOnBtn = transform.FindChild("2F").gameObject;
            floorOffBtn = transform.FindChild("1F").gameObject;
        }

        // The current floor's tab slides to x 271 and is disabled; the other tab moves to x 345
        // and stays clickable.
        floorOnBtn.transform.DOLocalMoveX(271f, 0.2f, true);
        floorOffBtn.transform.DOLocalMoveX(345f, 0.2f, true);
        floorOnBtn.GetComponent<Button>().interactable = false;
        floorOffBtn.GetComponent<Button>().interactable = true;
    }

    public void OnFloorBtn(int floor)
    {
        SoundManager.Instance.PlaySE(define.SoundMenuCommon, 1.0f);
        // The old map is found by name before nowFloorNum changes, because GetFloorString still
        // returns the old floor at this point.
        Destroy (transform.FindChild ("MAP_" + GetFloorString ()).gameObject);
        nowFloorNum = floor;
        CreateFloorPrefab(GetFloorString());
        SetImpossibleScene();
        SetFloorBtn();
    }

    string GetFloorString()
    {
        if (F1 == nowFloorNum)
        {
            return "1F";
        }
        else if (F2 == nowFloorNum)
        {
            return "2F";
        }
        else
        {
            return "2F";
        }
    }

    void CreateFloorPrefab(string floor)//"1F","2F"
    {
        // An empty floor string falls back to the 2F map.
        if (string.Empty.Equals(floor))
        {
            floor = "2F";
        }
        GameObject mapObj = Instantiate(Resources.Load<GameObject>("Prefabs/UI/MAP_" + floor),
                         Vector3.zero,
                         Quaternion.identity);
        mapObj.transform.SetParent(this.transform, false);
        mapObj.name = "MAP_" + floor;
        // The current place's button on this map is disabled and switched to its _02 sprite.
        if (null != transform.FindChild ("MAP_" + floor + "/" + GameData.Instance.GetNowPlaceKey ())) {
			transform.FindChild ("MAP_" + floor + "/" + GameData.Instance.GetNowPlaceKey ()).GetComponent<Button> ().interactable = false;
			SetAtlasSprite.SetSprite (transform.FindChild ("MAP_" + floor + "/" + GameData.Instance.GetNowPlaceKey ()).gameObject, "UI/MapAtlas", GameData.Instance.GetNowPlaceKey () + "_02");
		}
	}

    void SetImpossibleScene()
    {
        Dictionary<string, PlaceData.Param> pDic = GameData.Instance.GetPlaceDic ();
		foreach(string key in pDic.Keys){
			//場所選択ボタンが存在するなら処理する
			if(null != transform.FindChild("MAP_"+pDic[key].floor+"/"+key))
			{
				//場所選択地点に移動可能なシーンかチェック
				List<string> list = GameData.Instance.GetCanMoveSceneList(key);
				// A place whose allowed scene list lacks the current scene is disabled and
				// switched to its _03 sprite.
				if(!list.Contains(GameData.Instance.SceneString))
				{
					Debug.Log ("key:"+key+" scene:"+GameData.Instance.SceneString);
					//選択不可能に
					transform.FindChild("MAP_"+pDic[key].floor+"/"+key).GetComponent<Button>().interactable = false;
					SetAtlasSprite.SetSprite(transform.FindChild("MAP_"+pDic[key].floor+"/"+key).gameObject,"UI/MapAtlas",key+"_03");
				}
			}
		}
	}
	
	public void MovePlace(string placeName)
	{
		//選択した場所と、現在のシーンから移動できるシーンの配列を取得
		Dictionary<int,string> scenedic = GameData.Instance.GetPlaceSceneArray(placeName);
		// Candidate scenes are tried from the highest key down, and the first whose decision flag
		// is set is used. For example, keys 1, 3, 2 are tried as 3, 2, 1. If none qualifies,
		// nothing changes.
		List<int> sc = new List<int>(scenedic.Keys);
		sc.Sort();
		sc.Reverse();

		foreach(int key in sc){
			if(GameData.Instance.IsSceneDecisionFlg(scenedic[key])){
				GameData.Instance.SceneString = scenedic[key];
				Debug.Log("scene:"+GameData.Instance.SceneString);
				// The first entry into this library scene while FLG_HORROR_WHITE_ROOM is unset is
				// redirected to SCENE_HORROR_ROOM, and the flag is set so this happens once.
				if(GameData.Instance.SceneString.Equals("SCENE_LIBRARY_4DAY_NIGHT_SEACH") && !GameData.Instance.GetEventFlg("FLG_HORROR_WHITE_ROOM")){
					GameData.Instance.SceneString = "SCENE_HORROR_ROOM";
					GameData.Instance.SetEventFlg("FLG_HORROR_WHITE_ROOM");
				}
				GameObject.Find("GameData").GetComponent<AdfrikunScript>().ShowAdfurikunIntersAd(1);
				return;
			}
		}
	}
	
	void MoveScene(string sceneName)
	{

		GlobalObject.LoadLevelWithString (define.SceneNameGame, define.SceneOptGame);
	}
	
	public void CloseMapPopup()
	{
		UnityEngine.GameObject.Find("UICanvas").GetComponent<UIManager>().ClosePopup(true);
	}
}
