/*
 * Sends GET requests to the game server and hands each result back as a flat table through a
 * Receiver callback. Each public request method fills a parameter dictionary for Request, which
 * joins the server URL, the api path, the stored user_id and the escaped parameters, then starts
 * RequestCoroutine. The coroutine turns a network error or an unparsable body into status "error";
 * otherwise each top-level JSON property becomes a string entry.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

/// <summary>
/// ゲームサーバーとの通信
/// 接続先はResources/Settings/ServerUrl、結果はReceiverで返す
/// </summary>
public class Client : MonoBehaviour {

	public delegate void Receiver (IDictionary response);

	private static Client instance = null;

	/// <summary>
	/// Creates a Client on a new object that is kept across scene loads, then returns that same
	/// Client on every later call, so pending requests outlive scene changes.
	/// </summary>
	public static Client GetInstance () {
		if (instance == null) {
			GameObject obj = new GameObject ("Client");
			DontDestroyOnLoad (obj);
			instance = obj.AddComponent<Client> ();
		}
		return instance;
	}

	/// <summary>
	/// アカウント作成
	/// </summary>
	public void CreateAccount (Receiver receiver) {
		Request ("account/create", new Dictionary<string, string> (), receiver);
	}

	/// <summary>
	/// アカウント作成成功：ユーザーIDを保存
	/// </summary>
	public void CreateAccountSuccess (IDictionary response) {
		if ("OK" == (string)response ["status"]) {
			PlayerPrefs.SetString ("user_id", (string)response ["user_id"]);
			PlayerPrefs.Save ();
		} else {
			Debug.Log ("アカウント作成失敗:" + response ["status"]);
		}
	}

	/// <summary>
	/// 課金マガタマ数を送る
	/// </summary>
	public void SetMagatamaCount (string magatama, Receiver receiver) {
		Dictionary<string, string> param = new Dictionary<string, string> ();
		param.Add ("magatama", magatama);
		Request ("magatama/set", param, receiver);
	}

	/// <summary>
	/// 広告削除の購入を送る（リストア）
	/// </summary>
	public void SetClientStatusNotAd (Receiver receiver) {
		Request ("status/not_ad", new Dictionary<string, string> (), receiver);
	}

	/// <summary>
	/// Google Playの購入情報を送る
	/// </summary>
	public void CreateGooglePurchaseData (string productId, string orderId, string signature, string purchaseData, Receiver receiver) {
		Dictionary<string, string> param = new Dictionary<string, string> ();
		param.Add ("product_id", productId);
		param.Add ("order_id", orderId);
		param.Add ("signature", signature);
		param.Add ("purchase_data", purchaseData);
		Request ("purchase/google", param, receiver);
	}

	private void Request (string api, Dictionary<string, string> param, Receiver receiver) {
		// Example: server text X, api magatama/set and magatama 3 give
		// X/magatama/set?user_id=<escaped id>&magatama=3. Values are escaped, but keys are
		// appended as they are.
		string url = GetServerUrl () + api + "?user_id=" + WWW.EscapeURL (PlayerPrefs.GetString ("user_id"));
		foreach (KeyValuePair<string, string> pair in param) {
			url += "&" + pair.Key + "=" + WWW.EscapeURL (pair.Value ?? string.Empty);
		}
		StartCoroutine (RequestCoroutine (url, receiver));
	}

	private IEnumerator RequestCoroutine (string url, Receiver receiver) {
		WWW www = new WWW (url);
		yield return www;

		Hashtable response = new Hashtable ();
		if (!string.IsNullOrEmpty (www.error)) {
			Debug.Log ("通信エラー:" + url + " " + www.error);
			response ["status"] = "error";
		} else {
			try {
				// Nested objects or arrays are stored as their JSON text, and a body that is not a
				// JSON object throws into the catch below.
				foreach (KeyValuePair<string, JToken> pair in JObject.Parse (www.text)) {
					response [pair.Key] = pair.Value.ToString ();
				}
			} catch (System.Exception e) {
				Debug.Log ("レスポンスがおかしい:" + e.Message);
				response ["status"] = "error";
			}
		}
		// The receiver also runs on failure, so it must check status itself.
		if (null != receiver) {
			receiver (response);
		}
	}

	private string GetServerUrl () {
		string url = Resources.Load<TextAsset> ("Settings/ServerUrl").text.Trim ();
		return url.EndsWith ("/") ? url : url + "/";
	}
}
