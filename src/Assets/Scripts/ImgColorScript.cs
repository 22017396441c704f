/*
 * Tints the attached Image with the current scene's colorInfo HTML colour, and keeps opaque white
 * when that field is empty.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ImgColorScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
		Color color = new Color32 (255, 255, 255, 255);

		Dictionary<string, SceneData.Param> sceneDic = GameData.Instance.GetSceneDic();
		if (string.Empty != sceneDic[GameData.Instance.SceneString].colorInfo) {
			ColorUtility.TryParseHtmlString(sceneDic[GameData.Instance.SceneString].colorInfo, out color);
		}

		GetComponent<Image>().color = color;
	}

}
