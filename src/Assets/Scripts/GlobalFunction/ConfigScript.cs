/*
 * Backs the settings panel: three ON/OFF toggle pairs mirror the BGM, sound effect and vibration
 * flags in GameData, and a label shows the stored user id. A top button opens a confirm popup that
 * fades out and loads the top scene. Start copies the stored flags onto the toggles while isStart
 * is still true, so toggle callbacks fired by that setup play no click sound, and then clears it.
 * OnClose and the top button behave differently depending on whether the active scene is the top
 * scene.
 */
using UnityEngine;
using System;
using System.Linq;
using UnityEngine.UI;
using UniRx;
using DG.Tweening;

public class ConfigScript : MonoBehaviour {

	/// <summary>toggle group bgm</summary>
	[SerializeField]
	private ToggleGroup toggleGroupBGM;
	/// <summary>toggle group se</summary>
	[SerializeField]
	private ToggleGroup toggleGroupSE;
	/// <summary>toggle group vibrate</summary>
	[SerializeField]
	private ToggleGroup toggleGroupVIBRATE;	
	/// <summary>top popup</summary>
	[SerializeField]
	private GameObject TopPopObj;	
	/// <summary>top button</summary>
	[SerializeField]
	private GameObject TopObj;
	/// <summary>is initiallize toggle</summary>
	private bool isStart = true;

	#region  Unity Method

	void Start () {
		// set bgm toggle
		if (GameData.Instance.IsBGM) {
			this.transform.FindChild("BGM/ON").GetComponent<Toggle>().isOn = true;
			this.transform.FindChild("BGM/OFF").GetComponent<Toggle>().isOn = false;
		} else {
			this.transform.FindChild("BGM/ON").GetComponent<Toggle>().isOn = false;
			this.transform.FindChild("BGM/OFF").GetComponent<Toggle>().isOn = true;
		}

		// set se toggle
		if (GameData.Instance.IsSE) {
			this.transform.FindChild("SE/ON").GetComponent<Toggle>().isOn = true;
			this.transform.FindChild("SE/OFF").GetComponent<Toggle>().isOn = false;
		} else {
			this.transform.FindChild("SE/ON").GetComponent<Toggle>().isOn = false;
			this.transform.FindChild("SE/OFF").GetComponent<Toggle>().isOn = true;
		}

		// set vibrate toggle
		if (GameData.Instance.IsVIBRATE) {
			this.transform.FindChild("VIBRATE/ON").GetComponent<Toggle>().isOn = true;
			this.transform.FindChild("VIBRATE/OFF").GetComponent<Toggle>().isOn = false;
		} else {
			this.transform.FindChild("VIBRATE/ON").GetComponent<Toggle>().isOn = false;
			this.transform.FindChild("VIBRATE/OFF").GetComponent<Toggle>().isOn = true;
		}

		// set user id
		SetUserID();

		// display animation
		this.isStart = false;
		this.DisplayTopBtnAnimation();
	}

	#endregion

	#region  Event Response

	/// <summary>
	/// kind selects which group is read. Any other value changes nothing but still plays the click
	/// sound once isStart is false.
	/// </summary>
	public void OnToggleClick(string kind) {

		// judge click
		if ("BGM" == kind) {
			// The active toggle's object name decides the setting: exactly ON turns it on and any
			// other name turns it off. First() throws if the group has no active toggle.
			string bgmString = this.toggleGroupBGM.ActiveToggles().First().name;
			if ("ON" == bgmString) {
				GameData.Instance.IsBGM = true;
				// Only BGM takes effect at once, by starting or stopping playback, while SE and
				// vibration just update the stored flags.
				SoundManager.Instance.PlayBGM("stop");
			} else {
				GameData.Instance.IsBGM = false;
				SoundManager.Instance.StopBGM();
			}			
		} else if ("SE" == kind) {
			string seString = this.toggleGroupSE.ActiveToggles().First().name;
			if ("ON" == seString) GameData.Instance.IsSE = true;
			else GameData.Instance.IsSE = false;
		} else if ("VIBRATE" == kind) {
			string vibrateString = this.toggleGroupVIBRATE.ActiveToggles().First().name;
			if ("ON" == vibrateString) GameData.Instance.IsVIBRATE = true;
			else GameData.Instance.IsVIBRATE = false;
		}

		// play se
		if (!this.isStart) SoundManager.Instance.PlaySE(define.SoundMenuCommon);
	}

		
	/// <summary>
	/// top button response
	/// </summary>
	public void OnTop() {
		SoundManager.Instance.PlaySE(define.SoundOpenMenu);
		this.DisplayTopPopBtnAnimation();
	}

