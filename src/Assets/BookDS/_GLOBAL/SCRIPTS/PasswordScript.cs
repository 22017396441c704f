/*
 * Numeric keypad for a PC login: OnKey appends digits to numText, and OnEnter compares it with a
 * fixed code. A match hides the message and hint and starts the login-success event. A miss shows
 * an error sprite and the hint, then either clears the input after two seconds (if the hint story
 * was seen) or starts the hint story event.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System;

public class PasswordScript : MonoBehaviour {
	[SerializeField]
	private GameObject InputObj;
	[SerializeField]
	private GameObject MsgObj;
	[SerializeField]
	private GameObject PassHintObj;
	
	/// <summary>
	/// False while a result or event is pending; every public handler, including OnClose, returns
	/// at once in that state.
	/// </summary>
	private bool isGame = true;

	private string numText = string.Empty;

	// Use this for initialization
	void Start () {
		Color myColor = new Color32(255,255,255,255);
		GameObject.Find("Manager").GetComponent<EventManager>().EventCanvas.transform.FindChild("Image").GetComponent<UnityEngine.UI.Image>().color = myColor;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	//ボタン処理
	public void OnKey(string keyKind){
		if (!isGame) {
			return;
		}
		SoundManager.Instance.PlaySE("34", 1f);
		int num = 0;
		// Non-digit keys are dropped, though the key sound has already played.
		if (!int.TryParse (keyKind, out num)) {
			return;
		}
		
		// Caps input at 10 characters: at length 9 one more digit is accepted, and at 10 further
		// keys are ignored.
		if (9 < numText.Length) {
			return;
		}

		numText += keyKind;
		InputObj.GetComponent<Text>().text = numText;
	}
	//Enterボタン処理
	public void OnEnter(){
		if (!isGame) {
			return;
		}
		SoundManager.Instance.PlaySE("34", 1f);
		if ("910" == numText) {
			MsgObj.SetActive(false);
			PassHintObj.SetActive(false);
			// Input stays locked from here on; the panel is destroyed only when SetEvent accepts.
			isGame = false;
			if(GameObject.Find("Manager").GetComponent<EventManager>().SetEvent("EVENT_SUCCESS_PC_LOGIN")){
				GameObject.Find("Manager").GetComponent<EventManager>().StartEvent();
				Destroy(gameObject);
			}
		} else {
			isGame = false;
			SetAtlasSprite.SetSprite(MsgObj, "Event/PCRoomAtlas2", "computer_05", false);
			PassHintObj.SetActive(true);
			//ヒントのストーリーを既に見ている場合
			if(GameData.Instance.GetEventFlg("FLG_5DAY_PC_PASS_HINT_STORY")){
				Observable.Timer (TimeSpan.FromSeconds (2.0))//2秒経過後に入力をリセットする
		          .Subscribe (_ => {
						numText = string.Empty;
						InputObj.GetComponent<Text>().text = numText;
						isGame = true;
						SetAtlasSprite.SetSprite(MsgObj, "Event/PCRoomAtlas2", "computer_04", false);
					});	
				
			}else{
				// isGame is not reset in this branch, so the keypad stays locked while the hint
				// story event runs.
				if(GameObject.Find("Manager").GetComponent<EventManager>().SetEvent("EVENT_PC_LOGIN")){
					GameObject.Find("Manager").GetComponent<EventManager>().StartEvent();
					
				}
			}
		}
	}
	public void OnClose(){
		if (!isGame) {
			return;
		}
		SoundManager.Instance.PlaySE(define.SoundMenuCommon, 1f);
		GameObject.Find("Manager").GetComponent<EventManager>().EndEvent(string.Empty, string.Empty);
		Destroy(gameObject);
	}
}
