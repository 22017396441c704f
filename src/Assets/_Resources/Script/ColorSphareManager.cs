/*
 * Tints the renderer on this object and on each direct child with the current scene's colorInfo
 * from GameData's scene table, parsed as an HTML color string.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 色付け用のSphere(PanoramaView/ColorSphere)の管理
/// </summary>
public class ColorSphareManager : MonoBehaviour {

	/// <summary>
	/// シーンの色情報(colorInfo)で色を付ける。指定がなければ白
	/// </summary>
	public void SetColor () {
		Color color = new Color32 (255, 255, 255, 255);

		Dictionary<string, SceneData.Param> sceneDic = GameData.Instance.GetSceneDic ();
		if (string.Empty != sceneDic [GameData.Instance.SceneString].colorInfo) {
			// Example: "#FF0000" gives red, while an empty colorInfo skips parsing and keeps
			// white.
			ColorUtility.TryParseHtmlString (sceneDic [GameData.Instance.SceneString].colorInfo, out color);
		}

		SetRendererColor (transform, color);
		// Only direct children are tinted; grandchildren keep their colors.
		foreach (Transform child in transform) {
			SetRendererColor (child, color);
		}
	}

	private void SetRendererColor (Transform target, Color color) {
		Renderer renderer = target.GetComponent<Renderer> ();
		if (null != renderer) {
			renderer.material.color = color;
		}
	}
}
