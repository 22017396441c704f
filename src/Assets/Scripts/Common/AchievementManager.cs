/*
 * Maps the keys "1" to "20" to achievement ids and, through Unity's Social API, reports unlocks or
 * opens the achievements UI, signing the local user in first when needed. Start must fill the
 * dictionary before UnLockAchievement is called, and both public actions go through SignIn so they
 * run only once the user is authenticated.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class AchievementManager : MonoBehaviour {

	/// <summary>
	/// Filled only in Start; a key outside "1" to "20" makes the lookup in UnLockAchievement throw
	/// KeyNotFoundException.
	/// </summary>
	Dictionary<string, string> achievementDic = new Dictionary<string,string>(); 

	// Use this for initialization
	void Start () {
		achievementDic.Add("1","ACHIEVEMENT_ID_1");
		achievementDic.Add("2","ACHIEVEMENT_ID_2");
		achievementDic.Add("3","ACHIEVEMENT_ID_3");
		achievementDic.Add("4","ACHIEVEMENT_ID_4");
		achievementDic.Add("5","ACHIEVEMENT_ID_5");
		achievementDic.Add("6","ACHIEVEMENT_ID_6");
		achievementDic.Add("7","ACHIEVEMENT_ID_7");
		achievementDic.Add("8","ACHIEVEMENT_ID_8");
		achievementDic.Add("9","ACHIEVEMENT_ID_9");
		achievementDic.Add("10","ACHIEVEMENT_ID_10");
		achievementDic.Add("11","ACHIEVEMENT_ID_11");
		achievementDic.Add("12","ACHIEVEMENT_ID_12");
		achievementDic.Add("13","ACHIEVEMENT_ID_13");
		achievementDic.Add("14","ACHIEVEMENT_ID_14");
		achievementDic.Add("15","ACHIEVEMENT_ID_15");
		achievementDic.Add("16","ACHIEVEMENT_ID_16");
		achievementDic.Add("17","ACHIEVEMENT_ID_17");
		achievementDic.Add("18","ACHIEVEMENT_ID_18");
		achievementDic.Add("19","ACHIEVEMENT_ID_19");
		achievementDic.Add("20","ACHIEVEMENT_ID_20");
	}

	public void Init()
	{
		Social.localUser.Authenticate((bool success) => Debug.Log("SignIn:" + success));
	}

	public bool CheckSignIn()
	{
		return Social.localUser.authenticated;
	}

	public void ShowAchievements()
	{
		SignIn(() => Social.ShowAchievementsUI());
	}

	public void UnLockAchievement(string no)
	{
		// A progress of 100 reports the achievement as fully complete; the id lookup sits inside
		// the lambda, so it runs only after sign-in has succeeded.
		SignIn(() => Social.ReportProgress(achievementDic[no], 100, (bool success) => Debug.Log("Achievement " + no + ":" + success)));
	}

	void SignIn(System.Action then)
	{
		// When authentication fails the action is dropped without any message or retry.
		if (CheckSignIn()) then();
		else Social.localUser.Authenticate((bool success) => { if (success) then(); });
	}

}
