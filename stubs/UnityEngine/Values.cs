// Stand-in for the Unity engine: vectors, colours, Mathf, Random and Time.
namespace UnityEngine {

	public struct Vector2 {
		public float x, y;
		public Vector2 (float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero { get { return new Vector2 (0f, 0f); } }
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero { get { return new Vector3 (0f, 0f, 0f); } }
		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z); }
		public static float Distance (Vector3 a, Vector3 b) {
			Vector3 d = a - b;
			return (float)System.Math.Sqrt (d.x * d.x + d.y * d.y + d.z * d.z);
		}
		public override string ToString () { return string.Format ("({0:F1}, {1:F1}, {2:F1})", x, y, z); }
	}

	public struct Color {
		public float r, g, b, a;
		public Color (float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white { get { return new Color (1f, 1f, 1f, 1f); } }
		public static Color clear { get { return new Color (0f, 0f, 0f, 0f); } }
	}

	public struct Color32 {
		public byte r, g, b, a;
		public Color32 (byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static implicit operator Color (Color32 c) { return new Color (c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }
	}

	public static class Mathf {
		public static float Abs (float f) { return System.Math.Abs (f); }
		public static float Lerp (float a, float b, float t) {
			t = t < 0f ? 0f : (t > 1f ? 1f : t);
			return a + (b - a) * t;
		}
	}

	public static class Random {
		static System.Random _random = new System.Random ();
		public static void InitState (int seed) { _random = new System.Random (seed); }
		/// <summary>The upper bound is excluded.</summary>
		public static int Range (int min, int max) { return _random.Next (min, max); }
	}

	/// <summary>
	/// deltaTime is fixed at 1/60 here, unlike Unity, where it is the measured duration of the last
	/// frame.
	/// </summary>
	public static class Time {
		/// <summary>The player loop runs fixed frames of 1/60 s.</summary>
		public static float deltaTime { get { return 1f / 60f; } }
	}
}
