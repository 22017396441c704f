/*
 * Asset type of named text rows, each tied to an array of scene keys and to condition flag names.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// テキスト・タッチオブジェクト情報 (Resources/Xml/Data/EventNameData)
/// </summary>
public class EventNameData : ScriptableObject {
	public List<Param> list = new List<Param> ();

	[System.Serializable]
	public class Param {
		public string name;
		public string contexts;
		public string[] sceneArray;
		public string conditionFlg;
		public string conditionFlgInNothing;
	}
}
