/*
 * Runs the boot sequence. After 1 s it initialises the AchievementManager on the GameData object,
 * and after 2 s it spawns a fade-out, then loads the game scene with define.SceneOptTop 0.5 s
 * later.
 */
using UnityEngine;
using DG.Tweening;
using UniRx;
using System;

public class TopManager : MonoBehaviour {

    // Use this for initialization
    void Start () {
		Observable.Timer(TimeSpan.FromSeconds(1.0f)).Subscribe( _ => {
			 SetGameCeenter();
		});

		Observable.Timer(TimeSpan.FromSeconds(2.0f)).Subscribe( _ => {
			 FadeOut();
		});
    }

	public void SetGameCeenter () {
		GameObject.Find("GameData").GetComponent<AchievementManager>().Init();
	}

	private void FadeOut()
	{
		var FadeObj = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Common/PREFAB_FADE_OUT"), Vector3.zero, Quaternion.identity);
		FadeObj.name = "FADE_OUT";
		FadeObj.transform.SetParent(GameObject.Find("UICanvas").transform, false);

		// The scene load lands 2.5 s after Start, half a second into the fade.
		Observable.Timer(TimeSpan.FromSeconds(0.5f)).Subscribe( _ => {
			 TransformGameScene();
		});
    }

	private void TransformGameScene()
	{
        GlobalObject.LoadLevelWithString(define.SceneNameGame, define.SceneOptTop);
	}
}
