/*
 * Yes/no popup for hanging and removing pictures in frames. One of SetPicture, RemovePicture,
 * RemoeveFrame or SetBigFramePicture writes the question into the Text child, and OnSelect reports
 * the answer. Picture names come from mapping four item ids to Japanese names, both for the
 * picture already in a slot (the GameData picture dictionary) and for the item being placed
 * (GameData.SetItem). The caller must assign func before a button is pressed, since OnSelect
 * invokes it and then destroys the popup.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class SetPicturePopupScript : MonoBehaviour {

    /// <summary>
    /// Callback that receives true for yes and false for no.
    /// </summary>
    public delegate void funcDelegate(bool isYes);
    public funcDelegate func;

    void Start()
	{
    }

	public void SetPicture()
	{
        string tempStr = string.Empty;
		Dictionary< string,string > pictureDic = GameData.Instance.GetPictureDic();
		
		// An empty entry means frame 1 holds no picture, so the remove line is left out and only
		// the hang question is asked.
		if (string.Empty != pictureDic ["1"])
		{
			if (pictureDic["1"].Equals ("item_picture_portrait")) {
				tempStr = "肖像画";
			} 
			else if (pictureDic["1"].Equals ("item_picture_dogroom")) {
				tempStr = "イヌの絵";
			} 
			else if (pictureDic["1"].Equals ("item_picture_crucifixion")) {
				tempStr = "磔(はりつけ)の絵";
			}
			else if (pictureDic["1"].Equals ("item_picture_playroom")) {
				tempStr = "プレイルームの絵";
			} 

			// With an unknown item id the name is left out, but the "remove" suffix is still
			// added.
			tempStr += "を外して\n";
		}
		
		// The picture to hang is the item currently set in GameData; an unknown id yields only the
		// question suffix.
		if (GameData.Instance.SetItem.Equals ("item_picture_portrait")) {
			tempStr += "肖像画";
		} 
		else if (GameData.Instance.SetItem.Equals ("item_picture_dogroom"))
		{
			tempStr += "イヌの絵";
		}
		else if (GameData.Instance.SetItem.Equals ("item_picture_crucifixion"))
		{
			tempStr += "磔(はりつけ)の絵";
		}
		else if (GameData.Instance.SetItem.Equals ("item_picture_playroom"))
		{
			tempStr += "プレイルームの絵";
		}

        tempStr += "を飾りますか？";

        transform.FindChild("Text").GetComponent<Text>().text = tempStr;
    }

	public void RemovePicture(string no)
	{
		 string tempStr = string.Empty;
		 Dictionary< string,string > pictureDic = GameData.Instance.GetPictureDic();
		 // The slot key is passed as a string, for example "2"; an empty slot produces the
		 // question with no picture name.
		 if (string.Empty != pictureDic [no])
		 {
			if (pictureDic[no].Equals ("item_picture_portrait")) {
				tempStr = "肖像画";
			} 
			else if (pictureDic[no].Equals ("item_picture_dogroom")) {
				tempStr = "イヌの絵";
			} 
			 else if (pictureDic[no].Equals ("item_picture_crucifixion")) {
				 tempStr = "磔(はりつけ)の絵";
			 }
			 else if (pictureDic[no].Equals ("item_picture_playroom")) {
				 tempStr = "プレイルームの絵";
			 }
		 }

		transform.FindChild("Text").GetComponent<Text>().text = tempStr + "を\n外しますか？";
	}

	public void RemoeveFrame()
	{
		transform.FindChild("Text").GetComponent<Text>().text = "額縁を外しますか？";
	}

	public void OnSelect(bool isYes)
	{
		if (isYes) {
			SoundManager.Instance.PlaySE (define.SoundOpenMenu, 1.0f);
		}
		else {
			SoundManager.Instance.PlaySE (define.SoundMenuCommon, 1.0f);
		}

		// The callback runs before Destroy, so it can still use this popup during the call.
		func( isYes );
		Destroy( gameObject );
	}

	public void SetBigFramePicture(string no)
	{
		string tempStr = string.Empty;
		Dictionary< string,string > pictureDic = GameData.Instance.GetPictureDic();
		// An occupied slot yields a "remove X and" line; an empty slot adds only a newline, so the
		// rest of the text keeps the same line layout.
		if (string.Empty != pictureDic [no])
		{
			if (pictureDic[no].Equals ("item_picture_portrait")) {
				tempStr = "肖像画";
			} 
			else if (pictureDic[no].Equals ("item_picture_dogroom")) {
				tempStr = "イヌの絵";
			} 
			else if (pictureDic[no].Equals ("item_picture_crucifixion")) {
				tempStr = "磔(はりつけ)の絵";
			}
			else if (pictureDic[no].Equals ("item_picture_playroom")) {
				tempStr = "プレイルームの絵";
			} 
				
			tempStr += "を外して\n";
		}
		else
		{
			tempStr += "\n";
		}

		string imagename = string.Empty;
		// Slot numbers 1 to 4 select the symbol sprite shown in the Mark image; any other value
		// leaves the name empty.
		if (no.Equals("1")) {
			imagename = "symbol_spade";
		}
		else if (no.Equals("2")) {
			imagename = "symbol_diamond";
		}
		else if (no.Equals("3")) {
			imagename = "symbol_triangle";
		}
		else if (no.Equals("4")) {
			imagename = "symbol_playroom";
		}

		// The Mark image is enabled here, so the symbol appears only in this form of the popup.
		transform.FindChild("Mark").GetComponent<Image>().enabled = true;
		SetAtlasSprite.SetSprite ( transform.FindChild("Mark").gameObject,"Event/ExhibitionIIAtlas2",imagename, true );
		tempStr += "          に\n";

		if (GameData.Instance.SetItem.Equals ("item_picture_portrait")) {
			tempStr += "肖像画";
		} 
		else if (GameData.Instance.SetItem.Equals ("item_picture_dogroom"))
		{
			tempStr += "イヌの絵";
		}
		else if (GameData.Instance.SetItem.Equals ("item_picture_crucifixion"))
		{
			tempStr += "磔(はりつけ)の絵";
		}
		else if (GameData.Instance.SetItem.Equals ("item_picture_playroom"))
		{
			tempStr += "プレイルームの絵";
		}

        tempStr += "を飾りますか？";

        transform.FindChild("Text").GetComponent<Text>().text = tempStr;
    }

}
