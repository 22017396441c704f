// Stand-in for TouchScript (TouchScript.Gestures.TapGesture and its Tapped event); Tap() is the host's and tests' way to tap an object.
using System;
using UnityEngine;

namespace TouchScript.Gestures {
	public class TapGesture : MonoBehaviour {
		public event EventHandler<EventArgs> Tapped;

		// Host/test helper: a tap on this object (ignored when the object is inactive, the gesture disabled
		// or, as in TouchScript, the object's collider disabled: a disabled collider gets no touch).
		public void Tap () {
			BoxCollider box = GetComponent<BoxCollider> ();
			if (!isActiveAndEnabled || (box != null && !box.enabled)) return;
			Tapped?.Invoke (this, EventArgs.Empty);
		}
	}
}
