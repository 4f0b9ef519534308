/*
 * While the player is alive, scales the movement sound with ground speed. When PlayerHealth
 * reaches zero, it disables input, rolls the player 90 degrees over half a second with a bounce,
 * and fades the camera. One second after the roll, it reloads the current level. When a
 * WorldGenerator exists, its seed is saved first so the reload rebuilds the same world.
 */
using System;
using UnityEngine;

public class Player : MonoBehaviour {
  public AudioSource MovingSound;
  public AudioSource DeathSound;

  PlayerHealth m_health;
  MouseLook[] m_look;
  FPSInputController m_move;
  CharacterMotor m_motor;
  Transform m_transform;
  Vector3 m_spawnPosition;
  Quaternion m_spawnRotation;

  bool m_bDeaded;
  Quaternion m_deathBeginRot;
  Quaternion m_deathEndRot;

  float m_respawnTimer;

  Lerper m_deathAnimation = new Lerper(Easing.Bounce.easeOut);

  void Start() {
    m_health = GetComponent<PlayerHealth>();
    m_look = GetComponentsInChildren<MouseLook>();
    m_move = GetComponent<FPSInputController>();
    m_motor = GetComponent<CharacterMotor>();
    m_transform = transform;
    m_spawnPosition = m_transform.position;
    m_spawnRotation = m_transform.rotation;
  }

  void Update() {
    if (!m_bDeaded) {
      if (m_motor.IsGrounded()) {
        var movement = m_motor.movement.velocity.magnitude;
        // A speed of 10 gives volume 1 and pitch 1.0; a speed of 5 gives volume 0.5 and pitch
        // 0.95.
        var val = movement / 10;
        if (!MovingSound.isPlaying) {
          MovingSound.Play();
        }
        MovingSound.volume = val;
        MovingSound.pitch = 0.9f + 0.1f * val;
      } else {
        MovingSound.volume = 0;
      }
    }

    // Setting m_bDeaded makes the death sequence start once.
    if (!m_bDeaded && m_health.health <= 0) {
      DisableInput();

      m_bDeaded = true;
      m_deathBeginRot = m_transform.rotation;
      m_deathEndRot = m_deathBeginRot * Quaternion.Euler(0, 0, 90);
      m_deathAnimation.Begin(0, 1, 0.5f);
      MovingSound.Stop();
      DeathSound.Play();
    }
    if (!m_deathAnimation.done) {
      m_deathAnimation.Update();
      m_transform.rotation = Quaternion.Slerp(m_deathBeginRot, m_deathEndRot, m_deathAnimation.value);
      // The fade starts on the frame the roll completes.
      if (m_deathAnimation.done) {
        CameraFade.instance.FadeOut(1f);
        m_respawnTimer = 1f;
      }
    }
    if (m_respawnTimer > 0) {
      m_respawnTimer -= Time.deltaTime;
      if (m_respawnTimer <= 0) {
        m_bDeaded = false;
        if (WorldGenerator.instance) {
          PlayerPrefs.SetInt("Seed", WorldGenerator.instance.seed);
        }
        Application.LoadLevel(Application.loadedLevel);
      }
    }
  }

  /// <summary>
  /// LevelExit also calls this through SendMessage. It turns off every MouseLook found on this
  /// object or its children.
  /// </summary>
  void DisableInput() {
    Array.ForEach(m_look, look => look.enabled = false);
    m_move.enabled = false;
  }

}
