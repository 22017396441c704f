/*
 * Asset type whose rows pair an event_key with arrays of flag strings and item flag strings.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ステージセレクト用のフラグとアイテム (Resources/Xml/Data/DBGData)
/// </summary>
public class DBGData : ScriptableObject {
	public List<Param> list = new List<Param> ();

	[System.Serializable]
	public class Param {
		public string event_key;
		public string[] flg_array;
		public string[] item_flg_array;
	}
}
