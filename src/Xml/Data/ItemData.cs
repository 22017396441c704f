/*
 * Asset type of item rows keyed by key. Apart from the boolean isDeleteInMatch, every field,
 * usedEventArray included, is a single string.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// アイテム情報 (Resources/Xml/Data/ItemData)
/// </summary>
public class ItemData : ScriptableObject {
	public List<Param> list = new List<Param> ();

	[System.Serializable]
	public class Param {
		public string key;
		public string name;
		public string contents;
		public string matchItem;
		public string matchedItemName;
		public string matchedEvent;
		public bool isDeleteInMatch;
		public string usedEventArray;
	}
}
