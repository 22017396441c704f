/*
 * Asset type of hint rows. no, magatamaCount and place are text, and each hint is tied to a scene
 * array and to condition flag names.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ヒント情報 (Resources/Xml/Data/HintData)
/// </summary>
public class HintData : ScriptableObject {
	public List<Param> list = new List<Param> ();

	[System.Serializable]
	public class Param {
		public string no;
		public string title;
		public string content;
		public string magatamaCount;
		public string place;
		public string[] sceneArray;
		public string conditionFlg;
		public string conditionFlgInNothing;
	}
}
