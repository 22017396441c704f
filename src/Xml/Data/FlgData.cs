/*
 * Asset type listing flag keys, one string per row.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// フラグ情報 (Resources/Xml/Data/FlgData)
/// </summary>
public class FlgData : ScriptableObject {
	public List<Param> list = new List<Param> ();

	[System.Serializable]
	public class Param {
		public string key;
	}
}
