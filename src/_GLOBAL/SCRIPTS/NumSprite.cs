/*
 * Shows a number as a row of Image objects cloned from showSprite, one per character, using the
 * inspector-assigned digit and plus sprites. Setting Value or StringValue destroys the previous
 * clones and reverses the text, so index 0 is the last character. Each clone goes under ParentObj
 * at posX - i*width, so the rightmost character sits at posX and the rest run leftward. Awake
 * builds the lookup and defaults the parent to this object; SetParentObj affects only later sets.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

public class NumSprite : MonoBehaviour {
	[SerializeField]
	private GameObject showSprite;//ベーススプライト
	[SerializeField]
	private Sprite _0;
	[SerializeField]
	private Sprite _1;
	[SerializeField]
	private Sprite _2;
	[SerializeField]
	private Sprite _3;
	[SerializeField]
	private Sprite _4;
	[SerializeField]
	private Sprite _5;
	[SerializeField]
	private Sprite _6;
	[SerializeField]
	private Sprite _7;
	[SerializeField]
	private Sprite _8;
	[SerializeField]
	private Sprite _9;
	[SerializeField]
	private Sprite _Plus;
	[SerializeField]
	private float width;//表示する画像幅
	[SerializeField]
	private float posX;//X座標
	[SerializeField]
	private float posY;//Y座標

	private int showValue;//表示させる値
	private string strShowValue;
	private GameObject[] numSpriteGird;
	/// <summary>
	/// Holds only '0'–'9' and '+'; any other character, such as the '-' of a negative Value, throws
	/// KeyNotFoundException.
	/// </summary>
	private Dictionary<char, Sprite> dicSprite;
	private GameObject ParentObj; //親オブジェクト
	
	// Use this for initialization
	void Awake () {
		dicSprite = new Dictionary<char, Sprite>();
		dicSprite.Add('0', _0);
		dicSprite.Add('1', _1);
		dicSprite.Add('2', _2);
		dicSprite.Add('3', _3);
		dicSprite.Add('4', _4);
		dicSprite.Add('5', _5);
		dicSprite.Add('6', _6);
		dicSprite.Add('7', _7);
		dicSprite.Add('8', _8);
		dicSprite.Add('9', _9);
		dicSprite.Add('+', _Plus);
		ParentObj = this.gameObject;
	}
	public void SetParentObj(GameObject obj){
		ParentObj = obj;
	}
	/// <summary>
	/// Value and StringValue share the clone array, so setting one replaces what the other drew;
	/// neither updates the other's backing field.
	/// </summary>
	public int Value { 
		get {
			return showValue;
		}
		set { 
			showValue = value;
			var strVal = value.ToString();
			// Example: Value = 123 reverses to "321", so clone 0 shows 3 at posX, clone 1 shows 2
			// at posX - width, and clone 2 shows 1 at posX - 2*width.
			var str = new string(strVal.Reverse().ToArray());
			if (numSpriteGird != null) {
				foreach ( var old in numSpriteGird ) {
					// Destroy is deferred, so old and new clones coexist until the end of the
					// frame.
					Destroy(old);
				}
			}
			numSpriteGird =  new GameObject[strVal.Length];
			for (int i = 0; i < numSpriteGird.Length; i++) {
				numSpriteGird[i] = Instantiate (showSprite, Vector3.zero, Quaternion.identity);
				numSpriteGird[i].GetComponent<Image>().sprite = dicSprite[str[i]];
				// worldPositionStays false keeps the clone's local layout relative to the new
				// parent.
				numSpriteGird[i].transform.SetParent(ParentObj.transform, false);
				numSpriteGird[i].transform.SetLocalPosition( posX - (i * width) , posY );	
				numSpriteGird[i].name = i.ToString();
			}

		}
	}
	public string StringValue { 
		get {
			return strShowValue;
		}
		set { 
			strShowValue = value;
			// A null value throws here; an empty string just clears the display.
			var str = new string(strShowValue.Reverse().ToArray());
			if (numSpriteGird != null) {
				foreach ( var old in numSpriteGird ) {
					Destroy(old);
				}
			}
			numSpriteGird =  new GameObject[strShowValue.Length];
			for (int i = 0; i < numSpriteGird.Length; i++) {
				numSpriteGird[i] = Instantiate (showSprite, Vector3.zero, Quaternion.identity);
				numSpriteGird[i].GetComponent<Image>().sprite = dicSprite[str[i]];
				numSpriteGird[i].transform.SetParent(ParentObj.transform, false);
				numSpriteGird[i].transform.SetLocalPosition( posX - (i * width) , posY );	
				numSpriteGird[i].name = i.ToString();
			}
			
		}
	}
	
}
