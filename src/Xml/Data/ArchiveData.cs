/*
 * Asset type listing archive entries, each identified only by its key string.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 資料情報 (Resources/Xml/Data/ArchiveData)
/// </summary>
public class ArchiveData : ScriptableObject {
	public List<Param> list = new List<Param> ();

	[System.Serializable]
	public class Param {
		public string key;
	}
}
