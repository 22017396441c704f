/*
 * Watches the yaw of "CameraObject". The first time it lies strictly between 210 and 250 degrees,
 * the script requests and starts the back-lady-ghost event, then removes itself.
 */
using UnityEngine;

public class PortraitLadyGhost : MonoBehaviour {
	private GameObject cameraObj;
	// Use this for initialization
	void Start () {
		cameraObj = GameObject.Find("CameraObject");
	}
	
	// Update is called once per frame
	void Update () {
		if (null == cameraObj) {
			return;
		}
		if (210f < cameraObj.transform.localEulerAngles.y) {
			if(cameraObj.transform.localEulerAngles.y < 250f){
				if(GameObject.Find("Manager").GetComponent<EventManager>().SetEvent("EVENT_BACK_LADY_GHOST")){
					GameObject.Find("Manager").GetComponent<EventManager>().StartEvent();
				}
				// Destroy(this) removes only this component, whether or not SetEvent accepted, so
				// the check fires at most once.
				Destroy(this);
			}
		}
	}
}
