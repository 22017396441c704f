/*
 * Asset type with one Param per achievement row; every field is kept as text, including no and
 * point.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 実績情報 (Resources/Xml/Data/AchievementData)
/// </summary>
public class AchievementData : ScriptableObject {
	public List<Param> list = new List<Param> ();

	[System.Serializable]
	public class Param {
		public string no;
		public string flgName;
		public string point;
		public string hint;
	}
}
