/*
 * Stage select menu that locks days not yet unlocked and starts a new game from a chosen day.
 * SetBtnInfo greys out the buttons of days that GameData marks false. OnStageSelect resets all
 * data and sets the day's opening scene, then SetFlg applies that scene's preset event, item and
 * archive flags from the DBGData asset. SetFlg ends by fading out music and screen and loading the
 * game scene 2.5 seconds later.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

using UniRx;
using System;

public class SelectStageScript : MonoBehaviour {


    // Use this for initialization
    private void Start ()
    {
		SetBtnInfo();
	}


		
	private void SetBtnInfo()
	{
		Dictionary<string,bool> dayDic = GameData.Instance.GetDayDic ();
	
		// Each false entry disables the child named after the day, for example key "3" → "3day",
		// swaps its image to the locked sprite and dims its label to half brightness.
		foreach( string day in dayDic.Keys ) {
			if (!dayDic [day]) {
				GameObject parentButton = transform.FindChild (day + "day").gameObject;
				parentButton.GetComponent<Button> ().interactable = false;
				SetAtlasSprite.SetSprite( parentButton.transform.FindChild("Image").gameObject,"UI/TitileAtlas","stageselect_locked",false );
				transform.FindChild (day + "day/Text").GetComponent<Image> ().color = new Color (0.5f, 0.5f, 0.5f, 1.0f);
			}


		}


	}
	public void OnStageSelect(string stage)
	{
		SoundManager.Instance.PlaySE (define.SoundOpenMenu, 1.0f);

		// Each recognized stage clears saved progress before setting the scene, so the flags from
		// SetFlg are applied to a clean state; any other value leaves both data and scene as they
		// were.
		if( "1" == stage )
		{
			GameData.Instance.InitAllData();
			GameData.Instance.SceneString = "SCENE_SCHOOL_ROAD_1DAY";

		}
		else if( "2" == stage )
		{
			GameData.Instance.InitAllData();
			GameData.Instance.SceneString = "SCENE_CLASS_ROOM_2DAY";

		}
		else if( "3" == stage )
		{
			GameData.Instance.InitAllData();
			GameData.Instance.SceneString = "SCENE_LIBRARY_3DAY";

		}
		else if( "4" == stage )
		{
			GameData.Instance.InitAllData();
			GameData.Instance.SceneString = "SCENE_STAFF_ROOM_4DAY";
		}
		else if( "5" == stage )
		{
			GameData.Instance.InitAllData();
			GameData.Instance.SceneString = "SCENE_PC_ROOM_5DAY";
		}
		else if( "6" == stage )
		{
			GameData.Instance.InitAllData();
			GameData.Instance.SceneString = "SCENE_PC_ROOM_6DAY_INTRO_STORY";
		}

		// SetFlg runs for every value, including unrecognized ones.
		SetFlg ();
	}

    private void SetFlg()
    {
		DBGData dbgDataObj = Resources.Load<DBGData> ("Xml/Data/DBGData");

		// Every DBGData row whose event_key equals the start scene is applied, so several matching
		// rows all add their flags.
		foreach( DBGData.Param data in dbgDataObj.list )
		{
			if( GameData.Instance.SceneString.Equals( data.event_key ) ) {

				for( int j = 0; j < data.flg_array.Length; j++ )
				{
					GameData.Instance.SetEventFlg( data.flg_array[j] );
				}

				for( int j = 0; j < data.item_flg_array.Length; j++ )
				{
					// Item entries beginning with "archive" are recorded as archive pickups, other
					// non-empty entries as items, and empty strings are skipped.
					if( data.item_flg_array[j].StartsWith( "archive" ) )
					{
						GameData.Instance.SetArchiveGet( data.item_flg_array[j] );
					}
					else if( string.Empty != data.item_flg_array[j] )
					{
						GameData.Instance.SetItemFlg( data.item_flg_array[j] );
					}
				}
			}
		}

		SoundManager.Instance.BGMFadeOut ();

		// Clears the currently set item so the new game starts with nothing selected.
		GameData.Instance.SetItem = string.Empty;


		GameObject FadeOut = Instantiate(Resources.Load<GameObject>("Prefabs/Common/PREFAB_FADE_OUT"), new Vector3(0f,0f,0f), Quaternion.identity);
		FadeOut.name = "PREFAB_FADE_OUT";
		FadeOut.transform.SetParent(GameObject.Find ("UICanvas").transform, false);


		// The delay lets the fade-out play before the scene loads; the UniRx timer fires once.
		Observable
		.Timer (TimeSpan.FromSeconds (2.5f))
		.Subscribe (_ => {
			GlobalObject.LoadLevelWithString( define.SceneNameGame, define.SceneOptGame );
		});
    }

	public void OnClose(){
		SoundManager.Instance.PlaySE (define.SoundMenuCommon, 1.0f);

		Destroy (gameObject);
	}

   

}
