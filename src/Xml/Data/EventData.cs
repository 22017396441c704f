/*
 * Asset type with one row per event step; no is the only numeric field, and the rest are read as
 * text.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// イベント詳細（1行が1ステップ） (Resources/Xml/Data/EventData)
/// </summary>
public class EventData : ScriptableObject {
	public List<Param> list = new List<Param> ();

	[System.Serializable]
	public class Param {
		public string name;
		public int no;
		public string kind;
		public string content;
		public string other;
	}
}
