/*
 * Drives the textures on the child polygons of the inner panorama sphere. SetInSphare reads the
 * current scene's inner sprite number from GameData. It either shows that texture on each child
 * through SphareTextureView or hides the children at once. The other methods fade the children out
 * through the same views, or give each child's material a shader loaded from Resources/Shader.
 */
using UnityEngine;

/// <summary>
/// 内側のSphere(PanoramaView/InSphere)の管理
/// 子のポリゴンがSphareTextureViewを持つ
/// </summary>
public class InSphareManager : MonoBehaviour {

	/// <summary>
	/// シーンの内側テクスチャを表示（指定がなければ消す）
	/// </summary>
	public void SetInSphare () {
		int sceneNo = 0;
		// A value that does not parse, or that is zero or negative, means the scene has no inner
		// texture, and the children are hidden.
		if (int.TryParse (GameData.Instance.GetSceneInSpriteNo (), out sceneNo) && 0 < sceneNo) {
			SetTextureEvent (sceneNo.ToString ());
		} else {
			NotAllActiveTextureImmediately ();
		}
	}

	/// <summary>
	/// 指定番号のテクスチャを表示
	/// </summary>
	public void SetTextureEvent (string no) {
		int sceneNo = 0;
		if (!int.TryParse (no, out sceneNo)) {
			Debug.LogError ("InSphareの番号おかしい:" + no);
			return;
		}
		foreach (Transform child in transform) {
			SphareTextureView view = child.GetComponent<SphareTextureView> ();
			if (null != view) {
				view.InitAlpha ();
				view.ChangeSceneTextureImmediate (sceneNo);
			}
		}
	}

	/// <summary>
	/// テクスチャをフェードで消す
	/// </summary>
	public void NotAllActiveTexture () {
		foreach (Transform child in transform) {
			SphareTextureView view = child.GetComponent<SphareTextureView> ();
			if (null != view) {
				view.StartInSphareFadeOut ();
			}
		}
	}

	/// <summary>
	/// テクスチャをすぐに消す
	/// </summary>
	public void NotAllActiveTextureImmediately () {
		foreach (Transform child in transform) {
			Renderer renderer = child.GetComponent<Renderer> ();
			if (null != renderer) {
				// Only the first material's alpha is set to 0. The objects stay active, and
				// nothing fades.
				Material[] materials = renderer.materials;
				Color color = materials [0].color;
				color.a = 0;
				materials [0].color = color;
			}
		}
	}

	// ホラー演出用のシェーダーに変える
	public void ChangeShaderClassRoomGhost () {
		ChangeShader ("ClassRoomGhost");
	}

	public void ChangeShaderLibraryHand () {
		ChangeShader ("LibraryHand");
	}

	public void ChangeShaderSakuraHorror () {
		ChangeShader ("SakuraHorror");
	}

	public void ChangeShaderLockerHorror () {
		ChangeShader ("LockerHorror");
	}

	private void ChangeShader (string shaderName) {
		// The shader is loaded once and set on the material of each direct child's renderer;
		// grandchildren are left unchanged.
		Shader shader = Resources.Load<Shader> ("Shader/" + shaderName);
		foreach (Transform child in transform) {
			Renderer renderer = child.GetComponent<Renderer> ();
			if (null != renderer) {
				renderer.material.shader = shader;
			}
		}
	}
}
