// Stand-in for the game engine's maths (Vector3, Quaternion, Color, Mathf, Random, Ray, Space):
// not the engine, a plain replacement that hands the work to System.Numerics. Axes are the
// engine's left-handed ones: x right, y up, z forward; Euler angles turn z first, then x, then y.
using System;
using System.Globalization;
using N = System.Numerics;

namespace UnityEngine
{
	public enum Space
	{
		World,
		Self
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public Vector3(float x, float y) : this(x, y, 0)
		{
		}

		internal Vector3(N.Vector3 v) : this(v.X, v.Y, v.Z)
		{
		}

		internal N.Vector3 V => new N.Vector3(x, y, z);

		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 one => new Vector3(1, 1, 1);
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 down => new Vector3(0, -1, 0);
		public static Vector3 left => new Vector3(-1, 0, 0);
		public static Vector3 right => new Vector3(1, 0, 0);
		public static Vector3 forward => new Vector3(0, 0, 1);
		public static Vector3 back => new Vector3(0, 0, -1);

		public float magnitude => V.Length();
		public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.V + b.V);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.V - b.V);
		public static Vector3 operator -(Vector3 a) => new Vector3(-a.V);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.V * d);
		public static Vector3 operator *(float d, Vector3 a) => new Vector3(a.V * d);
		public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.V / d);

		public static float Dot(Vector3 a, Vector3 b) => N.Vector3.Dot(a.V, b.V);
		public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(N.Vector3.Cross(a.V, b.V));
		public static float Distance(Vector3 a, Vector3 b) => N.Vector3.Distance(a.V, b.V);
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => new Vector3(N.Vector3.Lerp(a.V, b.V, Math.Clamp(t, 0, 1)));

		/// <summary>
		/// A zero vector normalizes to zero here, so its angle to any vector comes out as 90,
		/// unlike Unity, which returns 0 for it.
		/// </summary>
		public static float Angle(Vector3 from, Vector3 to)
		{
			float cos = Math.Clamp(Dot(from.normalized, to.normalized), -1, 1);
			return (float)(Math.Acos(cos) * 180 / Math.PI);
		}

		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
	}

	public struct Quaternion
	{
		const float Rad = (float)(Math.PI / 180), Deg = (float)(180 / Math.PI);

		public float x, y, z, w;

		internal Quaternion(N.Quaternion q)
		{
			x = q.X;
			y = q.Y;
			z = q.Z;
			w = q.W;
		}

		internal N.Quaternion Q => new N.Quaternion(x, y, z, w);

		public static Quaternion identity => new Quaternion(N.Quaternion.Identity);

		public static Quaternion Euler(float x, float y, float z) => new Quaternion(N.Quaternion.CreateFromYawPitchRoll(y * Rad, x * Rad, z * Rad));

		public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);

		public static Quaternion AngleAxis(float angle, Vector3 axis) => new Quaternion(N.Quaternion.CreateFromAxisAngle(axis.normalized.V, angle * Rad));

		/// <summary>
		/// Each angle in [0, 360), read off the rotation matrix so that Euler turns them back into
		/// this rotation.
		/// </summary>
		public Vector3 eulerAngles
		{
			get
			{
				double m10 = 2.0 * x * y + 2.0 * z * w, m11 = 1 - 2.0 * x * x - 2.0 * z * z, cosX = Math.Sqrt(m10 * m10 + m11 * m11);
				double ex = Math.Atan2(2.0 * x * w - 2.0 * y * z, cosX), ey, ez = 0;
				if (cosX > 1e-3)
				{
					ey = Math.Atan2(2.0 * x * z + 2.0 * y * w, 1 - 2.0 * x * x - 2.0 * y * y);
					ez = Math.Atan2(m10, m11);
				}
				else
					ey = Math.Atan2(2.0 * y * w - 2.0 * x * z, 1 - 2.0 * y * y - 2.0 * z * z);
				return new Vector3(Wrap((float)(ex * Deg)), Wrap((float)(ey * Deg)), Wrap((float)(ez * Deg)));
			}
		}

		static float Wrap(float angle)
		{
			angle = angle % 360 + 0f;
			if (angle < 0)
				angle += 360;
			return angle >= 360 ? 0 : angle;
		}

		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			Vector3 f = forward.normalized;
			Vector3 r = Vector3.Cross(upwards, f).normalized;
			Vector3 u = Vector3.Cross(f, r);
			N.Matrix4x4 m = new N.Matrix4x4(r.x, r.y, r.z, 0, u.x, u.y, u.z, 0, f.x, f.y, f.z, 0, 0, 0, 0, 1);
			return new Quaternion(N.Quaternion.Normalize(N.Quaternion.CreateFromRotationMatrix(m)));
		}

		public static float Angle(Quaternion a, Quaternion b)
		{
			float dot = Math.Min(Math.Abs(N.Quaternion.Dot(a.Q, b.Q)), 1);
			return (float)(2 * Math.Acos(dot)) * Deg;
		}

		/// <summary>
		/// Slerp clamps t, so a negative maxDegreesDelta stays at from, where Unity turns away from
		/// to; turns under 1e-3 degrees snap straight to to, where Unity snaps only at zero.
		/// </summary>
		public static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegreesDelta)
		{
			float angle = Angle(from, to);
			return angle < 1e-3f ? to : Slerp(from, to, maxDegreesDelta / angle);
		}

		public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => new Quaternion(N.Quaternion.Slerp(a.Q, b.Q, Math.Clamp(t, 0, 1)));

		public static Quaternion Inverse(Quaternion q) => new Quaternion(N.Quaternion.Inverse(q.Q));

		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(a.Q * b.Q);

		public static Vector3 operator *(Quaternion q, Vector3 v) => new Vector3(N.Vector3.Transform(v.V, q.Q));
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public Color(float r, float g, float b) : this(r, g, b, 1)
		{
		}

		public static Color black => new Color(0, 0, 0, 1);

		/// <summary>
		/// Any index but 0, 1 or 2 reads or writes a here, unlike Unity, which throws for an index
		/// outside 0 to 3.
		/// </summary>
		public float this[int index]
		{
			get => index == 0 ? r : index == 1 ? g : index == 2 ? b : a;
			set
			{
				if (index == 0)
					r = value;
				else if (index == 1)
					g = value;
				else if (index == 2)
					b = value;
				else
					a = value;
			}
		}

		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
	}

	public static class Mathf
	{
		public static int FloorToInt(float f) => (int)Math.Floor(f);

		public static int RoundToInt(float f) => (int)Math.Round(f, MidpointRounding.ToEven);

		public static float Abs(float f) => Math.Abs(f);

		public static float Min(float a, float b) => Math.Min(a, b);

		/// <summary>
		/// The signed shortest turn from current to target, in (-180, 180].
		/// </summary>
		public static float DeltaAngle(float current, float target)
		{
			float delta = (target - current) % 360;
			if (delta < 0)
				delta += 360;
			return delta > 180 ? delta - 360 : delta;
		}
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();

		public static int Range(int min, int max) => min < max ? random.Next(min, max) : min;

		/// <summary>
		/// NextDouble stays below 1, so max itself is never returned, unlike Unity, where both ends
		/// are inclusive.
		/// </summary>
		public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
	}

	public struct Ray
	{
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction.normalized;
		}
	}
}
