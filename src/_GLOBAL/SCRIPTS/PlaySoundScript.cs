/*
 * Private helpers that either play a sound effect and stop the BGM, or only stop the BGM, logging
 * "Stop BGM" each time.
 */
using UnityEngine;

public class PlaySoundScript : MonoBehaviour {

	private void PlaySE(string seName){
		SoundManager.Instance.PlaySE(seName, 1f);
		Debug.Log("Stop BGM");
		SoundManager.Instance.StopBGM();
	}

	private void StopRoomBGM(){
		Debug.Log("Stop BGM");
		SoundManager.Instance.StopBGM();
	}

}
