using UnityEngine;

public class SakuraGhostScript : MonoBehaviour {

	GameObject CameraObj;
	float angleY;

	// Use this for initialization
	void Start () {
	
		// Throws in Start if no CameraObject is in the scene.
		CameraObj = GameObject.Find ("CameraObject");

		// The yaw at spawn is the reference; turning more than 20 degrees away from it ends this
		// object.
		angleY = CameraObj.transform.eulerAngles.y;
	}
	
	// Update is called once per frame
	void Update () {
	
		// 0度/360度をまたいでも回した角度で見る
		if (20 < Mathf.Abs (Mathf.DeltaAngle (angleY, CameraObj.transform.eulerAngles.y))) {

			//強制終了
			if (GameObject.Find("Manager").GetComponent<EventManager>().SetEvent("EVENT_SAKURA_ANIM"))
			{
				GameObject.Find("Manager").GetComponent<EventManager>().StartEvent();
			}

			// Destroyed even when SetEvent refuses the event, so the check only ever fires once.
			Destroy (gameObject);
		}
	}
}
