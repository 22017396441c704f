/*
 * Tilt-driven pencil: each frame, the device's X acceleration moves the object along X, never
 * right of its start and with Y pinned. Once local X drops below -300, the locate-pencil event is
 * queued and started and the parent is destroyed. The space key triggers the same event directly.
 */
using UnityEngine;
using System;
using UniRx;

public class PencilScript : MonoBehaviour {
	private float startPosX;//移動開始座標
	private float startPosY;//移動開始座標

	private float speed = 30f; 

	// Use this for initialization
	void Start () {
		startPosX = this.transform.position.x;
		startPosY = this.transform.position.y;
	}
	
	// Update is called once per frame
	void Update () {
		//スペースキーでイベント発生（プレビュー用）
		if (Input.GetKeyDown ("space")) 
		{
			if(GameObject.Find("Manager").GetComponent<EventManager>().SetEvent("EVENT_LOCATE_PENCIL")){
				GameObject.Find("Manager").GetComponent<EventManager>().StartEvent();
				Destroy(transform.parent.gameObject);
			}
			return;
		}
		//ドラックでは操作不可
		Vector3 dir = Vector3.zero;

		dir.x = Input.acceleration.x;

		// Only x is set, so this clamps |x| to 1. Example: 0.5 acceleration at 60 fps moves
		// 0.5/60*30 = 0.25 units that frame.
		if (dir.sqrMagnitude > 1)

			dir.Normalize();

		dir *= Time.deltaTime;

		// Translate without a space argument moves in local space, so the direction follows the
		// object's rotation.
		transform.Translate(dir * speed);
		//X座標リセット
		if(startPosX < this.transform.position.x){
			// Any move right of the start is undone by snapping back to the start point.
			this.transform.SetPosition(startPosX, startPosY);
		}else{
			this.transform.SetPositionY(startPosY);
		}
		if (this.transform.localPosition.x < -300f) {
			if(GameObject.Find("Manager").GetComponent<EventManager>().SetEvent("EVENT_LOCATE_PENCIL")){
				GameObject.Find("Manager").GetComponent<EventManager>().StartEvent();
				Destroy(this.transform.parent.gameObject);
			}
		}
	}
}
