/*
 * Holds the white room for 10 seconds, then sets the next scene string, fades to black under
 * UICanvas and plays a sound. Two seconds after that it reloads the game scene, which reads the
 * stored scene string.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System;

public class WhiteRoomScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
		Observable.Timer(TimeSpan.FromSeconds(10.0f)).Subscribe(_ =>{
			GameData.Instance.SceneString = "SCENE_LIBRARY_4DAY_NIGHT_SEACH";
			GameObject obj = (GameObject)Instantiate (Resources.Load("Prefabs/Common/PREFAB_FADE_OUT"), Vector3.zero, Quaternion.identity);
			obj.name = "BLACK_IN";
			obj.transform.SetParent(GameObject.Find("UICanvas").transform, false);
			SoundManager.Instance.PlaySE ("14", 1f);
			MovePlace();
		});
	}

	/// <summary>
	/// 次のシーンに移行する。
	/// </summary>
	void MovePlace (){
		Observable.Timer(TimeSpan.FromSeconds(2.0f)).Subscribe(_ =>{
			MoveScene (GameData.Instance.SceneString);
		});
	}

	/// <summary>
	/// シーンの移行
	/// </summary>
	/// <param name="sceneName">シーンの名前.</param>
	void MoveScene (string sceneName)
	{// シーンの遷移
		// The game scene is loaded only after the scene string has been stored, so the string is
		// already in place when that scene starts.
		GameData.Instance.SceneString = sceneName;
		GlobalObject.LoadLevelWithString (define.SceneNameGame, define.SceneOptGame);
	}
}
