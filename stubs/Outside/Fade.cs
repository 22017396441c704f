// Stand-in for the Fade asset's component (EventManager.fade): FadeIn covers the screen, FadeOut uncovers it, over simulated time, then the callback.
using System;
using UnityEngine;
using UnityEngine.UI;

public class Fade : MonoBehaviour {
	float range;	// 0 = clear, 1 = covered
	float from, to, start, time;
	Action callback;

	// How much the screen is covered (0..1); also the alpha of a Graphic on this object, if any.
	public float Range {
		get { return range; }
		set {
			range = value;
			Graphic g = GetComponent<Graphic> ();
			if (g != null) { Color c = g.color; c.a = value; g.color = c; }
		}
	}

	public void FadeIn (float time, Action action = null) { Begin (1f, time, action); }
	public void FadeOut (float time, Action action = null) { Begin (0f, time, action); }

	void Begin (float target, float seconds, Action action) {
		from = range; to = target; start = Time.time; time = seconds; callback = action;
		Engine.OnFrame -= Tick;
		Engine.OnFrame += Tick;
	}

	void Tick () {
		if (this == null) { Engine.OnFrame -= Tick; return; }
		float p = time <= 0 ? 1f : (Time.time - start) / time;
		if (p + 1e-4f < 1f) { Range = from + (to - from) * p; return; }
		Range = to;
		Engine.OnFrame -= Tick;
		Action cb = callback;
		callback = null;
		cb?.Invoke ();
	}
}
