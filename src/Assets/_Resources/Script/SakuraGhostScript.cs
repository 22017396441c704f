using UnityEngine;

public class SakuraGhostScript : MonoBehaviour {

	GameObject CameraObj;
	float angleY;

	// Use this for initialization
	void Start () {
	
		CameraObj = GameObject.Find ("CameraObject");

		angleY = CameraObj.transform.eulerAngles.y;
	}
	
	// Update is called once per frame
	void Update () {
	
		if (angleY + 20 < CameraObj.transform.eulerAngles.y
			|| CameraObj.transform.eulerAngles.y < angleY - 20) {

			//強制終了
			if (GameObject.Find("Manager").GetComponent<EventManager>().SetEvent("EVENT_SAKURA_ANIM"))
			{
				GameObject.Find("Manager").GetComponent<EventManager>().StartEvent();
			}

			Destroy (gameObject);
		}
	}
}