	/// <summary>
	/// top popup button response
	/// </summary>
	/// <param name="isYes">yes button?</param> 
	public void OnInTopPopup(bool isYes) {

		if (isYes) {
			SoundManager.Instance.PlaySE(define.SoundOpenMenu);

			// create dummy
			GameObject dummyObj = Instantiate(Resources.Load<GameObject>("Prefabs/Common/DUMMY") ,Vector3.zero,Quaternion.identity);
			dummyObj.name = "DUMMY";
			dummyObj.transform.SetParent(GameObject.Find("UICanvas").transform,false);

			// fade process
			GameObject fadeObj = Instantiate(Resources.Load<GameObject>("Prefabs/Common/PREFAB_FADE_OUT") ,Vector3.zero,Quaternion.identity);
			fadeObj.name = "FADE_OUT";
			fadeObj.transform.SetParent(GameObject.Find("UICanvas").transform,false);
			// Waits two seconds so the fade can play before UndisplayNative and the top scene
			// load.
			Observable.Timer(TimeSpan.FromSeconds(2)).Subscribe(_ =>{
				GameObject.Find("GameData").GetComponent<AdfrikunScript>().UndisplayNative();
				GlobalObject.LoadLevelWithString(define.SceneNameTop,define.SceneOptGame);
			});

		} else {
			SoundManager.Instance.PlaySE(define.SoundMenuCommon);
			// undisplay top popup
			this.TopPopObj.SetActive(false);
		}

	}	

	/// <summary>
	/// close popup response
	/// </summary>
	public void OnClose() {

		// In the top scene the panel plays the sound and destroys itself. Elsewhere, closing is
		// handed to UIManager.ClosePopup(true) and no sound is played here.
		if (define.SceneNameTop == UnityEngine.SceneManagement.SceneManager.GetActiveScene().name) {
			// close
			SoundManager.Instance.PlaySE(define.SoundMenuCommon);
			Destroy(this.gameObject);
		} else {
			GameObject.Find("UICanvas").GetComponent<UIManager>().ClosePopup(true);
		}
	}

	#endregion

	#region Function

	/// <summary>
	/// set user id
	/// </summary>
	private void SetUserID() {
		// Shows an empty label when PlayerPrefs has no user_id key.
		if (PlayerPrefs.HasKey("user_id")) {
			this.transform.FindChild("UserID").GetComponent<Text>().text = PlayerPrefs.GetString("user_id");
		} else {
			this.transform.FindChild("UserID").GetComponent<Text>().text = string.Empty;
		}	
	}


	/// <summary>
	/// display top button animation
	/// </summary>
	private void DisplayTopBtnAnimation() {
		// set initially position
		this.TopObj.transform.SetLocalPositionX(360);
		// In the top scene the button stays at x = 360, and elsewhere it slides to x = 0 over 0.2
		// s.
		if (define.SceneNameTop != UnityEngine.SceneManagement.SceneManager.GetActiveScene().name) this.TopObj.transform.DOLocalMoveX(0,0.2f);
	}

	/// <summary>
	/// display top pop button animation
	/// </summary>
	private void DisplayTopPopBtnAnimation() {
		// set initially position
		this.TopPopObj.transform.FindChild("NO").SetLocalPositionX(500);
		// Both buttons start 500 units out on opposite sides and slide to ±132 over 0.2 s.
		// Positions are reset each time, so reopening the popup replays the slide.
		this.TopPopObj.transform.FindChild("YES").SetLocalPositionX(-500);
		// display popup
		TopPopObj.SetActive(true);
		this.TopPopObj.transform.FindChild("NO").transform.DOLocalMoveX(132,0.2f);
		this.TopPopObj.transform.FindChild("YES").transform.DOLocalMoveX(-132,0.2f);
	}
	#endregion

}
