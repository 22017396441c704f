// Stand-in for Unity's Camera, Ray, Physics.Raycast and box colliders (screen x,y = world x,y; rays go along +z).
namespace UnityEngine {
	public class Camera : Behaviour {
		/// <summary>The enabled camera on an active object named "Main Camera", else the first enabled one.</summary>
		public static Camera main {
			get {
				Camera first = null;
				foreach (var c in Object.FindObjectsOfType<Camera> ()) {
					if (!c.isActiveAndEnabled) continue;
					// Unity goes by the MainCamera tag, null without one; here the name decides,
					// else any enabled camera.
					if (c.name == "Main Camera") return c;
					if (first == null) first = c;
				}
				return first;
			}
		}
		public Ray ScreenPointToRay (Vector3 p) => new Ray (new Vector3 (p.x, p.y, transform.position.z), Vector3.forward);
		public Vector3 WorldToScreenPoint (Vector3 p) => new Vector3 (p.x, p.y, p.z - transform.position.z);
		public Vector3 ScreenToWorldPoint (Vector3 p) => new Vector3 (p.x, p.y, transform.position.z + p.z);
	}

	public struct Ray {
		public Vector3 origin, direction;
		public Ray (Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
		public Vector3 GetPoint (float d) => origin + direction * d;
	}

	public struct RaycastHit {
		public Collider collider;
		public Vector3 point;
		public float distance;
		public Transform transform => collider == null ? null : collider.transform;
	}

	public class Collider : Component {
		public bool enabled { get; set; } = true;
	}

	public class BoxCollider : Collider {
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
	}

	public static class Physics {
		/// <summary>The nearest active, enabled BoxCollider whose x,y box holds the ray's x,y.</summary>
		public static bool Raycast (Ray ray, out RaycastHit hit, float maxDistance = Mathf.Infinity) {
			hit = new RaycastHit ();
			float best = float.MaxValue;
			foreach (var c in Object.FindObjectsOfType<BoxCollider> ()) {
				if (!c.enabled || !c.gameObject.activeInHierarchy) continue;
				Transform t = c.transform;
				Vector3 s = t.lossyScale, p = t.position;
				float cx = p.x + c.center.x * s.x, cy = p.y + c.center.y * s.y;
				float hw = Mathf.Abs (c.size.x * s.x) / 2, hh = Mathf.Abs (c.size.y * s.y) / 2;
				// Unlike Unity, only unrotated BoxCollider x,y extents are tested, ray direction
				// is ignored, and distance is to the box's z position.
				if (Mathf.Abs (ray.origin.x - cx) > hw || Mathf.Abs (ray.origin.y - cy) > hh) continue;
				float d = p.z - ray.origin.z;
				if (d > maxDistance || d >= best) continue;
				best = d;
				hit = new RaycastHit { collider = c, point = new Vector3 (ray.origin.x, ray.origin.y, p.z), distance = Mathf.Max (d, 0) };
			}
			return hit.collider != null;
		}
	}
}
