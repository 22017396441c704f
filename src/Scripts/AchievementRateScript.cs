/*
 * Drives the ending results screen. It picks the title, background and analytics event from
 * GameData.Instance.SceneString, computes a completion percentage from the ghost flags, and
 * reports both the percentage and any newly found ghosts. Start chains UniRx timers so the
 * elements appear in order: title, the counting number, share buttons, Text3, ghost icons and
 * finally the title button. The staff-room ending skips the number and ghost steps. The dic field
 * carries new ghosts from Start to DisplayGhost, and rate and countRate are shared between Start
 * and the repeating AnimCountRate.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UniRx;
using System.Collections.Generic;
using System;

public class AchievementRateScript : MonoBehaviour {
	[SerializeField] private GameObject Text1;
	[SerializeField] private GameObject Text2;
	[SerializeField] private GameObject Text3;
	[SerializeField] private GameObject Text4;
	[SerializeField] private GameObject NumPer;
	private int rate;
	private int countRate;

	/// <summary>
	/// Keys are ghost numbers 1–14 that are set now but were not set before; values are always true
	/// and never read. Start fills it once and DisplayGhost reads it.
	/// </summary>
	private Dictionary<int,bool> dic = new Dictionary<int,bool >();

	// Use this for initialization
	void Start ()
	{
		GameObject.Find("GameData").GetComponent<AdfrikunScript>().UndisplayNative();

		//フェード
		GameObject fade = Instantiate( Resources.Load("Prefabs/Common/PREFAB_FADE_IN") as GameObject , Vector3.zero,Quaternion.identity );
		fade.name = "PREFAB_FADE_IN";
		fade.transform.SetParent(GameObject.Find("SpecialCanvas").transform,false);
		//タイトル表示
		if(GameData.Instance.SceneString.Equals("SCENE_STAFF_ROOM_BAT_END"))
		{//staff
			GameObject.Find("GAv3").GetComponent<AnalyticsManager>().SendEventFlg(27);
			SetAtlasSprite.SetSprite(transform.FindChild("Title").gameObject,"Event/EndingAtlas2","title_01");
			SetAtlasSprite.SetSprite(transform.FindChild("Text2").gameObject,"Event/EndingAtlas2","moji_kyouyu_1");
			SetAtlasSprite.SetSprite(transform.FindChild("Bg").gameObject,"Event/EndingAtlas2","bg_bad");
		}else if(GameData.Instance.SceneString.Equals("SCENE_PC_ROOM_6DAY_BADEND"))
		{
			GameObject.Find("GAv3").GetComponent<AnalyticsManager>().SendEventFlg(28);
			SetAtlasSprite.SetSprite(transform.FindChild("Title").gameObject,"Event/EndingAtlas2","title_02");
			SetAtlasSprite.SetSprite(transform.FindChild("Bg").gameObject,"Event/EndingAtlas2","bg_gameover");
		}else if(GameData.Instance.SceneString.Equals("SCENE_PC_ROOM_6DAY_BESTEND"))
		{
			GameObject.Find("GAv3").GetComponent<AnalyticsManager>().SendEventFlg(29);
			SetAtlasSprite.SetSprite(transform.FindChild("Title").gameObject,"Event/EndingAtlas2","title_03");
			SetAtlasSprite.SetSprite(transform.FindChild("Bg").gameObject,"Event/EndingAtlas2","bg_clear");
			GameData.Instance.SetBestEndFlg();
		}


		//%算出
		for( int i = 1; i < 15; i++ )
		{
			if( GameData.Instance.GetGhostDic(i.ToString()) )
			{
				if( i == 14 )
				{
					rate += 9;
				}
				else
				{
					rate += 7;
				}
			}
		}
		//達成率送信
		GameObject.Find("GAv3").GetComponent<AnalyticsManager>().SendAchievementRate(rate.ToString());

		//達成済み子供送信
		for( int i = 1; i < 15; i++ )
		{
			if( GameData.Instance.GetGhostDic(i.ToString()) )
			{
				if( !GameData.Instance.GetBeforeGhostDic(i.ToString()) )
				{//前回濃いないゴースト
					GameObject.Find("GAv3").GetComponent<AnalyticsManager>().SendAchievement(i.ToString());
					dic.Add(i,true);
				}
			}
		}

		// For the other endings the title fades in at 1.5 s and Text1 and the number appear at 4
		// s. Each later step is scheduled from the step before it, so delays add up.
		Observable.Timer(TimeSpan.FromSeconds(1.5f)).Subscribe(_=>
			{
				DisplayTitle();
			});

		if(!GameData.Instance.SceneString.Equals("SCENE_STAFF_ROOM_BAT_END"))
		{
			Observable.Timer(TimeSpan.FromSeconds(4.0f)).Subscribe(_=>
				{
					DisplayText(1);
				});
			Observable.Timer(TimeSpan.FromSeconds(4.0f)).Subscribe(_=>
				{
					NumPer.SetActive(true);
					// A zero rate skips the count-up because AnimCountRate increments before
					// comparing, so its first tick would show 1 before stopping. Here the number
					// is set to 0 and DisplaySNS runs at once, without the 2 s pause.
					if( 0 != rate )
					{
						// Ticks every 0.05 s starting immediately; a rate of 23 takes 23 ticks,
						// about 1.15 s.
						InvokeRepeating("AnimCountRate",0.0f,0.05f);
					}
					else
					{
						transform.FindChild("Num").GetComponent<NumSprite>().Value = 0;
						DisplaySNS();
					}
				});
		}
		else
		{
			// The staff-room ending shows no percentage: the share buttons come 2 s after Start,
			// and DisplaySNS then goes straight to the title button.
			Observable.Timer(TimeSpan.FromSeconds(2.0f)).Subscribe(_=>
				{
					DisplaySNS();
				});
		}
	}

	private void DisplayTitle()
	{
		transform.FindChild("Title").GetComponent<Image>().DOFade(1.0f,1.0f);
	}
	/// <summary>
	/// Activates the serialized text object matching 1–4; any other value does nothing. Only 1 is
	/// passed in this class.
	/// </summary>
	private void DisplayText(int num)
	{
		if( 1 == num )
		{
			Text1.SetActive(true);
		}
		else if( 2 == num )
		{
			Text2.SetActive(true);
		}
		else if( 3 == num )
		{
			Text3.SetActive(true);
		}
		else if( 4 == num )
		{
			Text4.SetActive(true);
		}
	}
	
	void AnimCountRate()
	{
		countRate++;
		transform.FindChild("Num").GetComponent<NumSprite>().Value = countRate;
		
		// Once the displayed count reaches rate, the repeat stops, the menu sound plays and
		// DisplaySNS is scheduled 2 s later.
		if( rate <= countRate)
		{
			CancelInvoke("AnimCountRate");
			SoundManager.Instance.PlaySE(define.SoundOpenMenu,1.0f);	//セレクトーン
			Observable.Timer(TimeSpan.FromSeconds(2.0f)).Subscribe(_=>
				{
					DisplaySNS();
				});
		}
	}
	/// <summary>
	/// Fades Text2 and the two share buttons to full opacity over 1 s. The staff ending then waits
	/// 3 s for the title button, and other endings wait 2 s for Text3.
	/// </summary>
	private void DisplaySNS()
	{
		Text2.GetComponent<Image>().DOFade(1.0f,1.0f);
		transform.FindChild("Twitter").GetComponent<Image>().DOFade(1.0f,1.0f);
		transform.FindChild("Line").GetComponent<Image>().DOFade(1.0f,1.0f);
		if(!GameData.Instance.SceneString.Equals("SCENE_STAFF_ROOM_BAT_END"))
		{
			Observable.Timer(TimeSpan.FromSeconds(2.0f)).Subscribe(_=>
				{
					DisplayText3();
				});
		}
		else
		{
			Observable.Timer(TimeSpan.FromSeconds(3.0f)).Subscribe(_=>
				{
					DisplayTitleBtn();
				});
		}
	}

	private void DisplayText3()
	{
		Text3.GetComponent<Image>().DOFade(1.0f,1.0f);
		Observable.Timer(TimeSpan.FromSeconds(2.0f)).Subscribe(_=>
			{
				DisplayGhost();
			});
	}

	/// <summary>
	/// Displaies the ghost.
	/// </summary>
	private void DisplayGhost()
	{
		//ゴーストを表示させる
		int displayCount = 0;
		// Shows at most six icons, because displayCount is checked after the increment and the
		// loop breaks after the sixth. Sprite names pad the ghost number to two digits, so 7
		// becomes icon_achieve_07.
		foreach( int i in dic.Keys )
		{
			GameObject item = Instantiate( Resources.Load("Prefabs/Common/PREFAB_GHOST_ICON") as GameObject , Vector3.zero,Quaternion.identity );
			item.transform.SetParent( transform.FindChild("Ghost"),false );
			SetAtlasSprite.SetSprite(item,"UI/TitileAtlas","icon_achieve_"+i.ToString("00"));
			item.GetComponent<Image>().DOFade(1.0f,1.0f);
			displayCount++;
			if( 5 < displayCount )
			{
				break;
			}
		}
		// Text4 fades in after a 1 s delay only when more ghosts were found than the six icons
		// shown, that is seven or more.
		if( 6 < dic.Count )
		{
			Text4.GetComponent<Image>().DOFade(1.0f,1.0f).SetDelay(1.0f);
		}
		
		//ボタンを表示させる
		Observable.Timer(TimeSpan.FromSeconds(3.0f)).Subscribe(_=>
			{
				DisplayTitleBtn();
			});
	}

	private void DisplayTitleBtn()
	{
		// Slides the title button to local x -113 over 0.2 s with position snapping on.
		transform.FindChild("TitleBtn").transform.DOLocalMoveX(-113,0.2f,true);
	}

	public void OnTitle()
	{
		SoundManager.Instance.PlaySE(define.SoundOpenMenu,1.0f);	//セレクトーン
		//touchBlock生成
		GameObject touch = Instantiate( Resources.Load("Prefabs/Common/DUMMY") as GameObject , Vector3.zero,Quaternion.identity );
		touch.transform.SetParent( GameObject.Find("SpecialCanvas").transform,false );
		//タイトルへ移動
		if(GameData.Instance.SceneString.Equals("SCENE_STAFF_ROOM_BAT_END"))
		{//staff
			// SceneString is set first because the DBGData loop below matches entries against it.
			GameData.Instance.SceneString = "SCENE_STAFF_ROOM_4DAY_NIGHT_STORY";
			//1　フラグ立て
			DBGData data = Resources.Load("Xml/Data/DBGData") as DBGData;
			// Every entry whose event_key equals that key applies its event flags, then its item
			// flags. Values starting with archive go to SetArchiveGet, other non-empty values go
			// to SetItemFlg, and empty strings are skipped.
			foreach( DBGData.Param param in data.list )
			{
				if(GameData.Instance.SceneString.Equals(param.event_key))
				{//event_key取得のイベントキーが存在するか確認
					for(int i = 0; i < param.flg_array.Length; i++)
						GameData.Instance.SetEventFlg(param.flg_array[i]);
					for(int i = 0; i < param.item_flg_array.Length; i++)			//配列の要素数が0なら何もしない
					{
						if( param.item_flg_array[i].StartsWith("archive") )
						{//アーカイブ
							GameData.Instance.SetArchiveGet(param.item_flg_array[i]);
						}
						else if( string.Empty != param.item_flg_array[i] )
						{//通常アイテム
							GameData.Instance.SetItemFlg(param.item_flg_array[i]);
						} 	
					}
				}
			}
			//2　セーブ文字列破棄
			GameData.Instance.SetItem = string.Empty;
			//3　フェードアウト
			GameObject fade = Instantiate( Resources.Load("Prefabs/Common/PREFAB_FADE_OUT") as GameObject , Vector3.zero,Quaternion.identity );
			fade.name = "FADE_OUT";
			fade.transform.SetParent(GameObject.Find("SpecialCanvas").transform,false);
			//4　TOPシーンへ移動
			Observable.Timer(TimeSpan.FromSeconds(5.0f)).Subscribe(_=>{
				GlobalObject.LoadLevelWithString(define.SceneNameTop, define.SceneOptGame);
			});
		}
		else
		{
			// Every ending except the staff one hands the exit to EventManager.LoadTitle.
			GameObject.Find("Manager").GetComponent<EventManager>().LoadTitle();
		}
	}
}
