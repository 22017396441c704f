// Stand-in for DOTween (DG.Tweening): transform/graphic tweens, DOTween.ToAlpha, sequences, delay, ease, loops, OnComplete, pause/restart — on the engine's frames and simulated time.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening.Core;

namespace DG.Tweening.Core {
	public delegate T DOGetter<out T> ();
	public delegate void DOSetter<in T> (T pNewValue);
}

namespace DG.Tweening {
	public delegate void TweenCallback ();

	/// <summary>
	/// DOTween has many more eases; this stub has only these, and Unset falls to OutQuad, DOTween's
	/// default.
	/// </summary>
	public enum Ease { Unset, Linear, InQuad, OutQuad, InOutQuad }
	public enum LoopType { Restart, Yoyo }

	public abstract class Tween {
		static readonly List<Tween> running = new List<Tween> ();
		static bool hooked;

		internal UnityEngine.Object target;
		internal bool hasTarget;
		internal float duration, delay;
		internal int loops = 1;
		internal LoopType loopType;
		internal Ease ease = Ease.OutQuad;
		internal TweenCallback onComplete;
		internal bool alive = true, playing = true, nested, completed;
		float elapsed, last;

		protected Tween () {
			if (!hooked) {
				hooked = true;
				Engine.OnFrame += Tick;
				Engine.OnReset += () => running.Clear ();
			}
			last = Time.time;
			running.Add (this);
		}

		internal float Span => loops < 0 ? float.PositiveInfinity : duration * Math.Max (loops, 1);
		internal virtual bool TargetGone => hasTarget && target == null;
		internal abstract void Render (float pos);	// pos: seconds after the delay, 0..Span
		internal abstract void Rewind ();

		static void Tick () {
			float now = Time.time;
			foreach (var t in running.ToArray ()) {
				if (!t.alive || t.nested) continue;
				float dt = now - t.last;
				t.last = now;
				if (!t.playing) continue;
				if (t.TargetGone) { t.alive = false; continue; }
				t.elapsed += dt;
				if (t.elapsed < t.delay) continue;
				float pos = t.elapsed - t.delay;
				bool done = pos + 1e-4f >= t.Span;
				try { t.Render (done ? t.Span : pos); }
				catch (Exception) { t.alive = false; continue; }	// like DOTween's safe mode
				if (done) {
					t.alive = false;
					t.Complete ();
				}
			}
			running.RemoveAll (t => !t.alive || t.nested);
		}

		public void Pause () { playing = false; }
		public void Play () { playing = true; }
		public void Restart () {
			if (!alive) return;
			Rewind ();
			elapsed = 0;
			last = Time.time;
			completed = false;
			playing = true;
		}
		public void Kill (bool complete = false) {
			if (!alive) return;
			alive = false;
			if (complete) { Render (Span); Complete (); }
		}

		internal void Complete () {
			completed = true;
			try { onComplete?.Invoke (); }
			catch (Exception e) { Debug.LogError (e.ToString ()); }
		}
	}

	public class Tweener : Tween {
		readonly Func<Action<float>> setup;	// reads the start value, returns the setter for an eased 0..1 position
		Action<float> apply;

		internal Tweener (UnityEngine.Object target, float duration, Func<Action<float>> setup) {
			this.target = target;
			hasTarget = !ReferenceEquals (target, null);
			this.duration = duration;
			this.setup = setup;
		}

		internal override void Render (float pos) {
			if (apply == null) apply = setup ();
			float t;
			if (duration <= 0 || pos >= Span) {
				t = 1f;
				if (loopType == LoopType.Yoyo && loops > 1 && loops % 2 == 0) t = 0f;
			} else {
				int n = (int)(pos / duration);
				t = (pos - n * duration) / duration;
				if (loopType == LoopType.Yoyo && n % 2 == 1) t = 1f - t;
			}
			apply (Eased (ease, t));
		}

		internal override void Rewind () { if (apply != null) apply (0f); }

		static float Eased (Ease ease, float t) {
			if (t <= 0f) return 0f;
			if (t >= 1f) return 1f;
			switch (ease) {
			case Ease.Linear: return t;
			case Ease.InQuad: return t * t;
			case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
			default: return t * (2f - t);	// OutQuad, DOTween's default
			}
		}
	}

	public class Sequence : Tween {
		readonly List<KeyValuePair<float, Tween>> items = new List<KeyValuePair<float, Tween>> ();

		internal Sequence () { ease = Ease.Linear; }

