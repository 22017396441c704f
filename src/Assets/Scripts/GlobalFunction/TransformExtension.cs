/*
 * Extension methods that replace one or two components of a Transform's position, scale or
 * rotation and keep the rest. Each one copies the current Vector3, edits the copy and assigns it
 * back. This is needed because C# does not allow setting a field of a struct that a property
 * returns.
 */
using UnityEngine;

/// <summary>
/// Transformの指定した軸だけ変える拡張メソッド
/// </summary>
public static class TransformExtension {

	public static void SetPosition (this Transform transform, float x, float y) {
		transform.position = new Vector3 (x, y, transform.position.z);
	}

	public static void SetPositionY (this Transform transform, float y) {
		Vector3 pos = transform.position;
		pos.y = y;
		transform.position = pos;
	}

	public static void SetLocalPosition (this Transform transform, float x, float y) {
		transform.localPosition = new Vector3 (x, y, transform.localPosition.z);
	}

	public static void SetLocalPositionX (this Transform transform, float x) {
		Vector3 pos = transform.localPosition;
		pos.x = x;
		transform.localPosition = pos;
	}

	public static void SetLocalScale (this Transform transform, float x, float y) {
		transform.localScale = new Vector3 (x, y, transform.localScale.z);
	}

	public static void SetLocalScale (this Transform transform, float x, float y, float z) {
		transform.localScale = new Vector3 (x, y, z);
	}

	/// <summary>
	/// Reading eulerAngles gives Unity's own 0 to 360 decomposition of the rotation, so X and Z are
	/// written back as that decomposition and can differ in value from the angles first set.
	/// </summary>
	public static void SetEulerAnglesY (this Transform transform, float y) {
		Vector3 angles = transform.eulerAngles;
		angles.y = y;
		transform.eulerAngles = angles;
	}

	public static void SetEulerAnglesZ (this Transform transform, float z) {
		Vector3 angles = transform.eulerAngles;
		angles.z = z;
		transform.eulerAngles = angles;
	}

	public static void SetLocalEulerAnglesY (this Transform transform, float y) {
		Vector3 angles = transform.localEulerAngles;
		angles.y = y;
		transform.localEulerAngles = angles;
	}
}
