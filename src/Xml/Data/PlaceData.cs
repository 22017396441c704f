/*
 * Asset type of map places; each row holds a key, a floor and a moveScene, all as strings.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 場所（マップ）情報 (Resources/Xml/Data/PlaceData)
/// </summary>
public class PlaceData : ScriptableObject {
	public List<Param> list = new List<Param> ();

	[System.Serializable]
	public class Param {
		public string key;
		public string floor;
		public string moveScene;
	}
}
