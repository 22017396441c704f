/*
 * Lets a ruler be dragged along X only: a drag that starts on any collider under the UI camera
 * makes FixedUpdate follow the mouse, keeping the grab offset and pinning y and z. Reaching the
 * right or left limit ends the drag and advances process. The sequence left, right, left starts
 * the library-card event once.
 */
using UnityEngine;
using UniRx;

public class RulerScript : MonoBehaviour {
	private bool beingDragged;
	private Camera camera;
	private Vector3 screenPoint;
	private Vector3 offset;

	private int process = 0;//左から始めたか、右から始めたか、
	private bool isEnd = false;

	void OnEnable () {
		IT_Gesture.onDraggingStartE += OnDraggingStart;
		IT_Gesture.onDraggingEndE += OnDraggingEnd;
	}
	
	void OnDisable () {
		IT_Gesture.onDraggingStartE -= OnDraggingStart;
		IT_Gesture.onDraggingEndE -= OnDraggingEnd;
	}
	// Use this for initialization
	void Start () {
	}

	void OnDraggingStart(DragInfo dragInfo){
		Ray ray = GameObject.Find("UICamera").GetComponent<Camera>().ScreenPointToRay(dragInfo.pos);
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit, Mathf.Infinity)) {//ゴーストオブジェクトか物に当たったら
			beingDragged = true;
			screenPoint = GameObject.Find("UICamera").GetComponent<Camera>().WorldToScreenPoint(gameObject.transform.position);
			// offset is the gap between the object and the pointer's world point at the object's
			// screen depth, so the ruler does not jump to the cursor.
			offset = gameObject.transform.position - GameObject.Find("UICamera").GetComponent<Camera>().ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z));
		}
	}
	void OnDraggingEnd(DragInfo dragInfo){
		beingDragged = false;
	}

	void FixedUpdate(){
		if(beingDragged){
			DragObject();
		}
	}

	void DragObject(){
		if (!GameData.Instance.CanTouchFlg) {
			return;
		}
		if (isEnd) {
			return;
		}
		var curScreenPoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z);
        //移動時で決まるカーソル位置取得
		Vector3 curPosition = GameObject.Find("UICamera").GetComponent<Camera>().ScreenToWorldPoint(curScreenPoint) + offset;
		curPosition.y = this.transform.position.y;
		curPosition.z = this.transform.position.z;

		// Past either limit the ruler is not moved and the drag ends, so the player must grab it
		// again.
		if (20f < curPosition.x) {
			beingDragged = false;
			// Example: process goes 0 to 1 at the left limit, then 1 to 2 at the right limit; a
			// right hit at 0 or 2 changes nothing.
			if( process == 1 ){
				process = 2;
			}
		} else if (curPosition.x < -26f) {
			beingDragged = false;
			if( process == 0 ){
				process = 1;
			}else if( process == 2 ){
				// isEnd is set only when SetEvent accepts, so a refused event can be retried with
				// another swipe to the left.
				if(GameObject.Find("Manager").GetComponent<EventManager>().SetEvent("EVENT_GET_LIBRARY_CARD")){
					isEnd = true;
					GameObject.Find("Manager").GetComponent<EventManager>().StartEvent();
				}
			}
		}else{
			this.transform.position = curPosition;
		}
	}

}
