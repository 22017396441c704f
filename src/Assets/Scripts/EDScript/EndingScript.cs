/*
 * Runs the ending screen: Start records which ending was reached, scores the run, and fills the
 * ending name, percentage and hint labels. GameData.Instance.SceneString selects the ending, which
 * drives achievement unlocking, the ending name and one analytics flag. CalculateAchievement both
 * sums the score and fills hintDic with unmet entries, and SetAchievement reads that dictionary,
 * so scoring must come first. The title button fades out and, two seconds later, replaces this
 * object with a share panel that receives the score.
 */
using UnityEngine;
using UnityEngine.UI; 
using System.Collections.Generic;
using System;
using UniRx;

public class EndingScript : MonoBehaviour {

	/// <summary>store achievement point</summary>
	private int achievementPoint;
	/// <summary>store achievement hint</summary>
	private Dictionary<string, string> hintDic = new Dictionary<string, string>();

	#region Unity Method

	void Start () {
		this.UnLockAchievement();	// unlock achievement
		this.SetEDKindName();	// set ending name
		// Must run before SetAchievement, which picks its hint from the hintDic filled here.
		this.achievementPoint = this.CalculateAchievement();	// calculate achievement
		// analytics send
		GameObject.Find("GAv3").GetComponent<AnalyticsManager>().SendAchievementRate(achievementPoint.ToString());
		// Only a score of exactly 100 unlocks this, while SetAchievement treats any score of 100
		// or more as complete.
		if (achievementPoint == 100) GameObject.Find("GameData").GetComponent<AchievementManager>().UnLockAchievement("19");
		GameData.Instance.ClearCount++;		// count up
		GameObject.Find("GAv3").GetComponent<AnalyticsManager>().SendGameClear(); 
		// clear during daytime hours
		int hour = DateTime.Now.Hour;
		// Uses the device's local clock, so hours 9 through 16 count and 17:00 onward does not.
		if (9 <= hour && hour < 17) GameObject.Find("GameData").GetComponent<AchievementManager>().UnLockAchievement("20");
		this.SetAchievement(this.achievementPoint);			// set achievement
	}

	#endregion

	#region Function

	/// <summary>
	/// set ed kind name
	/// </summary>
	private void SetEDKindName() {
		// An unknown scene string leaves the label empty and sends no event flag.
		string edName = string.Empty;
		switch (GameData.Instance.SceneString) {
		case "SCENE_ED_CUTTER":	
			edName = "ED1 行方不明の少女";
			GameObject.Find("GAv3").GetComponent<AnalyticsManager>().SendEventFlg(19);		// analytics send
			break;
		case "SCENE_ED_ESCAPE":	
			edName = "ED2 消したい記憶";
			GameObject.Find("GAv3").GetComponent<AnalyticsManager>().SendEventFlg(20);	// analytics send
			break;
		case "SCENE_ED_FRAME_MISS":	
			edName = "ED3 叶わなかった願い";
			GameObject.Find("GAv3").GetComponent<AnalyticsManager>().SendEventFlg(21);		// analytics send
			break;
		case "SCENE_ED_FRAME_CLEAR":		
			edName = "ED4 組作品「プレイルーム」";
			GameObject.Find("GAv3").GetComponent<AnalyticsManager>().SendEventFlg(22);		// analytics send
			break;
		default:
			break;
		}
		this.transform.FindChild("EDName").GetComponent<Text>().text = edName;
	}

	/// <summary>
	/// calculate achievement
	/// </summary>
	/// <returns>achievement</returns>
	private int CalculateAchievement() {
		// Every run starts at 30 before earned points are added. Example: two set flags worth "20"
		// and "15" give 30 + 20 + 15 = 65.
		int point = 30;
		Dictionary<string, AchievementData.Param> achievementDic = GameData.Instance.GetAchievementDic();
		foreach (string key in achievementDic.Keys) {
			if (GameData.Instance.GetEventFlg(achievementDic[key].flgName)) {
				GameObject.Find("GAv3").GetComponent<AnalyticsManager>().SendAchievement(key);
				// A point string that int.Parse rejects adds nothing, but the SendAchievement call
				// for that key has already gone out.
				try {
					point += int.Parse(achievementDic[key].point);
				} catch (Exception) {
				} 
			} else {
				// Entries with an empty key or empty flag name are kept out of the hint pool.
				if (string.Empty != key && string.Empty != achievementDic[key].flgName) this.hintDic.Add(key, achievementDic[key].hint);
			}
		}
		return point;
	}

