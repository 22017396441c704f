// Stand-in for InputTouches (IT_Gesture drag and multi-tap events, DragInfo, Tap); Drag/MultiTap are the host's and tests' way to feed them.
using UnityEngine;

public class DragInfo {
	public Vector2 pos;
	public Vector2 delta;
	public bool isMouse = true;
	public int index;
	public int fingerCount = 1;
}

public class Tap {
	public Vector2 pos;
	public int count = 1;
}

public class IT_Gesture {
	public delegate void DraggingStartHandler (DragInfo dragInfo);
	public delegate void DraggingHandler (DragInfo dragInfo);
	public delegate void DraggingEndHandler (DragInfo dragInfo);
	public delegate void MultiTapHandler (Tap tap);

	public static event DraggingStartHandler onDraggingStartE;
	public static event DraggingHandler onDraggingE;
	public static event DraggingEndHandler onDraggingEndE;
	public static event MultiTapHandler onMultiTapE;

	static IT_Gesture () {
		Engine.OnReset += () => { onDraggingStartE = null; onDraggingE = null; onDraggingEndE = null; onMultiTapE = null; };
	}

	// Host/test helper: a mouse drag from `from` to `to` (screen pixels) over `frames` frames.
	public static void Drag (Vector2 from, Vector2 to, int frames = 10) {
		if (frames < 1) frames = 1;
		Input.mousePosition = from;
		onDraggingStartE?.Invoke (new DragInfo { pos = from });
		Vector2 prev = from;
		for (int i = 1; i <= frames; i++) {
			Vector2 p = i == frames ? to : Vector2.Lerp (from, to, (float)i / frames);
			Input.mousePosition = p;
			onDraggingE?.Invoke (new DragInfo { pos = p, delta = p - prev });
			prev = p;
			Engine.Step ();
		}
		onDraggingEndE?.Invoke (new DragInfo { pos = to });
	}

	// Host/test helper: `count` quick taps at `pos` (screen pixels).
	public static void MultiTap (Vector2 pos, int count) {
		Input.mousePosition = pos;
		onMultiTapE?.Invoke (new Tap { pos = pos, count = count });
	}
}
