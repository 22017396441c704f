/*
 * Reads and writes SaveData as JSON under the persistent data path, with one file for the current
 * game and another for the save slot. Loading a missing or unreadable file gives null for the slot
 * but a fresh SaveData for the game. Saving serialises GameData.Instance.savedata to the chosen
 * file, and does nothing when GameData.Instance or its savedata is null.
 */
using System;
using System.IO;
using UnityEngine;
using Newtonsoft.Json;

/// <summary>
/// セーブデータの読み書き（GameDataオブジェクトに付ける）
/// 今のゲームとセーブスロットをJSONで保存する
/// </summary>
public class SaveDataManager : MonoBehaviour {

	private const string GameFileName = "savedata.json";
	private const string SlotFileName = "savedata_slot.json";

	/// <summary>
	/// Replace makes Json.NET build fresh collections, instead of adding saved entries onto the
	/// ones the SaveData initializers create.
	/// </summary>
	private static JsonSerializerSettings settings = new JsonSerializerSettings {
		ObjectCreationHandling = ObjectCreationHandling.Replace
	};

	private string GetPath (bool isSlot) {
		return Path.Combine (Application.persistentDataPath, isSlot ? SlotFileName : GameFileName);
	}

	/// <summary>
	/// 読み込み
	/// スロットに保存がなければnull、今のゲームがなければ新しいデータ
	/// </summary>
	public SaveData LoadData (bool isSlot) {
		string path = GetPath (isSlot);
		SaveData data = null;
		if (File.Exists (path)) {
			try {
				data = JsonConvert.DeserializeObject<SaveData> (File.ReadAllText (path), settings);
			} catch (Exception e) {
				Debug.LogError ("セーブデータ読めない:" + path + " " + e.Message);
			}
		}
		if (null == data && !isSlot) {
			data = new SaveData ();
		}
		return data;
	}

	/// <summary>
	/// 保存
	/// </summary>
	public void SaveData (bool isSlot) {
		if (null == GameData.Instance || null == GameData.Instance.savedata) {
			return;
		}
		Directory.CreateDirectory (Application.persistentDataPath);
		File.WriteAllText (GetPath (isSlot), JsonConvert.SerializeObject (GameData.Instance.savedata, Formatting.Indented));
	}
}
