/*
 * Shows Title through the scene's Message for ten seconds, then sends an empty string, which makes
 * Message fade out. An empty Title does nothing.
 */
using UnityEngine;

public class LevelTitle : MonoBehaviour {
  public string Title;
  Message m_message;
  float m_hideTimer;

  void Start() {
    if (!string.IsNullOrEmpty(Title)) {
      m_message = FindObjectOfType(typeof(Message)) as Message;
      m_message.Show(Title, 20);
      m_hideTimer = 10.0f;
    }
  }

  void Update() {
    if (m_hideTimer > 0) {
      m_hideTimer -= Time.deltaTime;
      if (m_hideTimer <= 0) {
        m_message.Show(string.Empty, 20);
      }
    }
  }
}
