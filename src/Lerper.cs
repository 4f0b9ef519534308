/*
 * Moves a value from one number to another over a duration along an easing curve: Begin starts it,
 * Update advances it by the frame time, value reads it and done tells when the time is up. A
 * Lerper never begun is done, with value 0.
 */
using System;
using UnityEngine;

public class Lerper {
  static readonly Func<float, float>[] s_curves = {
    Easing.linear,
    Easing.Expo.easeIn, Easing.Expo.easeOut, Easing.Expo.easeInOut,
    Easing.Bounce.easeIn, Easing.Bounce.easeOut, Easing.Bounce.easeInOut,
    Easing.Back.easeIn, Easing.Back.easeOut, Easing.Back.easeInOut,
  };

  Func<float, float> m_easing;
  float m_from;
  float m_to;
  float m_duration;
  float m_elapsed;

  public Lerper() : this(Easing.linear) {
  }

  public Lerper(EasingType easing) : this(s_curves[(int)easing]) {
  }

  public Lerper(Func<float, float> easing) {
    m_easing = easing;
  }

  public float value { get { return m_duration > 0 ? m_from + (m_to - m_from) * m_easing(m_elapsed / m_duration) : m_to; } }
  public bool done { get { return m_elapsed >= m_duration; } }

  public void Begin(float from, float to, float duration) {
    m_from = from;
    m_to = to;
    m_duration = duration;
    m_elapsed = 0;
  }

  public void Update() {
    m_elapsed = Mathf.Min(m_elapsed + Time.deltaTime, m_duration);
  }
}