	/// <summary>
	/// set achievement point
	/// </summary>
	/// <param name="point">point</param>
	private void SetAchievement(int point) {
		this.transform.FindChild("Achievement").GetComponent<Text>().text = point.ToString() + "%";
		// set achievement hint
		if (point < 100) {
			// Copies the keys into an array so one can be chosen by index. Random.Range with ints
			// excludes the upper bound, so the index is 0 to Count - 1.
			string[] keyAry = new string[hintDic.Keys.Count];
			hintDic.Keys.CopyTo(keyAry, 0);
			int randomNum = UnityEngine.Random.Range(0, keyAry.Length);
			// The chosen key itself is appended to the fixed heading text.
			this.transform.FindChild("HintTitle").GetComponent<Text>().text = "達成への道 その" + keyAry[randomNum];
			this.transform.FindChild("Hint").GetComponent<Text>().text = this.hintDic[keyAry[randomNum]];
		} else {
			this.transform.FindChild("HintTitle").GetComponent<Text>().text = string.Empty;
			this.transform.FindChild("Hint").GetComponent<Text>().text = "プレイルームマスター\nおめでとうございます！";
		}
	}

	#endregion

	#region Event Response

	/// <summary>
	/// title response
	/// </summary>
	public void OnTitle() {
		SoundManager.Instance.PlaySE(define.SoundOpenMenu);
		// create fade
		GameObject fadeObj = Instantiate(Resources.Load<GameObject>("Prefabs/Common/PREFAB_FADE_OUT") ,Vector3.zero,Quaternion.identity);
		fadeObj.name = "FADE_OUT";
		fadeObj.transform.SetParent(GameObject.Find("UICanvas").transform,false);
		// process
		Observable.Timer(TimeSpan.FromSeconds(2)).Subscribe(_ => {
			// create share button
			GameObject shareBtnObj = Instantiate(Resources.Load<GameObject>("Prefabs/ED/PREFAB_END_SHERE") ,Vector3.zero,Quaternion.identity);
			shareBtnObj.name = "PREFAB_END_SHARE";
			shareBtnObj.transform.SetParent(GameObject.Find("UICanvas").transform,false);
			shareBtnObj.GetComponent<SNSScript>().SetPoint(this.achievementPoint);		// set achievement point
			// The ending panel is removed only after the share panel exists and has its score.
			Destroy(this.gameObject);
		});
	}

	/// <summary>
	/// diagnosis response
	/// </summary>
	public void OnDiagnosis() {
		SoundManager.Instance.PlaySE(define.SoundOpenMenu);
		// create diagnosis popup
		GameObject diagnosisObj = Instantiate(Resources.Load<GameObject>("Prefabs/ED/PREFAB_DIAGNOSIS_POP") ,Vector3.zero,Quaternion.identity);
		diagnosisObj.name = "PREFAB_DIAGNOSIS_POP";
		diagnosisObj.transform.SetParent(GameObject.Find("UICanvas").transform,false);
	}

	#endregion

	#region  Unlock function

	private void UnLockAchievement() {
		// Each of the four known ending scenes unlocks its own achievement id, and any other scene
		// string unlocks nothing.
		switch (GameData.Instance.SceneString) {
		case "SCENE_ED_CUTTER":	
			GameObject.Find("GameData").GetComponent<AchievementManager>().UnLockAchievement("13");
			break;
		case "SCENE_ED_ESCAPE":	
			GameObject.Find("GameData").GetComponent<AchievementManager>().UnLockAchievement("14");
			break;
		case "SCENE_ED_FRAME_MISS":	
			GameObject.Find("GameData").GetComponent<AchievementManager>().UnLockAchievement("15");
			break;
		case "SCENE_ED_FRAME_CLEAR":		
			GameObject.Find("GameData").GetComponent<AchievementManager>().UnLockAchievement("16");
			break;
		default:
			break;
		}
	}

	#endregion


}
