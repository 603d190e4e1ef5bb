// Stand-in for Unity (not the engine): the vectors, rotations and random numbers that src/ calls,
// written from those callers.
using System;

namespace UnityEngine {

	public struct Vector2 {
		public float x, y;

		public Vector2(float x, float y){
			this.x = x;
			this.y = y;
		}
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3(float x, float y, float z){
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
	}

	public struct Quaternion {
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w){
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity => new Quaternion(0, 0, 0, 1);

		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
			a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

		static Quaternion Turn(float degrees, float ax, float ay, float az){
			float half = degrees * MathF.PI / 360f, s = MathF.Sin(half);
			return new Quaternion(ax * s, ay * s, az * s, MathF.Cos(half));
		}

		/// <summary>Turns z degrees about z, then x about x, then y about y.</summary>
		public static Quaternion Euler(float x, float y, float z) => Turn(y, 0, 1, 0) * Turn(x, 1, 0, 0) * Turn(z, 0, 0, 1);

		/// <summary>The angles that Euler turns back into this rotation, each in 0..360.</summary>
		public Vector3 eulerAngles {
			get {
				float sx = Math.Clamp(-2 * (y * z - w * x), -1f, 1f);
				float ex = MathF.Asin(sx);
				float ey = MathF.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y));
				float ez = MathF.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z));
				return new Vector3(Degrees(ex), Degrees(ey), Degrees(ez));
			}
		}

		static float Degrees(float radians) => (radians * 180f / MathF.PI + 360f) % 360f;

		public static Quaternion Slerp(Quaternion a, Quaternion b, float t){
			t = Math.Clamp(t, 0f, 1f);
			float dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
			if(dot < 0){
				b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
				dot = -dot;
			}
			float wa = 1 - t, wb = t;
			if(dot < 0.9995f){
				float angle = MathF.Acos(dot);
				wa = MathF.Sin(wa * angle) / MathF.Sin(angle);
				wb = MathF.Sin(wb * angle) / MathF.Sin(angle);
			}
			Quaternion q = new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb);
			float n = MathF.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			return new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
		}
	}

	public static class Random {
		static System.Random random = new System.Random();

		/// <summary>Setting it makes the numbers that follow repeat.</summary>
		public static int seed {
			set { random = new System.Random(value); }
		}

		/// <summary>From min up to max, max left out.</summary>
		public static int Range(int min, int max) => random.Next(min, max);

		/// <summary>
		/// Unlike Unity, whose float Range can return max itself, this stub never returns max,
		/// since NextDouble stays below 1.
		/// </summary>
		public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);

		public static Vector3 insideUnitSphere {
			get {
				Vector3 v;
				do {
					v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
				} while(v.x * v.x + v.y * v.y + v.z * v.z > 1);
				return v;
			}
		}
	}
}
