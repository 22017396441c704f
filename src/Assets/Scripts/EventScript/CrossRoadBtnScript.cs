/*
 * Turns a press-and-hold on this UI element into a filling timer that starts an event once full.
 * OnPointerDown and OnPointerUp switch pressed. While it is held, Update raises onLongPress and
 * adds 0.1 to the Timer image's fill every intervalAction seconds of unscaled real time.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class CrossRoadBtnScript : MonoBehaviour, IPointerDownHandler, IPointerUpHandler{

	/// <summary>timer object</summary>
	[SerializeField]
	private GameObject Timer;
	/// <summary>call event first press</summary>
	public bool callEventFirstPress;	
	/// <summary>interval</summary>
	public float intervalAction = 0.001f;
	public UnityEvent onLongPress = new UnityEvent();
	/// <summary>store next time</summary>
	private float nextTime = 0f;

	public bool pressed {get; private set;}

	#region Unity Method

	void Update() {
		if (pressed && nextTime < Time.realtimeSinceStartup) {
			onLongPress.Invoke();
			nextTime = Time.realtimeSinceStartup + intervalAction;
			this.Timer.GetComponent<Image>().fillAmount += 0.1f;
			// Roughly ten ticks fill it. If SetEvent returns false, the fill stays full and each
			// later tick tries again.
			if (this.Timer.GetComponent<Image>().fillAmount >= 1) {
				if (GameObject.Find("Manager").GetComponent<EventManager>().SetEvent("EVENT_PUSH_SIGN")) {
					GameObject.Find("Manager").GetComponent<EventManager>().StartEvent();
					Destroy(this.gameObject.transform.parent.gameObject);
				}
			}
		}
	}

	#endregion

	#region Interface

	/// <summary>
	/// on pointer down
	/// </summary>
	public void OnPointerDown(PointerEventData eventData) {
		pressed = true;
		if (callEventFirstPress) onLongPress.Invoke();
		nextTime = Time.realtimeSinceStartup + intervalAction;
	}

	/// <summary>
	/// on pointer up
	/// </summary>
	public void OnPointerUp(PointerEventData eventData) {
		pressed = false;
		nextTime = 0;
		// Releasing early empties the fill, so the hold must be unbroken.
		this.Timer.GetComponent<Image>().fillAmount = 0;
	}

	#endregion
}
