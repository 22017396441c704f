/*
 * Lets the player drag this object straight upward with the UI camera until it rises past a local
 * height of -284, then notifies LastGameScript on the parent. Drag start raycasts against this
 * object and stores the grab offset, FixedUpdate moves the object while beingDragged is set, and
 * drag end clears the flag. Moving the pointer downward cancels the drag.
 */
using UnityEngine;

public class SnakeTougueScript : MonoBehaviour
{
	private bool beingDragged;
	private new Camera camera;
	Vector3 screenPoint;
	Vector3 offset;

	float startPosY = 0;

	void OnEnable()
	{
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
		// A drag begins only when the touch hits this object's own collider.
		if (Physics.Raycast (ray, out hitInfo, Mathf.Infinity) && hitInfo.transform == transform)
		{
			beingDragged = true;
			screenPoint = GameObject.Find ("UICamera").GetComponent<Camera>().WorldToScreenPoint (transform.position);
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
		Vector3 curScreenPoint = new Vector3 (Input.mousePosition.x, Input.mousePosition.y, screenPoint.z);
		Vector3 curPosition = GameObject.Find ("UICamera").GetComponent<Camera>().ScreenToWorldPoint (curScreenPoint) + offset;
		curPosition.x = transform.position.x;
		curPosition.z = transform.position.z;
		// A pointer below the object ends the drag, so the object can only move up.
		if( curPosition.y < transform.position.y ) {
			beingDragged = false;
			return;
		}
		// Once above -284 the object no longer moves, even if the drag is still active.
		if( -284 < transform.localPosition.y ) {
			return;
		}

		transform.position = curPosition;

		// Example: at -290, a move to -280 crosses the limit, so LastGameScript is told once and
		// both gesture handlers are removed; later drags on this object are ignored.
		if ( -284 < transform.localPosition.y ) {
			transform.parent.GetComponent<LastGameScript>().SetisSnakeTougue();
			// Removing the handlers here stops new drags at once; the later removal in OnDisable
			// has no effect, because removing an absent handler from an event does nothing.
			IT_Gesture.onDraggingStartE -= OnDraggingStart;
			IT_Gesture.onDraggingEndE   -= OnDraggingEnd;
		}
	}
}
