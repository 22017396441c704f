/*
 * Pulses the image at ../Msg/Image with a looping scale tween. While a trigger is held, the image
 * is greyed, held at scale 1 and the pulse is paused; releasing restores the colour and restarts
 * the tween.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using UnityEngine.UI;

public class NextBtnScript : MonoBehaviour {
	private Tween tween;
	// Use this for initialization
	void Start () {
		// SetLoops(-1, Yoyo) repeats forever, going linearly to scale 1 over 0.5 s and back.
		// OnTriggerDown and OnTriggerUp use this tween, so they must not run before Start.
		tween = transform.FindChild("../Msg/Image").DOScale( 1.0f, 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
	}

	public void OnTriggerDown(){
		transform.FindChild("../Msg/Image").GetComponent<Image>().color = new Color(0.5f,0.5f,0.5f,1f);
		transform.FindChild("../Msg/Image").SetLocalScale(1.0f,1.0f,1.0f);
		tween.Pause();
	}
	public void OnTriggerUp(){
		transform.FindChild("../Msg/Image").GetComponent<Image>().color = new Color(1f,1f,1f,1f);
		tween.Restart();
	}
}
