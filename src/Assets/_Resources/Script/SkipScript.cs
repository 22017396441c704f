/*
 * Skip button that fades out on SpecialCanvas, resets all game data and sets the first warehouse
 * scene. Two seconds later it loads the game scene with the new-game option.
 */
using UnityEngine;
using System;

using UniRx;

public class SkipScript : MonoBehaviour {

	public void OnSkip()
	{
		SoundManager.Instance.PlaySE (define.SoundOpenMenu, 1.0f);

		GameObject FadeOut = Instantiate(Resources.Load<GameObject>("Prefabs/Common/PREFAB_FADE_OUT"), new Vector3(0f,0f,0f), Quaternion.identity);
		FadeOut.name = "FADE_OUT";
		FadeOut.transform.SetParent(GameObject.Find ("SpecialCanvas").transform, false);

		GameData.Instance.InitAllData();
		GameData.Instance.SceneString = "SCENE_WAREHOUSE_FIRST";

		// The two-second timer gives the fade-out time to play before the scene loads.
		Observable
		.Timer (TimeSpan.FromSeconds (2.0f))
		.Subscribe (_ => {
			GlobalObject.LoadLevelWithString( define.SceneNameGame, define.SceneOptNewGame );
		});
	}
}