		public Sequence Append (Tween t) {
			if (t == null) return this;
			t.nested = true;
			items.Add (new KeyValuePair<float, Tween> (duration + t.delay, t));
			duration += t.delay + t.Span;
			return this;
		}

		internal override bool TargetGone {
			get { foreach (var i in items) if (i.Value.TargetGone) return true; return false; }
		}

		/// <summary>
		/// Unlike DOTween, this sequence applies neither its own ease nor its loops: past the first
		/// pass every item just stays at its end and nothing replays.
		/// </summary>
		internal override void Render (float pos) {
			foreach (var i in items) {
				Tween t = i.Value;
				float local = pos - i.Key;
				if (local < 0) continue;
				bool done = local + 1e-4f >= t.Span;
				t.Render (done ? t.Span : local);
				if (done && !t.completed) t.Complete ();
			}
		}

		internal override void Rewind () {
			for (int k = items.Count - 1; k >= 0; k--) { items[k].Value.Rewind (); items[k].Value.completed = false; }
		}
	}

	public static class DOTween {
		public static DG.Tweening.Sequence Sequence () => new DG.Tweening.Sequence ();

		public static Tweener ToAlpha (DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration) =>
			new Tweener (null, duration, () => {
				float a = getter ().a;
				return e => { Color c = getter (); c.a = Lerp (a, endValue, e); setter (c); };
			});

		internal static float Lerp (float a, float b, float e) => e >= 1f ? b : e <= 0f ? a : a + (b - a) * e;
		internal static Vector3 Lerp (Vector3 a, Vector3 b, float e) => new Vector3 (Lerp (a.x, b.x, e), Lerp (a.y, b.y, e), Lerp (a.z, b.z, e));
		internal static float Snap (float v, bool snapping) => snapping ? (float)Math.Round (v) : v;
		internal static Vector3 Snap (Vector3 v, bool snapping) => new Vector3 (Snap (v.x, snapping), Snap (v.y, snapping), Snap (v.z, snapping));
	}

	public static class ShortcutExtensions {
		public static Tweener DOScale (this Transform target, Vector3 endValue, float duration) =>
			new Tweener (target, duration, () => {
				Vector3 s = target.localScale;
				return e => target.localScale = DOTween.Lerp (s, endValue, e);
			});

		public static Tweener DOScale (this Transform target, float endValue, float duration) =>
			target.DOScale (new Vector3 (endValue, endValue, endValue), duration);

		public static Tweener DOLocalMove (this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
			new Tweener (target, duration, () => {
				Vector3 s = target.localPosition;
				return e => target.localPosition = DOTween.Snap (DOTween.Lerp (s, endValue, e), snapping);
			});

		public static Tweener DOLocalMoveX (this Transform target, float endValue, float duration, bool snapping = false) =>
			new Tweener (target, duration, () => {
				float s = target.localPosition.x;
				return e => { Vector3 p = target.localPosition; p.x = DOTween.Snap (DOTween.Lerp (s, endValue, e), snapping); target.localPosition = p; };
			});

		public static Tweener DOLocalMoveY (this Transform target, float endValue, float duration, bool snapping = false) =>
			new Tweener (target, duration, () => {
				float s = target.localPosition.y;
				return e => { Vector3 p = target.localPosition; p.y = DOTween.Snap (DOTween.Lerp (s, endValue, e), snapping); target.localPosition = p; };
			});

		public static Tweener DOLocalRotateQuaternion (this Transform target, Quaternion endValue, float duration) =>
			new Tweener (target, duration, () => {
				Quaternion s = target.localRotation;
				return e => target.localRotation = e >= 1f ? endValue : Quaternion.Slerp (s, endValue, e);
			});

		public static Tweener DOFade (this Graphic target, float endValue, float duration) =>
			new Tweener (target, duration, () => {
				float a = target.color.a;
				return e => { Color c = target.color; c.a = DOTween.Lerp (a, endValue, e); target.color = c; };
			});
	}

	public static class TweenSettingsExtensions {
		public static T SetDelay<T> (this T t, float delay) where T : Tween { t.delay = delay; return t; }
		public static T SetEase<T> (this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
		public static T SetLoops<T> (this T t, int loops) where T : Tween { t.loops = loops == 0 ? 1 : loops; return t; }
		public static T SetLoops<T> (this T t, int loops, LoopType loopType) where T : Tween { t.loopType = loopType; return t.SetLoops (loops); }
		public static T OnComplete<T> (this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
	}
}
