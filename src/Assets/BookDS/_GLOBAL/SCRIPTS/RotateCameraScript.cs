/*
 * Spins this object about Y from horizontal drags. OnDragging sets an angular speed from the drag
 * delta, and Update applies and decays it each frame, so the view coasts to a stop. Drags are
 * ignored while the event sprite is shown or touch is disallowed, and each accepted drag resets
 * the event manager's stopSec.
 */
using UnityEngine;
using UnityEngine.UI;

public class RotateCameraScript : MonoBehaviour {
	[SerializeField]
	private Image eventSprite;
	[SerializeField]
	private EventManager eventManager;

	/// <summary>
	/// Degrees of yaw added per frame; set by drags and decayed in Update.
	/// </summary>
	private float orbitSpeedY;
	private bool isGhost = false;

	public float rotYSpeedModifier = -0.04f;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		float y = this.transform.rotation.eulerAngles.y;
		// Rebuilds the rotation from yaw alone, so any pitch or roll on this transform is
		// discarded every frame.
		Quaternion rot = Quaternion.Euler(0, y, 0) * Quaternion.Euler(0, orbitSpeedY, 0);
		this.transform.rotation = rot;
		// Multiplies by 1 - 3*deltaTime: at 60 fps that is 0.95 per frame, leaving about 5% of the
		// speed after one second.
		orbitSpeedY *= 1f - Time.deltaTime * 3;
	}

	/// <summary>
	/// Subscribing here and unsubscribing in OnDisable stops the static gesture event from reaching
	/// a disabled instance; the speed restarts at zero on each enable.
	/// </summary>
	void OnEnable(){
		IT_Gesture.onDraggingE += OnDragging;
		orbitSpeedY = 0f;
	}
	
	void OnDisable(){
		IT_Gesture.onDraggingE -= OnDragging;
	}

	void OnDragging(DragInfo dragInfo){
		if (eventSprite.enabled) {
			return;
		}
		if (!GameData.Instance.CanTouchFlg) {
			return;
		}
		eventManager.stopSec = 0;
		// Mouse drags with index 1 go to OnMFDragging, which is empty, so they do not rotate.
		if (dragInfo.isMouse && dragInfo.index == 1) {
			OnMFDragging(dragInfo);
		} else {
			// Example: a 100-pixel rightward delta times the default -0.04 gives -4 degrees of yaw
			// per frame.
			orbitSpeedY = dragInfo.delta.x *  rotYSpeedModifier;
		}
	
	}
	void OnMFDragging(DragInfo dragInfo){

	}

	//手
	private void DisplayHand(){
			// A spin faster than 5 degrees per frame in either direction sets FLG_COMMON_HAND.
			// With a 20% chance it spawns the hand prefab once, and isGhost then blocks further
			// spawns. The negative-direction hand is mirrored by a 180-degree Y rotation.
			if (!isGhost && 5 < orbitSpeedY) {
				GameData.Instance.SetEventFlg("FLG_COMMON_HAND");
				if (Random.Range (0.0f, 1.0f) < 0.2f) {
					isGhost = true;
					var obj = Instantiate (Resources.Load ("Prefabs/Common/PREFAB_HAND") as GameObject, Vector3.zero, Quaternion.identity);
					obj.transform.SetParent (GameObject.Find ("UICanvas").transform, false);
					obj.name = "PREFAB_HAND";
				}
				//手２
			} else if (!isGhost && orbitSpeedY < -5) {
				GameData.Instance.SetEventFlg("FLG_COMMON_HAND");
				if (Random.Range (0.0f, 1.0f) < 0.2f) {
					isGhost = true;
					var obj = Instantiate (Resources.Load ("Prefabs/Common/PREFAB_HAND") as GameObject, Vector3.zero, Quaternion.identity);
					obj.transform.SetParent (GameObject.Find ("UICanvas").transform, false);
					obj.name = "PREFAB_HAND";
					obj.transform.SetEulerAnglesY (180f);
				}
			}
	}
}
