using System;
using UnityEngine;

using UniRx;

#if UNITY_EDITOR
using UnityEditor;
#endif

public class SphareTextureView : MonoBehaviour {
	[SerializeField]
	private string prefabNo;
	[SerializeField]
	private Shader materialShader;

	private bool isAlpha = false;
	private bool isInSphareAlpha = false;
	float fadeSpeed = 10.0f; // 色が変化していくスピード

	void Update () {

		if (isAlpha) {
			Material[] materials = GetComponent<Renderer>().materials;
			Color	color  = materials[1].color;

			if( FloatFormat( color.a,2 ) == 0.00f) {
				Debug.Log("END");
				isAlpha = false;
				return;
			}

			color.a = 0;
			materials[1].color = Color.Lerp(materials[1].color, color, fadeSpeed * Time.deltaTime);
		}
		else if (isInSphareAlpha) {
			Material[] materials = GetComponent<Renderer>().materials;
			Color	color  = materials[0].color;

			if( FloatFormat( color.a,2 ) == 0.00f) {
				isInSphareAlpha = false;
				return;
			}
		
			color.a = 0;
			materials[0].color = Color.Lerp(materials[0].color, color, fadeSpeed * Time.deltaTime);
		}
	}

	public void SetSceneTexture()
	{
		int sceneNo = 0;
		if (!int.TryParse (GameData.Instance.GetSceneSpriteNo (), out sceneNo)) {
			UnityEngine.Debug.LogError ("背景テクスチャのシーンナンバーがおかしい");
			return;
		}

		for (int i = sceneNo; 0 < i; i--) {
			string path = "Background/" + GameData.Instance.GetNowPlaceKey () + "/" + i.ToString () + "/" + prefabNo + "_" + i.ToString ();

			if (null != Resources.Load (path)) {
				GetComponent<Renderer> ().material.mainTexture = Resources.Load (path) as Texture;
				break;
			}
		}
	}

	public void ChangeSceneTextureImmediate(int sceneNo)
	{
		string path = "Background/" + GameData.Instance.GetNowPlaceKey () + "/" + sceneNo.ToString () + "/" + prefabNo + "_" + sceneNo.ToString ();

		if (null != Resources.Load (path)) {
			GetComponent<Renderer> ().material.mainTexture = Resources.Load (path) as Texture;
		}
	}
		

	public bool ChangeSceneTextureFade(int sceneNo)
	{
		Debug.Log ("ChangeSceneTextureFade");

		string path = "Background/" + GameData.Instance.GetNowPlaceKey () + "/" + sceneNo.ToString () + "/" + prefabNo + "_" + sceneNo.ToString ();

		if (null != Resources.Load (path)) {

			Material[] materials = GetComponent<Renderer> ().materials;
			
			if( materials [0].mainTexture.name.Equals( prefabNo + "_" + sceneNo.ToString ())) {
				return false;
			}

			Material topMaterial = materials [0];
			Material[] list = { new Material (materialShader), topMaterial };
			list [0].color = topMaterial.color;
			list [0].mainTexture = Resources.Load (path) as Texture;
			GetComponent<Renderer> ().materials = list;
		}
		return true;
	}

	private float FloatFormat (float number, int n)
	{
		double temp = Math.Pow (10.0, n);
		return (float)(Math.Round (number * temp) / temp);
	}

	public void StartInSphareFadeOut()
	{
		isInSphareAlpha = true;
	}

	public void InitAlpha()
	{
		Material[] materials = GetComponent<Renderer>().materials;

		materials [0].color = new Color (1, 1, 1, 1);
	}

}
