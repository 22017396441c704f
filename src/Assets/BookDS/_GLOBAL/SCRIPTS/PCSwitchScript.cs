/*
 * Hold-to-activate switch: while the pointer is down, Update invokes onLongPress and adds 0.1 to
 * the Timer image fill each time intervalAction has elapsed. When the fill reaches 1,
 * "EVENT_PC_ON" is queued and started and the parent object is destroyed. Releasing clears pressed
 * and empties the fill.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PCSwitchScript : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
	[SerializeField]
	private GameObject Timer;

	public bool pressed { get; private set; }
	public bool callEventFirstPress;
	public UnityEvent onLongPress = new UnityEvent();
	public float intervalAction = 0.001f;
	
	private float nextTime;
	
	void Update () {
		// Uses unscaled realtimeSinceStartup, so the hold advances even at time scale 0. With the
		// 0.001 s default, the check passes about once per frame, so roughly ten frames of holding
		// fill the gauge.
		if ( pressed && nextTime < Time.realtimeSinceStartup ) {
			onLongPress.Invoke();
			nextTime = Time.realtimeSinceStartup + intervalAction;
			Timer.GetComponent<Image>().fillAmount += 0.1f;
			if( 1f <= Timer.GetComponent<Image>().fillAmount ) {
				if(GameObject.Find("Manager").GetComponent<EventManager>().SetEvent("EVENT_PC_ON")){
					GameObject.Find("Manager").GetComponent<EventManager>().StartEvent();
					// If SetEvent refuses, the fill stays at or above 1 and the request repeats
					// each frame while the pointer is held.
					Destroy(gameObject.transform.parent.gameObject);
				}
			}
		}
	}

	public void OnPointerDown ( PointerEventData eventData ) {
		Debug.Log("AAAA");
		pressed = true;
		if ( callEventFirstPress ) onLongPress.Invoke();
		nextTime = Time.realtimeSinceStartup + intervalAction;
	}
	
	public void OnPointerUp ( PointerEventData eventData ) {
		pressed = false;
		nextTime = 0;
		Timer.GetComponent<Image>().fillAmount = 0f;
	}
	
}//class
