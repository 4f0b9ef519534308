/*
 * Drives each child's Tread clip by hand. Setting its speed to zero stops normal playback. Time
 * then advances by 0.05 times the squared horizontal speed each frame.
 */
using System;
using UnityEngine;

public class TreadAnimation : MonoBehaviour {
  Animation[] m_treads;
  float m_animTime;
  float m_treadSpacing;
  public CharacterMotor Motor;

  void Start() {
    m_treads = GetComponentsInChildren<Animation>();
    // This spreads the treads evenly along the clip: a 2-second clip shared by 4 treads gives
    // offsets of 0.5 seconds.
    m_treadSpacing = m_treads[0]["Tread"].length / m_treads.Length;
    Array.ForEach(m_treads, a => a["Tread"].speed = 0);
  }

  void Update() {
    var vel = Motor.movement.velocity;
    m_animTime += (vel.x * vel.x + vel.z * vel.z) * 0.05f;
    for (int i = 0; i < m_treads.Length; ++i) {
      m_treads[i]["Tread"].time = m_animTime + i * m_treadSpacing;
    }
  }
}
