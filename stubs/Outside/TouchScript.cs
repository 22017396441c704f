// Stand-in for TouchScript (TouchScript.Gestures.TapGesture and its Tapped event); Tap() is the host's and tests' way to tap an object.
using System;
using UnityEngine;

namespace TouchScript.Gestures {
	public class TapGesture : MonoBehaviour {
		public event EventHandler<EventArgs> Tapped;

		// Host/test helper: a tap on this object (ignored when the object is inactive or the gesture disabled).
		public void Tap () {
			if (!isActiveAndEnabled) return;
			Tapped?.Invoke (this, EventArgs.Empty);
		}
	}
}
