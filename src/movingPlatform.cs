/*
 * Shuttles the platform between its start position and start plus MoveDirection, taking Duration
 * seconds per leg with expo easing. At the end of each leg it plays MoveSound when the sound
 * source is within 10 units of the player.
 */
using UnityEngine;

public class MovingPlatform : MonoBehaviour {
  public AudioSource MoveSound;
  public float Duration = 2.0f;
  public Vector3 MoveDirection;

  Transform m_transform;
  Vector3 m_startPos;
  Vector3 m_endPos;
  Transform m_thePlayer;

  Lerper m_lerp = new Lerper(Easing.Expo.easeInOut);

  void Start() {
    m_transform = transform;
    m_startPos = m_transform.localPosition;
    m_endPos = m_startPos + MoveDirection;
    m_lerp.Begin(0, 1, Duration);
    m_thePlayer = GameObject.FindWithTag("Player").transform;
  }

  void Update() {
    m_lerp.Update();
    m_transform.localPosition = Extensions.Lerp(m_startPos, m_endPos, m_lerp.value);

    if (m_lerp.done) {
      if (MoveSound && Vector3.Distance(MoveSound.transform.position, m_thePlayer.position) < 10) {
        MoveSound.Play();
      }
      // This reverses the leg: an end value of 1 starts a 1-to-0 leg, and an end value of 0 starts
      // a 0-to-1 leg.
      m_lerp.Begin(m_lerp.value, 1 - m_lerp.value, Duration);
    }
  }
}
