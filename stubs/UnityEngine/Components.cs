/*
 * Stand-in for the Unity engine's components, not Unity itself: Transform with its children, and
 * renderers, sounds, particles, lights, text and animation that hold their values and draw nothing.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class Transform : Component, IEnumerable {
  public Vector3 localPosition;
  public Quaternion localRotation = Quaternion.identity;
  public Vector3 localScale = new Vector3(1, 1, 1);
  internal Transform m_parent;
  internal List<Transform> m_children = new List<Transform>();

  public Transform parent { get { return m_parent; } }

  public Vector3 position {
    get { return m_parent ? m_parent.TransformPoint(localPosition) : localPosition; }
    set { localPosition = m_parent ? m_parent.InverseTransformPoint(value) : value; }
  }

  public Quaternion rotation {
    get { return m_parent ? m_parent.rotation * localRotation : localRotation; }
    set { localRotation = m_parent ? Quaternion.Inverse(m_parent.rotation) * value : value; }
  }

  public Vector3 eulerAngles { get { return rotation.eulerAngles; } }
  internal Vector3 lossyScale { get { return m_parent ? Vector3.Scale(m_parent.lossyScale, localScale) : localScale; } }

  public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }
  public Vector3 TransformPoint(Vector3 point) { return position + rotation * Vector3.Scale(lossyScale, point); }

  Vector3 InverseTransformPoint(Vector3 point) {
    Vector3 p = Quaternion.Inverse(rotation) * (point - position), s = lossyScale;
    return new Vector3(p.x / s.x, p.y / s.y, p.z / s.z);
  }

  public void Rotate(Vector3 axis, float angle) { localRotation = localRotation * Quaternion.AngleAxis(angle, axis); }
  /// <summary>
  /// Only direct children are searched, by exact name; unlike Unity, a path such as "a/b" is not
  /// followed.
  /// </summary>
  public Transform Find(string name) { return m_children.FirstOrDefault(c => c.name == name); }
  public IEnumerator GetEnumerator() { return m_children.ToList().GetEnumerator(); }

  /// <summary>This transform and all below it, depth first.</summary>
  internal IEnumerable<Transform> Descendants() {
    return new[] { this }.Concat(m_children.SelectMany(c => c.Descendants()));
  }
}

public struct Bounds {
  public Vector3 center, extents;

  /// <summary>The world box around a box of the given size, placed, scaled and turned as the transform.</summary>
  internal Bounds(Transform t, Vector3 size) {
    center = t.position;
    Vector3 s = Vector3.Scale(t.lossyScale, size) * 0.5f;
    Quaternion r = t.rotation;
    extents = Abs(r * new Vector3(s.x, 0, 0)) + Abs(r * new Vector3(0, s.y, 0)) + Abs(r * new Vector3(0, 0, s.z));
  }

  static Vector3 Abs(Vector3 v) { return new Vector3(System.Math.Abs(v.x), System.Math.Abs(v.y), System.Math.Abs(v.z)); }

  internal Vector3 min { get { return center - extents; } }
  internal Vector3 max { get { return center + extents; } }
}

public class Material {
  public Color color = Color.white;
  public Vector2 mainTextureOffset;
}

public class Renderer : Component {
  public bool enabled = true;
  public Material material = new Material();
  /// <summary>
  /// Every renderer's bounds are a unit cube at its transform, unlike Unity, which uses the mesh's
  /// own bounds.
  /// </summary>
  public Bounds bounds { get { return new Bounds(transform, new Vector3(1, 1, 1)); } }
}

public class AudioSource : Component {
  public float volume = 1, pitch = 1;
  public bool isPlaying { get; private set; }
  /// <summary>
  /// isPlaying stays true until Stop, unlike Unity, where it turns false when the clip ends.
  /// </summary>
  public void Play() { isPlaying = true; }
  public void Stop() { isPlaying = false; }
}

public class ParticleSystem : Component {
  public float startSize = 1, startSpeed = 1;
  /// <summary>
  /// Play emits nothing in this stub, unlike Unity's.
  /// </summary>
  public void Play() { }
}

public class Light : Component {
  public float intensity = 1;
}

public class TextMesh : Component {
  public string text = "";
}

public class LineRenderer : Component {
  readonly Vector3[] m_positions = new Vector3[2];
  public void SetPosition(int index, Vector3 position) { m_positions[index] = position; }
}

public class AnimationState {
  internal string m_name;
  public float length = 1, speed = 1, time;
}

public class Animation : Component {
  readonly List<AnimationState> m_states = new List<AnimationState>();

  /// <summary>The named clip's state; a clip the host never gave is made one second long.</summary>
  public AnimationState this[string name] {
    get {
      AnimationState state = m_states.FirstOrDefault(s => s.m_name == name);
      if (state == null) m_states.Add(state = new AnimationState { m_name = name });
      return state;
    }
  }
}

public class Texture2D : Object { }

public enum ScaleMode { StretchToFill, ScaleToFit }
