/*
 * Save popup buttons: OnSave writes the current slot through GameData and OnNo skips saving; both
 * play a sound and close the popup through UIManager.
 */
using UnityEngine;

public class SaveScript : MonoBehaviour {


	public void OnSave()
	{
		GameData.Instance.SaveSlot ();
		SoundManager.Instance.PlaySE (define.SoundOpenMenu, 1.0f);
		GameObject.Find ("UICanvas").GetComponent<UIManager>().ClosePopup(true);
	}

	public void OnNo(){
		SoundManager.Instance.PlaySE (define.SoundMenuCommon, 1.0f);
		GameObject.Find ("UICanvas").GetComponent<UIManager>().ClosePopup(true);

	}

}
