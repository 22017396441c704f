// Stand-in for Unity's math types (Vector2/3, Quaternion, Color, Color32, ColorUtility, Mathf, Random, Rect).
using System;
using System.Globalization;

namespace UnityEngine {
	public struct Vector2 {
		public float x, y;
		public Vector2 (float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero => new Vector2 (0, 0);
		public float magnitude => (float)Math.Sqrt (x * x + y * y);
		public float sqrMagnitude => x * x + y * y;
		public Vector2 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
		public static Vector2 Lerp (Vector2 a, Vector2 b, float t) { t = Mathf.Clamp01 (t); return a + (b - a) * t; }
		public static Vector2 operator + (Vector2 a, Vector2 b) => new Vector2 (a.x + b.x, a.y + b.y);
		public static Vector2 operator - (Vector2 a, Vector2 b) => new Vector2 (a.x - b.x, a.y - b.y);
		public static Vector2 operator - (Vector2 a) => new Vector2 (-a.x, -a.y);
		public static Vector2 operator * (Vector2 a, float d) => new Vector2 (a.x * d, a.y * d);
		public static Vector2 operator * (float d, Vector2 a) => new Vector2 (a.x * d, a.y * d);
		public static Vector2 operator / (Vector2 a, float d) => new Vector2 (a.x / d, a.y / d);
		public static bool operator == (Vector2 a, Vector2 b) => (a - b).sqrMagnitude < 1e-10f;
		public static bool operator != (Vector2 a, Vector2 b) => !(a == b);
		public static implicit operator Vector3 (Vector2 v) => new Vector3 (v.x, v.y, 0);
		public static implicit operator Vector2 (Vector3 v) => new Vector2 (v.x, v.y);
		public override bool Equals (object o) => o is Vector2 v && x == v.x && y == v.y;
		public override int GetHashCode () => HashCode.Combine (x, y);
		public override string ToString () => string.Format (CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y);
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public Vector3 (float x, float y) { this.x = x; this.y = y; z = 0; }
		public static Vector3 zero => new Vector3 (0, 0, 0);
		public static Vector3 one => new Vector3 (1, 1, 1);
		public static Vector3 up => new Vector3 (0, 1, 0);
		public static Vector3 down => new Vector3 (0, -1, 0);
		public static Vector3 left => new Vector3 (-1, 0, 0);
		public static Vector3 right => new Vector3 (1, 0, 0);
		public static Vector3 forward => new Vector3 (0, 0, 1);
		public static Vector3 back => new Vector3 (0, 0, -1);
		public float magnitude => (float)Math.Sqrt (x * x + y * y + z * z);
		public float sqrMagnitude => x * x + y * y + z * z;
		public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
		public void Normalize () { this = normalized; }
		public static float Distance (Vector3 a, Vector3 b) => (a - b).magnitude;
		public static float Dot (Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
		public static Vector3 Cross (Vector3 a, Vector3 b) => new Vector3 (a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		public static Vector3 Lerp (Vector3 a, Vector3 b, float t) { t = Mathf.Clamp01 (t); return LerpUnclamped (a, b, t); }
		public static Vector3 LerpUnclamped (Vector3 a, Vector3 b, float t) => a + (b - a) * t;
		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator - (Vector3 a, Vector3 b) => new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator - (Vector3 a) => new Vector3 (-a.x, -a.y, -a.z);
		public static Vector3 operator * (Vector3 a, float d) => new Vector3 (a.x * d, a.y * d, a.z * d);
		public static Vector3 operator * (float d, Vector3 a) => new Vector3 (a.x * d, a.y * d, a.z * d);
		public static Vector3 operator / (Vector3 a, float d) => new Vector3 (a.x / d, a.y / d, a.z / d);
		public static bool operator == (Vector3 a, Vector3 b) => (a - b).sqrMagnitude < 1e-10f;
		public static bool operator != (Vector3 a, Vector3 b) => !(a == b);
		public override bool Equals (object o) => o is Vector3 v && x == v.x && y == v.y && z == v.z;
		public override int GetHashCode () => HashCode.Combine (x, y, z);
		public override string ToString () => string.Format (CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
	}

	public struct Quaternion {
		public float x, y, z, w;
		public Quaternion (float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity => new Quaternion (0, 0, 0, 1);

		// Unity order: rotate around z, then x, then y (q = qy * qx * qz)
		public static Quaternion Euler (float x, float y, float z) {
			float d = Mathf.Deg2Rad * 0.5f;
			float cx = Mathf.Cos (x * d), sx = Mathf.Sin (x * d), cy = Mathf.Cos (y * d), sy = Mathf.Sin (y * d), cz = Mathf.Cos (z * d), sz = Mathf.Sin (z * d);
			return new Quaternion (
				cy * sx * cz + sy * cx * sz,
				sy * cx * cz - cy * sx * sz,
				cy * cx * sz - sy * sx * cz,
				cy * cx * cz + sy * sx * sz);
		}
		public static Quaternion Euler (Vector3 e) => Euler (e.x, e.y, e.z);
		public static Quaternion AngleAxis (float angle, Vector3 axis) {
			Vector3 n = axis.normalized; float h = angle * Mathf.Deg2Rad * 0.5f, s = Mathf.Sin (h);
			return new Quaternion (n.x * s, n.y * s, n.z * s, Mathf.Cos (h));
		}

		public Vector3 eulerAngles {
			get {
				float sx = 2f * (w * x - y * z);
				float ex = Math.Abs (sx) >= 0.99999f ? Mathf.Sign (sx) * 90f : (float)Math.Asin (sx) * Mathf.Rad2Deg;
				float ey, ez;
				if (Math.Abs (sx) >= 0.99999f) {
					ey = (float)Math.Atan2 (2f * (w * y - x * z), 1f - 2f * (y * y + z * z)) * Mathf.Rad2Deg;
					ez = 0;
				} else {
					ey = (float)Math.Atan2 (2f * (x * z + w * y), 1f - 2f * (x * x + y * y)) * Mathf.Rad2Deg;
					ez = (float)Math.Atan2 (2f * (x * y + w * z), 1f - 2f * (x * x + z * z)) * Mathf.Rad2Deg;
				}
				return new Vector3 (Mathf.Repeat (ex, 360f), Mathf.Repeat (ey, 360f), Mathf.Repeat (ez, 360f));
			}
			set { this = Euler (value); }
		}

		public static float Dot (Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
		static Quaternion Norm (Quaternion q) { float m = (float)Math.Sqrt (Dot (q, q)); return m < 1e-6f ? identity : new Quaternion (q.x / m, q.y / m, q.z / m, q.w / m); }
		public static Quaternion Lerp (Quaternion a, Quaternion b, float t) => LerpUnclamped (a, b, Mathf.Clamp01 (t));
		public static Quaternion LerpUnclamped (Quaternion a, Quaternion b, float t) {
			if (Dot (a, b) < 0) b = new Quaternion (-b.x, -b.y, -b.z, -b.w);
			return Norm (new Quaternion (a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t, a.w + (b.w - a.w) * t));
		}
		public static Quaternion Slerp (Quaternion a, Quaternion b, float t) => SlerpUnclamped (a, b, Mathf.Clamp01 (t));
		public static Quaternion SlerpUnclamped (Quaternion a, Quaternion b, float t) {
			float d = Dot (a, b);
			if (d < 0) { b = new Quaternion (-b.x, -b.y, -b.z, -b.w); d = -d; }
			if (d > 0.9995f) return LerpUnclamped (a, b, t);
			double th = Math.Acos (d), s = Math.Sin (th);
			float wa = (float)(Math.Sin ((1 - t) * th) / s), wb = (float)(Math.Sin (t * th) / s);
			return new Quaternion (a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb);
		}
		public static Quaternion Inverse (Quaternion q) => new Quaternion (-q.x, -q.y, -q.z, q.w);
		public static Quaternion LookRotation (Vector3 forward) => LookRotation (forward, Vector3.up);
		public static Quaternion LookRotation (Vector3 f, Vector3 up) {
			// A zero forward vector silently gives identity. Unity also returns identity but logs
			// that the viewing vector is zero.
			f = f.normalized; if (f.sqrMagnitude == 0) return identity;
			Vector3 r = Vector3.Cross (up, f).normalized; if (r.sqrMagnitude == 0) r = Vector3.right;
			Vector3 u = Vector3.Cross (f, r);
			float m00 = r.x, m01 = u.x, m02 = f.x, m10 = r.y, m11 = u.y, m12 = f.y, m20 = r.z, m21 = u.z, m22 = f.z;
			float tr = m00 + m11 + m22;
			if (tr > 0) { float s = (float)Math.Sqrt (tr + 1) * 2; return new Quaternion ((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s); }
			if (m00 > m11 && m00 > m22) { float s = (float)Math.Sqrt (1 + m00 - m11 - m22) * 2; return new Quaternion (0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s); }
			if (m11 > m22) { float s = (float)Math.Sqrt (1 + m11 - m00 - m22) * 2; return new Quaternion ((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s); }
			{ float s = (float)Math.Sqrt (1 + m22 - m00 - m11) * 2; return new Quaternion ((m02 + m20) / s, (m12 + m21) / s, 0.25f * s, (m10 - m01) / s); }
		}
		public static Quaternion operator * (Quaternion a, Quaternion b) => new Quaternion (
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
			a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		public static Vector3 operator * (Quaternion q, Vector3 v) {
			Vector3 u = new Vector3 (q.x, q.y, q.z);
			Vector3 t = 2f * Vector3.Cross (u, v);
			return v + q.w * t + Vector3.Cross (u, t);
		}
		public static bool operator == (Quaternion a, Quaternion b) => Dot (a, b) > 0.999999f;
		public static bool operator != (Quaternion a, Quaternion b) => !(a == b);
		public override bool Equals (object o) => o is Quaternion q && x == q.x && y == q.y && z == q.z && w == q.w;
		public override int GetHashCode () => HashCode.Combine (x, y, z, w);
		public override string ToString () => string.Format (CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w);
	}

	public struct Color {
		public float r, g, b, a;
		public Color (float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public Color (float r, float g, float b) : this (r, g, b, 1f) { }
		public static Color white => new Color (1, 1, 1, 1);
		public static Color black => new Color (0, 0, 0, 1);
		public static Color clear => new Color (0, 0, 0, 0);
		public static Color red => new Color (1, 0, 0, 1);
		public static Color green => new Color (0, 1, 0, 1);
		public static Color blue => new Color (0, 0, 1, 1);
		public static Color yellow => new Color (1, 0.92156863f, 0.015686275f, 1);
		public static Color gray => new Color (0.5f, 0.5f, 0.5f, 1);
		public static Color grey => gray;
		public static Color cyan => new Color (0, 1, 1, 1);
		public static Color magenta => new Color (1, 0, 1, 1);
		public static Color Lerp (Color a, Color b, float t) { t = Mathf.Clamp01 (t); return new Color (a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t); }
		public static Color operator * (Color a, float d) => new Color (a.r * d, a.g * d, a.b * d, a.a * d);
		public static Color operator * (Color a, Color b) => new Color (a.r * b.r, a.g * b.g, a.b * b.b, a.a * b.a);
		public static Color operator + (Color a, Color b) => new Color (a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a);
		/// <summary>
		/// Each channel is compared on its own within 1e-5, while Unity compares the squared
		/// distance over all four channels against 1e-10. Channels that are each 0.9e-5 apart are
		/// equal here but not in Unity, because their squared distance is 4 × 0.81e-10 = 3.24e-10.
		/// </summary>
		public static bool operator == (Color a, Color b) => Math.Abs (a.r - b.r) < 1e-5f && Math.Abs (a.g - b.g) < 1e-5f && Math.Abs (a.b - b.b) < 1e-5f && Math.Abs (a.a - b.a) < 1e-5f;
		public static bool operator != (Color a, Color b) => !(a == b);
		public static implicit operator Color (Color32 c) => new Color (c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
		public static implicit operator Color32 (Color c) => new Color32 (B (c.r), B (c.g), B (c.b), B (c.a));
		static byte B (float f) => (byte)Math.Round (Mathf.Clamp01 (f) * 255f);
		public override bool Equals (object o) => o is Color c && r == c.r && g == c.g && b == c.b && a == c.a;
		public override int GetHashCode () => HashCode.Combine (r, g, b, a);
		public override string ToString () => string.Format (CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
	}

	public struct Color32 {
		public byte r, g, b, a;
		public Color32 (byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public override string ToString () => $"RGBA({r}, {g}, {b}, {a})";
	}

	public static class ColorUtility {
		const string Names = "red:ff0000 cyan:00ffff blue:0000ff darkblue:0000a0 lightblue:add8e6 purple:800080 yellow:ffff00 lime:00ff00 fuchsia:ff00ff white:ffffff silver:c0c0c0 grey:808080 gray:808080 black:000000 orange:ffa500 brown:a52a2a maroon:800000 green:008000 olive:808000 navy:000080 teal:008080 aqua:00ffff magenta:ff00ff";
		public static bool TryParseHtmlString (string s, out Color color) {
			color = new Color (0, 0, 0, 1);
			if (string.IsNullOrEmpty (s)) return false;
			if (s[0] != '#') {
				// Unity's colour names
				int i = (" " + Names).IndexOf (" " + s.ToLowerInvariant () + ":");
				if (i < 0) return false;
				return TryParseHtmlString ("#" + Names.Substring (Names.IndexOf (':', i) + 1, 6), out color);
			}
			string h = s.Substring (1);
			foreach (char c in h) if (!Uri.IsHexDigit (c)) return false;
			if (h.Length == 3 || h.Length == 4) {
				var sb = new System.Text.StringBuilder ();
				foreach (char c in h) sb.Append (c).Append (c);
				h = sb.ToString ();
			}
			if (h.Length != 6 && h.Length != 8) return false;
			byte P (int i) => byte.Parse (h.Substring (i, 2), NumberStyles.HexNumber);
			color = new Color32 (P (0), P (2), P (4), h.Length == 8 ? P (6) : (byte)255);
			return true;
		}
	}

	public static class Mathf {
		public const float PI = (float)Math.PI;
		public const float Infinity = float.PositiveInfinity;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;
		public static float Abs (float f) => Math.Abs (f);
		public static int Abs (int i) => Math.Abs (i);
		public static float Clamp (float v, float min, float max) => v < min ? min : v > max ? max : v;
		public static int Clamp (int v, int min, int max) => v < min ? min : v > max ? max : v;
		public static float Clamp01 (float v) => v < 0 ? 0 : v > 1 ? 1 : v;
		public static float Lerp (float a, float b, float t) => a + (b - a) * Clamp01 (t);
		public static float Min (float a, float b) => a < b ? a : b;
		public static int Min (int a, int b) => a < b ? a : b;
		public static float Max (float a, float b) => a > b ? a : b;
		public static int Max (int a, int b) => a > b ? a : b;
		public static float Floor (float f) => (float)Math.Floor (f);
		public static int FloorToInt (float f) => (int)Math.Floor (f);
		public static float Round (float f) => (float)Math.Round (f);
		public static int RoundToInt (float f) => (int)Math.Round (f);
		public static float Sin (float f) => (float)Math.Sin (f);
		public static float Cos (float f) => (float)Math.Cos (f);
		public static float Atan2 (float y, float x) => (float)Math.Atan2 (y, x);
		public static float Sqrt (float f) => (float)Math.Sqrt (f);
		public static float Sign (float f) => f >= 0 ? 1f : -1f;
		public static bool Approximately (float a, float b) => Math.Abs (b - a) < Math.Max (1e-6f * Math.Max (Math.Abs (a), Math.Abs (b)), float.Epsilon * 8);
		public static float Repeat (float t, float length) => Clamp (t - Floor (t / length) * length, 0, length);
		public static float DeltaAngle (float current, float target) { float d = Repeat (target - current, 360f); if (d > 180f) d -= 360f; return d; }
	}

	public static class Random {
		static System.Random rng = new System.Random ();
		/// <summary>
		/// A seed restarts System.Random, so it gives a different sequence from the one the same
		/// seed gives in Unity, and the unseeded sequence differs from Unity's as well.
		/// </summary>
		public static void InitState (int seed) { rng = new System.Random (seed); }
		public static int Range (int min, int max) => max <= min ? min : rng.Next (min, max);
		/// <summary>
		/// The result lies in [min, max) because NextDouble stays below 1, while Unity's float
		/// Range can also return max itself.
		/// </summary>
		public static float Range (float min, float max) => min + (float)rng.NextDouble () * (max - min);
		/// <summary>
		/// The result never reaches 1 here, whereas Unity's Random.value can return 1.
		/// </summary>
		public static float value => (float)rng.NextDouble ();
		public static Vector3 insideUnitSphere {
			get {
				while (true) {
					var v = new Vector3 (Range (-1f, 1f), Range (-1f, 1f), Range (-1f, 1f));
					if (v.sqrMagnitude <= 1f) return v;
				}
			}
		}
	}

	public struct Rect {
		public float x, y, width, height;
		public Rect (float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public float xMin => x; public float yMin => y;
		public float xMax => x + width; public float yMax => y + height;
		public Vector2 center => new Vector2 (x + width / 2, y + height / 2);
		public Vector2 size => new Vector2 (width, height);
		public bool Contains (Vector2 p) => p.x >= xMin && p.x < xMax && p.y >= yMin && p.y < yMax;
		public bool Contains (Vector3 p) => Contains ((Vector2)p);
	}
}
