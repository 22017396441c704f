/*
 * Runs a memory game: five random colors flash one after another, and the player must press the
 * matching color buttons in the same order. SetColorQuestion builds the sequence, then
 * PlayColorAnimation resets the answer row and starts DisplayColor repeating after a delay.
 * DisplayColor flashes one color per repeat and unlocks input at the end. OnColorBtn checks each
 * press against colorDic, using colorNum as the position. A mistake restarts with a fresh
 * sequence, and five correct presses start the clear event. Playback and input share colorNum,
 * which is reset to 1 before each.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using UniRx;

public class ColorBoxScript : MonoBehaviour {

	/// <summary>
	/// Set only after the whole sequence has been shown, and OnRetry ignores presses until then.
	/// </summary>
	private bool isGameStart;
	/// <summary>show color num</summary>
	private int colorNum;
	/// <summary>store color num</summary>
	private Dictionary<int, int> colorDic = new Dictionary<int, int>();
	/// <summary>retry button</summary>
	[SerializeField]
	private GameObject BtnObj;
	/// <summary>instruction image</summary>
	[SerializeField]
	private GameObject TextImgObj;
	/// <summary>answer image</summary>
	[SerializeField]
	private GameObject AnswerObj;
	/// <summary>
	/// Gates OnColorBtn and is false during playback, after a mistake and after clearing.
	/// </summary>
	private bool isTouch;

	#region Unity Method

	void Start () {
		// set color
		if (this.SetColorQuestion()) this.PlayColorAnimation();
	}

	#endregion

	#region Function

	/// <summary>
	/// set color question
	/// </summary>
	/// <returns>true success</returns>
	private bool SetColorQuestion() {
		this.isGameStart = false;
		this.colorDic.Clear();
		for (int i = 1; i < 6; i++) {
			// Random.Range with ints excludes 6, so each color is 1 to 5, and repeats are allowed,
			// e.g. 3, 3, 1, 5, 2.
			int ran = UnityEngine.Random.Range(1,6);
			this.colorDic.Add(i, ran);
		}
		return true;
	}

	/// <summary>
	/// play color animation
	/// </summary>
	private void PlayColorAnimation() {
		// hide color
		for (int i = 1; i < 6; i++) {
			GameObject color = AnswerObj.transform.FindChild(i.ToString()).gameObject;
			SetAtlasSprite.SetSprite(color, "Event/StaffRoomAtlas2", "colorgame_012");
		}
		AnswerObj.SetActive(false);
		SetAtlasSprite.SetSprite(this.TextImgObj, "Event/StaffRoomAtlas2", "colorgame_07");
		SoundManager.Instance.PlaySE("26", 1);
		this.colorNum = 1;
		// AddTo(this) drops the pending timer if this object is destroyed before the 4 seconds
		// pass.
		Observable.Timer(TimeSpan.FromSeconds(4)).Subscribe(_ =>{this.InvokeRepeating("DisplayColor", 0.3f, 0.3f);}).AddTo(this);
	}


	/// <summary>
	/// display color
	/// </summary>
	private void DisplayColor() {
		SetAtlasSprite.SetSprite(this.TextImgObj, "Event/StaffRoomAtlas2", "colorgame_08");
		SoundManager.Instance.PlaySE("26", 1);
		// Example: a tick with colorNum 1 shows position 1 after 0.1 s and moves colorNum to 2,
		// and the next tick hides it and shows position 2. After position 5 the value is 6, so
		// this branch hides the last color and stops the repeats.
		if (this.colorNum > 5) {
			this.CancelInvoke();
			this.transform.FindChild("Color/" + this.colorDic[5].ToString()).GetComponent<Image>().enabled = false;
			this.AnswerController();
			this.isGameStart = true;
			this.isTouch = true;
			return;
		}
		// Position 0 has no entry, so the first tick hides nothing. When neighbouring positions
		// share a color, the same image is hidden and shown again 0.1 s later, so the repeat is
		// visible.
		if (this.colorDic.ContainsKey(this.colorNum - 1)) this.transform.FindChild("Color/" + this.colorDic[this.colorNum - 1].ToString()).GetComponent<Image>().enabled = false;
		// display next color
		Observable.Timer(TimeSpan.FromSeconds(0.1)).Subscribe(_ => {
			this.transform.FindChild("Color/" + this.colorDic[this.colorNum].ToString()).GetComponent<Image>().enabled = true;
			// Advances inside the delayed callback, 0.1 s into each 0.3 s repeat, so the next tick
			// already sees the new value.
			this.colorNum++;
		}).AddTo(this);
	}	

	/// <summary>
	/// answer controller
	/// </summary>
	private void AnswerController() {
		BtnObj.SetActive(true);
		AnswerObj.SetActive(true);
		SetAtlasSprite.SetSprite(this.TextImgObj, "Event/StaffRoomAtlas2", "colorgame_07");
		SoundManager.Instance.PlaySE("26", 1);
		// Turns colorNum from a playback position into the position the next press must match.
		this.colorNum = 1;
	}

	/// <summary>
	/// color button response
	/// </summary>
	/// <param name="btnNo">button num</param>
	public void OnColorBtn(int btnNo) {
		if (!this.isTouch) return;
		// not correct
		if (this.colorDic[this.colorNum] != btnNo) {	
			this.isTouch = false;
			BtnObj.SetActive(false);
			SetAtlasSprite.SetSprite(this.TextImgObj, "Event/StaffRoomAtlas2", "colorgame_09");
			SoundManager.Instance.PlaySE("28", 1);
			GameObject answerObj = AnswerObj.transform.FindChild(this.colorNum.ToString()).gameObject;
			SetAtlasSprite.SetSprite(answerObj, "Event/StaffRoomAtlas2", "colorgame_013");		
			// SetColorQuestion clears isGameStart, so retry stays blocked while the new sequence
			// replays.
			if (SetColorQuestion())	Observable.Timer(TimeSpan.FromSeconds(2)).Subscribe(_ => this.PlayColorAnimation()).AddTo(this);
		} else {
			//correct
			SoundManager.Instance.PlaySE("27", 1);
			GameObject answerObj = AnswerObj.transform.FindChild(this.colorNum.ToString()).gameObject;
			SetAtlasSprite.SetSprite(answerObj, "Event/StaffRoomAtlas2", "colorgame_011");	

			// The fifth correct press ends the game, while earlier correct presses only advance
			// the position.
			if (this.colorNum == 5) {			// clear
				this.isTouch = false;
				SetAtlasSprite.SetSprite(this.TextImgObj, "Event/StaffRoomAtlas2", "colorgame_010");
				Observable.Timer(TimeSpan.FromSeconds(2)).Subscribe(_ => {
					if (GameObject.Find("Manager").GetComponent<EventManager>().SetEvent("PREFAB_COLOR_BOX_CLEAR")) GameObject.Find("Manager").GetComponent<EventManager>().StartEvent();
					Destroy(this.gameObject);
				});
			} else this.colorNum++;
		}
	}

	#endregion

	#region  Event Response

	/// <summary>
	/// candy clear response
	/// </summary>
	public void OnCandyClear() {
		SoundManager.Instance.PlaySE(define.SoundMenuCommon, 1);
		// When GetAllMagatama returns fewer than 5, the reduce event opens instead of the hint
		// popup.
		if (GameData.Instance.GetAllMagatama() < 5) {
			if (GameObject.Find("Manager").GetComponent<EventManager>().SetEvent("PREFAB_REDUCE_MAGATAMA")) GameObject.Find("Manager").GetComponent<EventManager>().StartEvent();
		} else {
			if (GameObject.Find("Manager").GetComponent<EventManager>().SetEvent("PREFAB_COLOR_BOX_HINT_POP")) GameObject.Find("Manager").GetComponent<EventManager>().StartEvent();			
		}
	}

	/// <summary>
	/// close popup response
	/// </summary>
	public void OnClose() {
		SoundManager.Instance.PlaySE(define.SoundMenuCommon, 1);
		GameObject.Find("Manager").GetComponent<EventManager>().EndEvent(string.Empty, string.Empty);
		Destroy(this.gameObject);
	}

	/// <summary>
	/// retry response
	/// </summary>
	public void OnRetry() {
		if (!this.isGameStart) return;
		SoundManager.Instance.PlaySE("26", 1);
		BtnObj.SetActive(false);
		if (SetColorQuestion())	this.PlayColorAnimation();
	}

	#endregion
}
