/*
 * Keeps one GameObject alive across scene loads, so its StringParam carries a value into the next
 * scene: LoadLevelWithString stores the parameter on the lazily created instance before it asks
 * SceneManager to load the scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// シーンをまたいで値を渡すためのオブジェクト
/// </summary>
public class GlobalObject : MonoBehaviour {

	/// シーンロード時のオプション（初回起動時は空）
	public string StringParam = string.Empty;

	private static GlobalObject instance = null;

	public static GlobalObject getInstance () {
		if (instance == null) {
			GameObject obj = new GameObject ("GlobalObject");
			DontDestroyOnLoad (obj);
			instance = obj.AddComponent<GlobalObject> ();
		}
		return instance;
	}

	/// <summary>
	/// オプションを渡してシーンをロード
	/// </summary>
	public static void LoadLevelWithString (string sceneName, string param) {
		getInstance ().StringParam = param;
		SceneManager.LoadScene (sceneName);
	}
}
