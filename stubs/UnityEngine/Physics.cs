/*
 * Stand-in for the Unity engine's physics, not Unity itself: every collider is the world axis-aligned
 * box around its object's box (a character controller's 2 high, others' a unit cube, placed, scaled
 * and turned as the object); bodies move by their velocity with no collision response; contacts
 * send OnTriggerEnter or OnCollisionEnter once until the two part.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public enum ForceMode { Force, Impulse }

public class Collider : Component {
  public bool enabled = true, isTrigger;
  public string material = "Default";
  internal Bounds bounds { get { return new Bounds(transform, size); } }
  /// <summary>The unscaled box: a unit cube, as a box or sphere collider's default size.</summary>
  internal virtual Vector3 size { get { return new Vector3(1, 1, 1); } }
}

public class BoxCollider : Collider { }

public class SphereCollider : Collider { }

public class CharacterController : Collider {
  public bool isGrounded { get; private set; }
  /// <summary>The default capsule, 2 high and 1 across.</summary>
  internal override Vector3 size { get { return new Vector3(1, 2, 1); } }

  /// <summary>Moves freely, except that a downward move stops on a solid collider whose top it passes below its centre.</summary>
  public void Move(Vector3 motion) {
    Bounds me = bounds;
    Vector3 p = transform.position + motion;
    isGrounded = false;
    if (motion.y < 0)
      foreach (Collider c in Physics.Colliders()) {
        Bounds b = c.bounds;
        if (c == this || c.isTrigger || b.max.y > me.center.y || b.max.y < me.min.y + motion.y
          || Math.Abs(p.x - b.center.x) >= me.extents.x + b.extents.x || Math.Abs(p.z - b.center.z) >= me.extents.z + b.extents.z)
          continue;
        p.y = Math.Max(p.y, b.max.y + me.extents.y);
        isGrounded = true;
      }
    transform.position = p;
  }
}

public class Rigidbody : Component {
  public float mass = 1;
  public Vector3 velocity;
  public bool useGravity = true, isKinematic;
  public int solverIterationCount = 6;

  public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) {
    velocity += force / mass * (mode == ForceMode.Impulse ? 1 : Time.deltaTime);
  }

  public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force) { AddForce(force, mode); }

  /// <summary>Pushes away from the position, less with distance and none beyond the radius.</summary>
  public void AddExplosionForce(float force, Vector3 position, float radius, float upwardsModifier) {
    float distance = Vector3.Distance(transform.position, position);
    if (distance <= radius)
      AddForce((transform.position - position + Vector3.up * upwardsModifier).normalized * force * (1 - distance / radius));
  }
}

public class Collision {
  public Collider collider;
}

public struct RaycastHit {
  public Vector3 point;
  public Collider collider;
  public Transform transform { get { return collider.transform; } }
  public Rigidbody rigidbody { get { return collider.rigidbody; } }
}

public static class Physics {
  static HashSet<(Collider, Collider)> s_touching = new HashSet<(Collider, Collider)>();

  internal static List<Collider> Colliders() {
    return Scene.Active<Collider>().Where(c => c.enabled).ToList();
  }

  public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1) {
    return Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && Vector3.Distance(position, Closest(c.bounds, position)) <= radius).ToArray();
  }

  static Vector3 Closest(Bounds b, Vector3 p) {
    return new Vector3(Mathf.Clamp(p.x, b.min.x, b.max.x), Mathf.Clamp(p.y, b.min.y, b.max.y), Mathf.Clamp(p.z, b.min.z, b.max.z));
  }

  /// <summary>The nearest collider along the ray, skipping any that holds the ray's origin.</summary>
  public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance = float.PositiveInfinity) {
    hit = new RaycastHit();
    Vector3 d = direction.normalized;
    float nearest = maxDistance;
    foreach (Collider c in Colliders()) {
      Bounds b = c.bounds;
      if (Closest(b, origin).Equals(origin)) continue;
      float near = 0, far = float.PositiveInfinity;
      for (int axis = 0; axis < 3; axis++) {
        float o = Axis(origin, axis), v = Axis(d, axis), lo = Axis(b.min, axis), hi = Axis(b.max, axis);
        if (Math.Abs(v) < 1e-7f) { if (o < lo || o > hi) far = -1; continue; }
        float t1 = (lo - o) / v, t2 = (hi - o) / v;
        near = Math.Max(near, Math.Min(t1, t2));
        far = Math.Min(far, Math.Max(t1, t2));
      }
      if (near <= far && near < nearest) {
        nearest = near;
        hit = new RaycastHit { collider = c, point = origin + d * near };
      }
    }
    return hit.collider != null;
  }

  static float Axis(Vector3 v, int axis) { return axis == 0 ? v.x : axis == 1 ? v.y : v.z; }

  static bool Moves(Collider c) { return c is CharacterController || c.rigidbody; }

  /// <summary>One step: bodies move by their velocity, then new contacts are told.</summary>
  internal static void Step() {
    foreach (Rigidbody body in Scene.Active<Rigidbody>().ToList())
      if (!body.isKinematic) {
        if (body.useGravity) body.velocity += Vector3.up * -9.81f * Time.deltaTime;
        body.transform.position += body.velocity * Time.deltaTime;
      }
    List<Collider> all = Colliders();
    Bounds[] bounds = all.Select(c => c.bounds).ToArray();
    var touching = new HashSet<(Collider, Collider)>();
    for (int i = 0; i < all.Count; i++) {
      if (!Moves(all[i])) continue;
      for (int j = 0; j < all.Count; j++) {
        Collider a = all[i], b = all[j];
        if (j == i || (j < i && Moves(b)) || a.gameObject == b.gameObject || !Overlap(bounds[i], bounds[j])) continue;
        touching.Add((a, b));
        if (s_touching.Contains((a, b))) continue;
        if (a.isTrigger || b.isTrigger) {
          a.gameObject.Send("OnTriggerEnter", b);
          b.gameObject.Send("OnTriggerEnter", a);
        }
        else {
          a.gameObject.Send("OnCollisionEnter", new Collision { collider = b });
          b.gameObject.Send("OnCollisionEnter", new Collision { collider = a });
        }
      }
    }
    s_touching = touching;
  }

  static bool Overlap(Bounds a, Bounds b) {
    return Math.Abs(a.center.x - b.center.x) < a.extents.x + b.extents.x
      && Math.Abs(a.center.y - b.center.y) < a.extents.y + b.extents.y
      && Math.Abs(a.center.z - b.center.z) < a.extents.z + b.extents.z;
  }
}
