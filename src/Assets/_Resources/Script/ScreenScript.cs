/*
 * Lets the player drag this object straight down with the UI camera to trigger the key-pickup
 * event. On IT_Gesture drag start, a raycast against this object decides whether a drag begins and
 * records the grab offset. FixedUpdate then moves the object each physics step while beingDragged
 * is set, and drag end clears the flag. Dragging upward cancels the drag; once the object passes a
 * local height of -25, EVENT_GET_KEY starts and the parent object is destroyed.
 */
using UnityEngine;

public class ScreenScript : MonoBehaviour
{
	private bool beingDragged;
	private new Camera camera;
	Vector3 screenPoint;
	Vector3 offset;

	float startPosY = 0;

	void OnEnable()
	{
		// Handlers are attached in OnEnable and removed in OnDisable so that a disabled or
		// destroyed object no longer receives global gesture events.
		IT_Gesture.onDraggingStartE += OnDraggingStart;
		IT_Gesture.onDraggingEndE +=OnDraggingEnd;
	}
	void OnDisable()
	{
		IT_Gesture.onDraggingStartE -= OnDraggingStart;
		IT_Gesture.onDraggingEndE -=OnDraggingEnd;
	}
	void Start()
	{
		startPosY = transform.position.y;

	}
	void OnDraggingStart( DragInfo dragInfo )//Called whenever a dragging gesture is detected.
	{
		Ray ray = GameObject.Find ("UICamera").GetComponent<Camera>().ScreenPointToRay( dragInfo.pos );

		RaycastHit hitInfo;
		// A drag begins only when it starts on this object's collider; drags elsewhere leave it
		// untouched.
		if (Physics.Raycast (ray, out hitInfo, Mathf.Infinity) && hitInfo.transform == transform)
		{

			beingDragged = true;
			screenPoint = GameObject.Find ("UICamera").GetComponent<Camera>().WorldToScreenPoint (transform.position);
			// The offset between the object and the touch point keeps the grab point under the
			// finger, so the object does not jump to centre itself on the pointer.
			offset = transform.position - GameObject.Find ("UICamera").GetComponent<Camera>().ScreenToWorldPoint (new Vector3 (Input.mousePosition.x, Input.mousePosition.y, screenPoint.z));

		}
	}

	void OnDraggingEnd( DragInfo dragInfo )//Called when dragging gesture ends
	{

		beingDragged = false;

	}

	void FixedUpdate()
	{
		if( beingDragged )
			DragObject();


	}

	void DragObject()
	{
		// While touch input is locked the drag stays active, but the object does not move.
		if( GameData.Instance.CanTouchFlg == false ) {
			return;
		}

		Vector3 curScreenPoint = new Vector3 (Input.mousePosition.x, Input.mousePosition.y, screenPoint.z);
		Vector3 curPosition = GameObject.Find ("UICamera").GetComponent<Camera>().ScreenToWorldPoint (curScreenPoint) + offset;
		// Only y follows the pointer; x and z stay fixed.
		curPosition.x = transform.position.x;
		curPosition.z = transform.position.z;

		// Moving the pointer above the current position ends the drag, so the object can only
		// travel downward.
		if(transform.position.y < curPosition.y) {
			beingDragged = false;
			return;
		}

		transform.position = curPosition;
		if (transform.localPosition.y < -25.0f) {

			// The parent is destroyed only if the event was accepted; otherwise the object stays
			// below the threshold and the check repeats on the next step.
			if (GameObject.Find("Manager").GetComponent<EventManager>().SetEvent("EVENT_GET_KEY"))
			{
				GameObject.Find("Manager").GetComponent<EventManager>().StartEvent();

				Destroy (transform.parent.gameObject);
			}

		}
	}


}
