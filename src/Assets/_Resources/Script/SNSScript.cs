/*
 * Builds Japanese share text for the title screen and the ending screens and sends it to Twitter
 * or LINE. SetPoint or SetDignosisType fill the shared msgTxt through SetShareText ahead of time.
 * OnTwitter and OnLine overwrite that text for the title button and for the three endings that
 * have their own wording; otherwise they send what was stored. OnTwitter shares through
 * SocialConnector with an image that the Share coroutine copies out of the app package, while
 * OnLine puts the URL-escaped text into a share URL and opens it.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.IO;
using SocialConnector;//Example of importing Social Connector namespace
using System.Collections.Generic;
using System.Text;

public class SNSScript : MonoBehaviour
{
	#region Members

	/// <summary>
	/// Message shared by the next OnTwitter or OnLine call. It persists between calls, so text set
	/// earlier by SetPoint or SetDignosisType is what gets sent when no ending-specific branch
	/// replaces it.
	/// </summary>
	private string msgTxt;
	#endregion
	public void SetPoint(int point)
	{
		// The ending name is read from the ending prefab's text object, so this must run while
		// that object is active in the scene, since GameObject.Find only returns active objects.
		SetShareText("「" + GameObject.Find("UICanvas/PREFAB_ENDING/EDName").GetComponent<Text>().text + "」でクリア！\n", "達成率" + point + "%！" + "\n");
	}

	public void SetDignosisType(string imgName,string dignosisType){
		SetShareText("タイプ診断は「" + dignosisType + "」でした！\n", string.Empty);
	}

	// エンディング画面・タイプ診断のシェア文 (OnTwitter/OnLineはエンディング別の文がなければこれを送る)
	private void SetShareText(string head, string point){
		// Assigning rather than appending discards any earlier message, so each call rebuilds the
		// text from scratch; an empty point argument simply leaves that line out.
		msgTxt = head;
		msgTxt += "『驚愕！脱出アプリゲーム：サクラタンテイブ』\n";
		msgTxt += point;
		msgTxt += "「すっごい面白いアプリがあるって聞いたんだけど知ってる？」\n";
		msgTxt += "#サクラタンテイブ";
	}

	public void OnTwitter(string type){
		SoundManager.Instance.PlaySE (define.SoundMenuCommon, 1f);

		GameObject GAv3 = GameObject.Find ("GAv3");
		GAv3.GetComponent<AnalyticsManager>().SendShare("Twitter");

		// A type of "TOP" shares the title text at once with no image; any other value goes
		// through the ending logic and the image coroutine.
		if(type.Equals("TOP")) {

			msgTxt = "【360度探索ホラゲ】「じゃあ、たった今から、君とあたしは探偵部ってことで！」\n"; 
			msgTxt += "「驚愕！脱出アプリゲーム：サクラタンテイブ」配信中！\n";        
			msgTxt += "この物語は、必ず『あなた』が確かめてください。\n"; 
			msgTxt += "#サクラタンテイブ";

			SocialConnector.SocialConnector.Share(msgTxt, "https://bratavex.jp/detective/hp/store.php" , null);
		}
		else {
				// ED_SCENE_STAFF_ROOM_BATの場合はエンディングツイートに変更
		        if (GameData.Instance.SceneString.Equals("SCENE_STAFF_ROOM_BAT_END"))
				{
					msgTxt = "「すべて、思うまま」でクリア！\n";
					msgTxt += "『驚愕！脱出アプリゲーム：サクラタンテイブ』\n";
					msgTxt += "「すっごい面白いアプリがあるって聞いたんだけど知ってる？」\n";
					msgTxt += "#サクラタンテイブ";
				}
				else
						{
						// 達成率
						int total = 0;
							// Achievement rate: each collected ghost 1 to 13 adds 7 and ghost 14
							// adds 9, so all fourteen give 13 × 7 + 9 = 100, and only ghosts 2 and
							// 14 give 16.
							for (int i = 1; i < 15; i++)
							{
								if (GameData.Instance.GetGhostDic(i.ToString()))
								{
									if (i == 14)
									{
										total += 9;
									}
									else
									{
										total += 7;
									}
								}
							}
				             // BADEND
				             if (GameData.Instance.SceneString.Equals("SCENE_PC_ROOM_6DAY_BADEND"))
							{
								msgTxt = "「面白いから一緒にやらない？」でクリア！\n";	
								msgTxt += "『驚愕！脱出アプリゲーム：サクラタンテイブ』\n";
								msgTxt += "達成率" + total + "%！" + "\n";
								msgTxt += "「すっごい面白いアプリがあるって聞いたんだけど知ってる？」\n";
								msgTxt += "#サクラタンテイブ";
							}
							// BESTEND
							else if (GameData.Instance.SceneString.Equals("SCENE_PC_ROOM_6DAY_BESTEND"))
							{
								msgTxt = "「脱出こそがこの世の全て」でクリア！\n";
								msgTxt += "『驚愕！脱出アプリゲーム：サクラタンテイブ』\n";
								msgTxt += "達成率" + total + "%！" + "\n";
								msgTxt += "「すっごい面白いアプリがあるって聞いたんだけど知ってる？」\n";
								msgTxt += "#サクラタンテイブ";
							}

				}

		// Sharing runs as a coroutine because the image has to be loaded first; this object must
		// stay alive until it finishes, as destroying it stops the coroutine.
		StartCoroutine (Share (msgTxt, "https://bratavex.jp/detective/hp/store.php", string.Empty));
		}
	}

	/// <summary>
	/// Reads image.jpg from the APK's assets through a jar:file URL and writes its bytes to
	/// persistentDataPath, so the share plugin gets a normal file path. It then shares the text,
	/// the URL and that path.
	/// </summary>
	private IEnumerator Share(string text, string url, string streamAssetsImagePath)
	{
		// apk
			string fullPath = "jar:file://" + Application.dataPath + "/!/assets/image.jpg";

		WWW www = new WWW (fullPath);
		// Waits until the WWW request has finished so that error and bytes are ready to read.
		yield return www;
		string FilePath = Application.persistentDataPath + "/image.jpg";

		if (string.IsNullOrEmpty (www.error)) {
			System.IO.File.WriteAllBytes(FilePath, www.bytes);
		} else {
			FilePath = null;	// 画像が読めなければテキストだけシェア
		}
		// Frees the request once its bytes have been written or its error checked.
		www.Dispose ();

		//Example of sharing a message
		SocialConnector.SocialConnector.Share(text, url, FilePath);
	}

	public void OnLine(string type){
		GameObject GAv3 = GameObject.Find ("GAv3");
		GAv3.GetComponent<AnalyticsManager>().SendShare("Line");
		SoundManager.Instance.PlaySE (define.SoundMenuCommon, 1f);

		if(type.Equals("TOP")) {
		 
			msgTxt = "【360度探索ホラゲ】「じゃあ、たった今から、君とあたしは探偵部ってことで！」\n"; 
			msgTxt += "『驚愕！脱出アプリゲーム：サクラタンテイブ』配信中！この物語は、必ず『あなた』が確かめてください。\n"; 
			msgTxt += "https://bratavex.jp/detective/hp/store.php";
		}
		else {
				// ED_SCENE_STAFF_ROOM_BATの場合はエンディングツイートに変更
				if (GameData.Instance.SceneString.Equals("SCENE_STAFF_ROOM_BAT_END"))
				{
					msgTxt = "【360度探索ホラゲ】エンディング「すべて、思うまま」でクリア！\n";
					msgTxt += "『驚愕！脱出アプリゲーム：サクラタンテイブ』配信中！\n";
					msgTxt += "「すっごい面白いアプリがあるって聞いたんだけど知ってる？」\n";
					msgTxt += "https://bratavex.jp/detective/hp/store.php";
				}
				else
				{
					// 達成率
					int total = 0;
					// Same achievement-rate sum as in OnTwitter: 7 per ghost 1 to 13 and 9 for
					// ghost 14, for at most 100.
					for (int i = 1; i < 15; i++)
					{
						if (GameData.Instance.GetGhostDic(i.ToString()))
						{
							if (i == 14)
							{
								total += 9;
							}
							else
							{
								total += 7;
							}
						}
					}
					// BADEND
					if (GameData.Instance.SceneString.Equals("SCENE_PC_ROOM_6DAY_BADEND"))
					{
						msgTxt = "【360度探索ホラゲ】エンディング「面白いから一緒にやらない？」でクリア！\n";
						msgTxt += "『驚愕！脱出アプリゲーム：サクラタンテイブ』\n";
						msgTxt += "達成率" + total + "%！" + "\n";
						msgTxt += "「すっごい面白いアプリがあるって聞いたんだけど知ってる？」\n";
						msgTxt += "https://bratavex.jp/detective/hp/store.php";
					}
					// BESTEND
					else if (GameData.Instance.SceneString.Equals("SCENE_PC_ROOM_6DAY_BESTEND"))
					{
						msgTxt = "【360度探索ホラゲ】エンディング「脱出こそがこの世の全て」でクリア！\n";
						msgTxt += "『驚愕！脱出アプリゲーム：サクラタンテイブ』\n";
						msgTxt += "達成率" + total + "%！" + "\n";
						msgTxt += "「すっごい面白いアプリがあるって聞いたんだけど知ってる？」\n";
						msgTxt += "https://bratavex.jp/detective/hp/store.php";
					}
				}
		}


		// The message is UTF-8 percent-escaped so that Japanese characters and line breaks survive
		// inside the query string of the share URL.
		Application.OpenURL("http://line.naver.jp/R/msg/text/?" + WWW.EscapeURL(msgTxt, System.Text.Encoding.UTF8));
	}

	public void OnClose(){
		SoundManager.Instance.PlaySE (define.SoundMenuCommon, 1f);

		// Removes the share popup together with this script.
		Destroy(gameObject);
	}

	public void OnTitle(){
		// Hands the return to the title over to EventManager on the Manager object.
		GameObject.Find ("Manager").GetComponent<EventManager> ().LoadTitle ();

	}
}
