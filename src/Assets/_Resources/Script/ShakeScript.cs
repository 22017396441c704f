/*
 * Shakes a UI element by jittering its RectTransform position and rotation around the pose
 * recorded by Shake, then restores that pose once the intensity decays to zero.
 */
using UnityEngine;

public class ShakeScript : MonoBehaviour {

	public float shake_decay;
	public float shake_intensity;
	private Vector3 originPosition;
	private Quaternion originRotation;

	void Update () {
		if (shake_intensity > 0){
			// Position jitters inside a sphere of radius shake_intensity, and each rotation
			// component shifts by up to ±0.2 × intensity.
			GetComponent<RectTransform>().position = originPosition + Random.insideUnitSphere * shake_intensity;
			GetComponent<RectTransform>().rotation = new Quaternion(
				originRotation.x + Random.Range (-shake_intensity,shake_intensity) * .2f,
				originRotation.y + Random.Range (-shake_intensity,shake_intensity) * .2f,
				originRotation.z + Random.Range (-shake_intensity,shake_intensity) * .2f,
				originRotation.w + Random.Range (-shake_intensity,shake_intensity) * .2f);
			// Decay is subtracted once per frame, so Shake's values of 0.2 and 0.002 last roughly
			// 100 frames, whatever the frame time.
			shake_intensity -= shake_decay;
			if (shake_intensity <= 0) {	// 揺れ終わりで元に戻す
				GetComponent<RectTransform>().position = originPosition;
				GetComponent<RectTransform>().rotation = originRotation;
			}
		}
	}

	// シェイク開始
	public void Shake () {
		// The pose is captured at the start so the shake can return exactly to it.
		originPosition = GetComponent<RectTransform>().position;
		originRotation = GetComponent<RectTransform>().rotation;
		shake_intensity = .2f;
		shake_decay = 0.002f;
	}
}
