/*
 * One entry in the hint list. Setting No fills in its title and its locked or opened look, and
 * tapping forwards the key to HintScript on the hint popup to open the hint or offer to unlock it.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;

public class HintTitleScript : MonoBehaviour {
	[SerializeField]
	private GameObject TitleObj;
	[SerializeField]
	private GameObject MagatamaCountObj;
	[SerializeField]
	private GameObject BackObj;	
	[SerializeField]
	private GameObject IconObj;

	private string no;
	public string No {
		get { return no; } 
		set { no = value;
			DisplayInfo();}
	}

	public void DisplayInfo() {
		TitleObj.GetComponent<Text>().text = GameData.Instance.GetHintTitle(No);
		SetHintInfo();

	}

	public void SetHintInfo() {
		// Release is checked by object name, which HintScript sets to the key, while the other
		// lookups use no.
		if (GameData.Instance.IsHintRelease(transform.name)) {
			MagatamaCountObj.SetActive(false);
			IconObj.SetActive(false);
			// Opened entries hide the cost and icon, and the closed branch does not show them
			// again.
			SetAtlasSprite.SetSprite(BackObj, "UI/UIAtlas1", "button_hint_open");
		} else {
			MagatamaCountObj.GetComponent<Text>().text = "×" + GameData.Instance.GetHintMagatama(no).ToUpper();
			SetAtlasSprite.SetSprite(BackObj, "UI/UIAtlas1", "button_hint_closed");
		}
	}

	public void OnBtn() {
		SoundManager.Instance.PlaySE(define.SoundMenuCommon, 1.0f);
		if (GameData.Instance.IsHintRelease(no)) {
			GameObject.Find("UICanvas/HintPop").GetComponent<HintScript>().DisplayHintContents(no);
		} else {
			GameObject.Find("UICanvas/HintPop").GetComponent<HintScript>().DisplayMagatamaConfirmationPop(no);
		}
	}

}
