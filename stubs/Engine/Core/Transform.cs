// Stand-in for Unity's engine: Transform and RectTransform (every Transform here is a RectTransform).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Transform : Component, IEnumerable {
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform> ();
		Vector3 lp, ls = Vector3.one;
		Quaternion lr = Quaternion.identity;
		Vector3? le;   // the Euler angles last given, so they read back exactly

		internal Transform () { }

		internal void CopyFrom (Transform s) { lp = s.lp; ls = s.ls; lr = s.lr; le = s.le; }

		public Transform parent { get => parentT; set => SetParent (value); }
		public Transform root => parentT == null ? this : parentT.root;
		public int childCount => children.Count;
		public Transform GetChild (int index) => children[index];
		public IEnumerator GetEnumerator () => children.ToArray ().GetEnumerator ();

		public void SetParent (Transform p) => SetParent (p, true);
		public void SetParent (Transform p, bool worldPositionStays) {
			if (!p) p = null;
			if (p == parentT) return;
			for (var t = p; t != null; t = t.parentT) if (t == this) return;
			bool was = go.activeInHierarchy;
			Vector3 wp = position, wsc = lossyScale;
			Quaternion wr = rotation;
			Vector3? e = le;
			Detach ();
			parentT = p;
			if (p != null) p.children.Add (this); else if (go.inScene) Engine.roots.Add (this);
			if (worldPositionStays) {
				position = wp;
				var l = lr;
				rotation = wr;
				if (Quaternion.Dot (l, lr) > 0.9999999f) { lr = l; le = e; }
				var s = p == null ? Vector3.one : p.lossyScale;
				ls = new Vector3 (Div (wsc.x, s.x), Div (wsc.y, s.y), Div (wsc.z, s.z));
			}
			if (go.inScene && was != go.activeInHierarchy) Engine.Propagate (go, !was);
		}

		internal void Detach () {
			if (parentT != null) parentT.children.Remove (this); else Engine.roots.Remove (this);
			parentT = null;
		}

		/// <summary>A descendant by name or path ("A/B", ".." for the parent); inactive ones too.</summary>
		public Transform Find (string name) {
			var t = this;
			foreach (var s in name.Split ('/')) {
				if (s == "") continue;
				t = s == ".." ? t.parentT : t.children.FirstOrDefault (c => c.go.name == s);
				if (t == null) return null;
			}
			return t;
		}
		public Transform FindChild (string name) => Find (name);
		public void DetachChildren () { foreach (var c in children.ToArray ()) c.SetParent (null); }

		List<Transform> Siblings => parentT != null ? parentT.children : Engine.roots;
		public int GetSiblingIndex () => Siblings.IndexOf (this);
		public void SetSiblingIndex (int index) {
			var s = Siblings;
			if (!s.Remove (this)) return;
			s.Insert (Math.Max (0, Math.Min (index, s.Count)), this);
		}
		public void SetAsFirstSibling () => SetSiblingIndex (0);
		public void SetAsLastSibling () => SetSiblingIndex (int.MaxValue);

		// ---- a plain world: position = parent.position + parent.rotation * (parent.lossyScale * localPosition)
		public Vector3 localPosition { get => lp; set => lp = value; }
		public Vector3 localScale { get => ls; set => ls = value; }
		public Quaternion localRotation { get => lr; set { lr = value; le = null; } }
		/// <summary>
		/// In this stub, angles read back exactly as they were set, so 370 stays 370. Unity gives
		/// them back from the rotation, so 370 reads as 10.
		/// </summary>
		public Vector3 localEulerAngles { get => le ?? lr.eulerAngles; set { le = value; lr = Quaternion.Euler (value); } }
		public Vector3 lossyScale => parentT == null ? ls : Mul (parentT.lossyScale, ls);

		public Vector3 position {
			get => parentT == null ? lp : parentT.position + parentT.rotation * Mul (parentT.lossyScale, lp);
			set {
				if (parentT == null) { lp = value; return; }
				var v = Quaternion.Inverse (parentT.rotation) * (value - parentT.position);
				var s = parentT.lossyScale;
				lp = new Vector3 (Div (v.x, s.x), Div (v.y, s.y), Div (v.z, s.z));
			}
		}
		public Quaternion rotation {
			get => parentT == null ? lr : parentT.rotation * lr;
			set => localRotation = parentT == null ? value : Quaternion.Inverse (parentT.rotation) * value;
		}
		bool ParentStraight => parentT == null || Quaternion.Dot (parentT.rotation, Quaternion.identity) > 0.9999999f;
		public Vector3 eulerAngles {
			get => ParentStraight ? localEulerAngles : rotation.eulerAngles;
			set { if (ParentStraight) localEulerAngles = value; else rotation = Quaternion.Euler (value); }
		}

		public void Translate (Vector3 translation) => position = position + rotation * translation;
		public void LookAt (Vector3 worldPosition) {
			var d = worldPosition - position;
			if (d.x == 0 && d.y == 0 && d.z == 0) return;
			float pitch = -(float)Math.Atan2 (d.y, Math.Sqrt (d.x * d.x + d.z * d.z)), yaw = (float)Math.Atan2 (d.x, d.z);
			rotation = Quaternion.Euler (pitch * 57.29578f, yaw * 57.29578f, 0);
		}

		static Vector3 Mul (Vector3 a, Vector3 b) => new Vector3 (a.x * b.x, a.y * b.y, a.z * b.z);
		static float Div (float a, float b) => b == 0 ? 0 : a / b;
	}

	/// <summary>
	/// This RectTransform adds no members, so it has none of Unity's rect, anchors, pivot or
	/// sizeDelta.
	/// </summary>
	public sealed class RectTransform : Transform {
		internal RectTransform () { }
	}
}
