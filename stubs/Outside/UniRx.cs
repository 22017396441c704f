// Stand-in for UniRx (Reactive Extensions for Unity): Observable.Timer, ObserveEveryValueChanged, Subscribe(Action), AddTo, Unit — on the engine's frames and simulated time.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx {
	public struct Unit : IEquatable<Unit> {
		public static readonly Unit Default = new Unit ();
		public bool Equals (Unit other) => true;
		public override bool Equals (object obj) => obj is Unit;
		public override int GetHashCode () => 0;
		public override string ToString () => "()";
	}

	// Something checked once a frame (from Engine.OnFrame) until disposed.
	internal abstract class FrameWork : IDisposable {
		static readonly List<FrameWork> works = new List<FrameWork> ();
		static bool hooked;
		internal bool disposed;
		internal virtual bool First => false;	// AddTo bindings run before timers and observers

		protected FrameWork () {
			if (!hooked) {
				hooked = true;
				Engine.OnFrame += Tick;
				Engine.OnReset += () => works.Clear ();
			}
			works.Add (this);
		}

		static void Tick () {
			var now = works.ToArray ();
			foreach (var pass in new[] { true, false }) {
				foreach (var w in now) {
					if (w.disposed || w.First != pass) continue;
					try { w.Frame (); }
					catch (Exception e) { w.disposed = true; Debug.LogError (e.ToString ()); }
				}
			}
			works.RemoveAll (w => w.disposed);
		}

		protected abstract void Frame ();
		public void Dispose () { disposed = true; }
	}

	internal class AnonymousObservable<T> : IObservable<T> {
		readonly Func<IObserver<T>, IDisposable> subscribe;
		public AnonymousObservable (Func<IObserver<T>, IDisposable> subscribe) { this.subscribe = subscribe; }
		public IDisposable Subscribe (IObserver<T> observer) => subscribe (observer);
	}

	internal class ActionObserver<T> : IObserver<T> {
		readonly Action<T> onNext;
		public ActionObserver (Action<T> onNext) { this.onNext = onNext; }
		public void OnNext (T value) => onNext (value);
		public void OnError (Exception error) => throw error;
		public void OnCompleted () { }
	}

	// Fires once on the first frame at or after its due time (Time.time).
	internal class TimerWork : FrameWork {
		readonly float due;
		readonly IObserver<long> observer;
		public TimerWork (TimeSpan dueTime, IObserver<long> observer) {
			due = Time.time + (float)dueTime.TotalSeconds;
			this.observer = observer;
		}
		protected override void Frame () {
			if (Time.time + 1e-4f < due) return;
			disposed = true;
			observer.OnNext (0L);
			observer.OnCompleted ();
		}
	}

	// Reads the value every frame; fires on the first read and on each change. Ends when the source is gone.
	internal class EveryValueChangedWork<TSource, TProperty> : FrameWork where TSource : class {
		readonly TSource source;
		readonly Func<TSource, TProperty> selector;
		readonly IObserver<TProperty> observer;
		bool first = true;
		TProperty last;
		public EveryValueChangedWork (TSource source, Func<TSource, TProperty> selector, IObserver<TProperty> observer) {
			this.source = source; this.selector = selector; this.observer = observer;
		}
		protected override void Frame () {
			if (source == null || (source is UnityEngine.Object o && o == null)) {
				disposed = true;
				observer.OnCompleted ();
				return;
			}
			TProperty value = selector (source);
			if (!first && EqualityComparer<TProperty>.Default.Equals (value, last)) return;
			first = false;
			last = value;
			observer.OnNext (value);
		}
	}

	// Disposes its target when the owner object is destroyed.
	internal class AddToWork : FrameWork {
		readonly IDisposable target;
		readonly UnityEngine.Object owner;
		internal override bool First => true;
		public AddToWork (IDisposable target, UnityEngine.Object owner) { this.target = target; this.owner = owner; }
		protected override void Frame () {
			if (target is FrameWork w && w.disposed) { disposed = true; return; }
			// UniRx disposes at the owner's OnDestroy; here the check runs each frame in the first
			// pass, so disposal comes on the frame after destruction, before that frame's timers
			// and observers.
			if (owner != null) return;
			disposed = true;
			target.Dispose ();
		}
	}

	public static class Observable {
		public static IObservable<long> Timer (TimeSpan dueTime) =>
			new AnonymousObservable<long> (observer => new TimerWork (dueTime, observer));
	}

	public static class ObserveExtensions {
		public static IObservable<TProperty> ObserveEveryValueChanged<TSource, TProperty> (this TSource source, Func<TSource, TProperty> propertySelector) where TSource : class =>
			new AnonymousObservable<TProperty> (observer => new EveryValueChangedWork<TSource, TProperty> (source, propertySelector, observer));
	}

	public static class ObservableExtensions {
		public static IDisposable Subscribe<T> (this IObservable<T> source, Action<T> onNext) =>
			source.Subscribe (new ActionObserver<T> (onNext));
	}

	public static class DisposableExtensions {
		public static T AddTo<T> (this T disposable, GameObject gameObject) where T : IDisposable {
			if (gameObject == null) { disposable.Dispose (); return disposable; }
			new AddToWork (disposable, gameObject);
			return disposable;
		}
		public static T AddTo<T> (this T disposable, Component component) where T : IDisposable {
			if (component == null) { disposable.Dispose (); return disposable; }
			return disposable.AddTo (component.gameObject);
		}
	}
}
