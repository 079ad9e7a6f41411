// A stand-in for the Unity engine (Unity is not here): the math types and Random that the game's
// scripts use.
using System;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }

		public void Normalize()
		{
			float length = (float)Math.Sqrt(x * x + y * y + z * z);
			if (length > 0) { x /= length; y /= length; z /= length; }
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

		public override string ToString()
		{
			return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
		}
	}

	/// <summary>
	/// Kept as Euler angles in degrees, applied as Unity does: about z, then x, then y.
	/// </summary>
	public struct Quaternion
	{
		public Vector3 eulerAngles;

		public static Quaternion identity { get { return new Quaternion(); } }

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Turn(ref v.x, ref v.y, q.eulerAngles.z);
			Turn(ref v.y, ref v.z, q.eulerAngles.x);
			Turn(ref v.z, ref v.x, q.eulerAngles.y);
			return v;
		}

		static void Turn(ref float a, ref float b, float degrees)
		{
			double radians = degrees * Math.PI / 180;
			float cos = (float)Math.Cos(radians), sin = (float)Math.Sin(radians);
			float turned = a * cos - b * sin;
			b = a * sin + b * cos;
			a = turned;
		}
	}

	public static class Mathf
	{
		public static float Clamp(float value, float min, float max) { return Math.Min(Math.Max(value, min), max); }
		public static float Clamp01(float value) { return Clamp(value, 0, 1); }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
		public static float Floor(float f) { return (float)Math.Floor(f); }
	}

	public static class Random
	{
		static System.Random s_random = new System.Random();

		/// <summary>The upper bound is left out, as in Unity's integer overload.</summary>
		public static int Range(int min, int max) { return s_random.Next(min, max); }
	}
}
