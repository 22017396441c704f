/*
 * Asset type with one row per scene. no and fov are integers, and cameraRotate and bgmVol are
 * floats. colorInfo is read by ColorSphareManager as an HTML color string, where empty means
 * white.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// シーン情報 (Resources/Xml/Data/SceneData)
/// </summary>
public class SceneData : ScriptableObject {
	public List<Param> list = new List<Param> ();

	[System.Serializable]
	public class Param {
		public string key;
		public int no;
		public int fov;
		public string spriteInfo;
		public string inSpriteInfo;
		public float cameraRotate;
		public string touchPrefabName;
		public string eventPrefabFolder;
		public string bgmName;
		public float bgmVol;
		public string roomName;
		public string colorInfo;
		public string conditionFlg;
		public string eventKey;
		public string backgroundEventkey;
	}
}
