/*
 * Sends game telemetry to Google Analytics through a GoogleAnalyticsV3 component that Start finds
 * on the same GameObject. Each public Send method builds one hit with a fixed category and action,
 * a label taken from or built from its argument, and an event value of 1. SendScene sends a screen
 * view instead of an event. The Send methods that log return early when the component is missing,
 * so calls made before Start, or on an object without it, are ignored without error.
 */
using UnityEngine;

public class AnalyticsManager : MonoBehaviour {

	/// <summary>
	/// Stays null until Start runs, and remains null if the GameObject has no GoogleAnalyticsV3
	/// component.
	/// </summary>
	GoogleAnalyticsV3 analytics;

	// Use this for initialization
	void Start () {
		analytics = gameObject.GetComponent<GoogleAnalyticsV3>();
	}

	//動画広告配信イベント
	public void SendAdsPlay(string kind)
	{
		if(null == analytics)
		{
			return;
		}

		// Any kind other than "Hint" or "Header" leaves the label empty, yet the event is still
		// logged; a null kind throws at the Equals call.
		string action = string.Empty;

		if(kind.Equals("Hint"))
		{
			action = "Hint Ads";
		}else if(kind.Equals("Header"))
		{
			action = "Header Ads";
		}
		analytics.LogEvent(new EventHitBuilder().
				SetEventCategory("MovieAds").
				SetEventAction("PlayAds").
				SetEventLabel(action).
				SetEventValue(1));
	}

	//ヒント閲覧イベント
	public void SendMagatamaEvent(string select_no)
	{
		if(null == analytics)
		{
			return;
		}

		analytics.LogEvent(new EventHitBuilder().
		                   	SetEventCategory("Hint").
		                   	SetEventAction("Release").
		                   	SetEventLabel("No:" + select_no).
		                   	SetEventValue(1));
	}

	//イベント達成イベント
	public void SendEventFlg(int no)
	{
		if(null == analytics)
		{
			return;
		}
		// Turns the event flag number into a readable label, e.g. 8 becomes
		// "8_EVENT_2DAY_GET_KEY"; numbers outside 0 to 29 keep the empty label and the event is
		// still sent.
		string targetNo = string.Empty;
		if(no == 0)
		{
			targetNo = "0_EVENT_1DAY_END_INTRO_STORY";
		}else if(no == 1)
		{
			targetNo = "1_EVENT_1DAY_GET_SCHOOLBOOK";
		}else if(no == 2)
		{
			targetNo = "2_EVENT_1DAY_GET_HANDKERCHIEF";
		}else if(no == 3)
		{
			targetNo = "3_EVENT_1DAY_GET_PENCIL";
		}else if(no == 4)
		{
			targetNo = "4_EVENT_1DAY_SEARCHED_SAKURA_ITEM";
		}else if(no == 5)
		{
			targetNo = "5_EVENT_1DAY_GET_DUMMY_NECKLACE";
		}else if(no == 6)
		{
			targetNo = "6_EVENT_1DAY_GET_SAKURA_NECKLACE";
		}else if(no == 7)
		{
			targetNo = "7_EVENT_2DAY_ANSWER_DAILY";
		}else if(no == 8)
		{
			targetNo = "8_EVENT_2DAY_GET_KEY";
		}else if(no == 9)
		{
			targetNo = "9_EVENT_2DAY_GET_RULER";
		}else if(no == 10)
		{
			targetNo = "10_EVENT_2DAY_GET_SEATCHART";
		}else if(no == 11)
		{
			targetNo = "11_EVENT_2DAY_OPEN_LOCKER";
		}else if(no == 12)
		{
			targetNo = "12_EVENT_3DAY_JADGE_BOOK";
		}else if(no == 13)
		{
			targetNo = "13_EVENT_3DAY_GET_LIBRARY_FILE";
		}else if(no == 14)
		{
			targetNo = "14_EVENT_3DAY_END_BOOK_SORT";
		}else if(no == 15)
		{
			targetNo = "15_EVENT_4DAY_TALK_LIBRARY_BOY";
		}else if(no == 16)
		{
			targetNo = "16_EVENT_4DAY_CLEAR_WATER_QUESTION";
		}else if(no == 17)
		{
			targetNo = "17_EVENT_4DAY_GET_STAFFROOM_KEY";
		}else if(no == 18)
		{
			targetNo = "18_EVENT_4DAY_OPEN_NUMBER_KEY";
		}else if(no == 19)
		{
			targetNo = "19_EVENT_4DAY_GET_LOST_ARTICLE_KEY";
		}else if(no == 20)
		{
			targetNo = "20_EVENT_4DAY_SET_TIME";
		}else if(no == 21)
		{
			targetNo = "21_EVENT_4DAY_PUT_CHOCO";
		}else if(no == 22)
		{
			targetNo = "22_EVENT_5DAY_GET_USB";
		}else if(no == 23)
		{
			targetNo = "23_EVENT_5DAY_GET_LIBRARY_CARD";
		}else if(no == 24)
		{
			targetNo = "24_EVENT_5DAY_SUCCESS_LOGIN";
		}else if(no == 25)
		{
			targetNo = "25_EVENT_5DAY_TEL_AKIHO";
		}else if(no == 26)
		{
			targetNo = "26_EVENT_5DAY_CLEAR_PC_PUZZLE";
		}else if(no == 27)
		{
			targetNo = "27_EVENT_ED1_BROKEN_END";
		}else if(no == 28)
		{
			targetNo = "28_EVENT_ED2_BAD_END";
		}else if(no == 29)
		{
			targetNo = "29_EVENT_ED3_BEST_END";
		}


		analytics.LogEvent(new EventHitBuilder().
		                   	SetEventCategory("Event").
		                   	SetEventAction("Clear").
		                   	SetEventLabel(targetNo).
		                   	SetEventValue(1));
	}

