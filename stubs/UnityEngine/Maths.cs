/*
 * Stand-in for the Unity engine's maths, not Unity itself: vectors, quaternions (handed on to
 * System.Numerics, in Unity's convention: Euler turns by z, then x, then y), colours and Random.
 */
using System;
using N = System.Numerics;

namespace UnityEngine;

public struct Vector2 {
  public float x, y;
  public Vector2(float x, float y) { this.x = x; this.y = y; }
}

public struct Vector3 {
  public float x, y, z;
  public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

  public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
  public static Vector3 up { get { return new Vector3(0, 1, 0); } }
  public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
  public static Vector3 right { get { return new Vector3(1, 0, 0); } }

  public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
  public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
  public void Normalize() { this = normalized; }

  public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
  public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
  public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * Mathf.Clamp01(t); }

  public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
  public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
  public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
  public static Vector3 operator *(Vector3 a, float f) { return new Vector3(a.x * f, a.y * f, a.z * f); }
  public static Vector3 operator *(float f, Vector3 a) { return a * f; }
  public static Vector3 operator /(Vector3 a, float f) { return new Vector3(a.x / f, a.y / f, a.z / f); }

  internal N.Vector3 n { get { return new N.Vector3(x, y, z); } }
  internal static Vector3 From(N.Vector3 v) { return new Vector3(v.X, v.Y, v.Z); }
  internal static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
  public override string ToString() { return string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z); }
}

public struct Quaternion {
  const float Deg2Rad = (float)Math.PI / 180;
  internal N.Quaternion q;
  Quaternion(N.Quaternion q) { this.q = q; }

  public static Quaternion identity { get { return new Quaternion(N.Quaternion.Identity); } }
  public static Quaternion Euler(float x, float y, float z) { return new Quaternion(N.Quaternion.CreateFromYawPitchRoll(y * Deg2Rad, x * Deg2Rad, z * Deg2Rad)); }
  public static Quaternion Euler(Vector3 angles) { return Euler(angles.x, angles.y, angles.z); }
  public static Quaternion AngleAxis(float angle, Vector3 axis) { return new Quaternion(N.Quaternion.CreateFromAxisAngle(axis.normalized.n, angle * Deg2Rad)); }

  public static Quaternion LookRotation(Vector3 forward) {
    Vector3 f = forward.normalized;
    return Euler((float)-Math.Asin(f.y) / Deg2Rad, (float)Math.Atan2(f.x, f.z) / Deg2Rad, 0);
  }

  public static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegrees) {
    float angle = (float)Math.Acos(Math.Min(Math.Abs(N.Quaternion.Dot(from.q, to.q)), 1)) * 2 / Deg2Rad;
    return angle == 0 ? to : new Quaternion(N.Quaternion.Slerp(from.q, to.q, Math.Min(1, maxDegrees / angle)));
  }

  public static Quaternion Slerp(Quaternion a, Quaternion b, float t) { return new Quaternion(N.Quaternion.Slerp(a.q, b.q, Mathf.Clamp01(t))); }
  public static Quaternion Lerp(Quaternion a, Quaternion b, float t) { return new Quaternion(N.Quaternion.Lerp(a.q, b.q, Mathf.Clamp01(t))); }
  public static Quaternion operator *(Quaternion a, Quaternion b) { return new Quaternion(a.q * b.q); }
  public static Vector3 operator *(Quaternion a, Vector3 v) { return Vector3.From(N.Vector3.Transform(v.n, a.q)); }
  internal static Quaternion Inverse(Quaternion a) { return new Quaternion(N.Quaternion.Inverse(a.q)); }

  /// <summary>Angles in degrees, 0 to 360, that Euler turns back into this rotation.</summary>
  internal Vector3 eulerAngles {
    get {
      Vector3 f = this * Vector3.forward, r = this * Vector3.right, u = this * Vector3.up;
      var angles = new Vector3((float)Math.Asin(Mathf.Clamp(-f.y, -1, 1)), (float)Math.Atan2(f.x, f.z), (float)Math.Atan2(r.y, u.y)) / Deg2Rad;
      return new Vector3((angles.x + 360) % 360, (angles.y + 360) % 360, (angles.z + 360) % 360);
    }
  }
}

public struct Color {
  public float r, g, b, a;
  public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

  public static Color white { get { return new Color(1, 1, 1, 1); } }
  public static Color red { get { return new Color(1, 0, 0, 1); } }

  public static Color Lerp(Color x, Color y, float t) {
    t = Mathf.Clamp01(t);
    return new Color(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t);
  }
}

public struct Rect {
  public float x, y, width, height;
  public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
}

public static class Mathf {
  public static float Clamp(float value, float min, float max) { return Math.Max(min, Math.Min(max, value)); }
  public static float Min(float a, float b) { return Math.Min(a, b); }
  internal static float Clamp01(float value) { return Clamp(value, 0, 1); }
}

public static class Random {
  static System.Random s_random = new System.Random();

  /// <summary>The same seed gives the same numbers after it.</summary>
  public static int seed { set { s_random = new System.Random(value); } }
  /// <summary>
  /// NextDouble excludes 1, so value stays below 1 and the float Range stays below max, unlike
  /// Unity, whose Random.value and float Random.Range can return both ends.
  /// </summary>
  public static float value { get { return (float)s_random.NextDouble(); } }
  public static float Range(float min, float max) { return min + (max - min) * value; }
  public static int Range(int min, int max) { return max > min ? s_random.Next(min, max) : min; }
}
