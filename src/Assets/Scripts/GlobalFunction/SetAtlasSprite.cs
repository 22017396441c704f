/*
 * Loads every sprite under Sprites/<atlasName> and gives the object's Image the first sprite whose
 * name matches exactly, optionally at native size. It returns false when nothing matches or when
 * the object has no Image.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// アトラス(Sprites/以下)からスプライトを探してImageに設定する
/// </summary>
public class SetAtlasSprite {

	/// <summary>
	/// 見つかればtrue（見つからなければ次のアトラスを試す）
	/// </summary>
	public static bool SetSprite (GameObject obj, string atlasName, string spriteName, bool isNativeSize = false) {
		Sprite[] sprites = Resources.LoadAll<Sprite> ("Sprites/" + atlasName);
		foreach (Sprite sprite in sprites) {
			if (sprite.name.Equals (spriteName)) {
				Image image = obj.GetComponent<Image> ();
				if (null == image) {
					Debug.LogError ("Imageない:" + obj.name);
					return false;
				}
				image.sprite = sprite;
				if (isNativeSize) {
					image.SetNativeSize ();
				}
				return true;
			}
		}
		return false;
	}
}