	/// <summary>
	/// Has an empty body and sends nothing.
	/// </summary>
	public void SendGameCenterAchievement(string no)
	{
	}

	public void SendAchievementRate(string point)
	{
		if(null == analytics) return;

		// The label gets a percent sign appended, so a point of "75" is sent as "75%".
		analytics.LogEvent(new EventHitBuilder().
		                   	SetEventCategory("AchievementRate").
		                   	SetEventAction("Rate").
		                   	SetEventLabel(point + "%").
		                   	SetEventValue(1));
	}

	//アチーブメント解除イベント
	public void SendAchievement(string no)
	{
		if(null == analytics) return;
		analytics.LogEvent(new EventHitBuilder().
		                   	SetEventCategory("Achievement").
		                   	SetEventAction("Clear").
		                   	SetEventLabel("No:" + no).
		                   	SetEventValue(1));
	}


	//ゲームクリアイベント
	public void SendGameClear()
	{
		if(null == analytics) return;
		// The label is the current clear count from GameData as text, so the count travels in the
		// label while the event value stays 1.
		analytics.LogEvent(new EventHitBuilder().
		                   SetEventCategory("GameClear").
		                   SetEventAction("ClearCount").
		                   SetEventLabel(GameData.Instance.ClearCount.ToString()).
		                   SetEventValue(1));
	}


	//ＳＮＳ共有イベント
	public void SendShare(string sns){
		if(null == analytics) return;

		analytics.LogEvent(new EventHitBuilder().
		                   	SetEventCategory("SNS").
		                   	SetEventAction("Share").
		                   	SetEventLabel(sns).
		                   	SetEventValue(1));
	}


	//各シーンイベント(追加)
	public void SendScene(string scene){
		if(null == analytics) return;

		// Uses LogScreen with an AppViewHitBuilder, so this records a screen view rather than an
		// event.
		analytics.LogScreen(new AppViewHitBuilder().
		                    SetScreenName(scene));
	}

	public void SendReview(string review){
		if(null == analytics) return;

		// The review argument is sent unchanged as the label under the Review category.
		analytics.LogEvent(new EventHitBuilder().
		                   	SetEventCategory("Review").
		                   	SetEventAction("Star").
		                   	SetEventLabel(review).
		                   	SetEventValue(1));
	}


}
