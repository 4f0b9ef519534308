/*
 * Types a line-wrapped message onto the TextMesh at about 420 characters per second. It fades
 * every child renderer's alpha in over 0.25 seconds, or out when the message is empty. Each Show
 * call restarts typing from zero.
 */
using System;
using UnityEngine;

[RequireComponent (typeof (TextMesh))]
public class Message : MonoBehaviour {
  public string InitialMessage = string.Empty;
  public int LineWidth = 20;

  TextMesh m_text;
  string m_message;
  float m_displayedChars;

  Renderer[] m_renderers;

  private Lerper m_alphaLerp = new Lerper();

  /// <summary>
  /// MessageList compares this truncated count with a message's length to know when typing has
  /// finished.
  /// </summary>
  public int displayedChars { get { return (int)m_displayedChars; } }

  void Start() {
    m_text = GetComponent<TextMesh>();
    m_renderers = GetComponentsInChildren<Renderer>();
    print("found " + m_renderers.Length + " renderers");
    Show(InitialMessage, LineWidth);
  }

  public void Show(string message, int lineWidth = 20) {
    InitialMessage = message;
    m_message = message.LineWrap(lineWidth, false);
    m_displayedChars = 0;
    if (string.IsNullOrEmpty(m_message)) {
      m_alphaLerp.Begin(1.0f, 0.0f, 0.25f);
    } else {
      m_alphaLerp.Begin(0.0f, 1.0f, 0.25f);
    }
  }

  void Update() {
    if (m_displayedChars < m_message.Length) {
      // At 60 fps about 7 characters appear per frame. The clamp keeps Substring within the
      // wrapped message's length.
      m_displayedChars = Mathf.Clamp(m_displayedChars + Time.deltaTime * 420.0f, 0, m_message.Length);
      if (m_text) {
        m_text.text = m_message.Substring(0, (int)m_displayedChars);
      }
    }
    if (!m_alphaLerp.done) {
      m_alphaLerp.Update();
      Array.ForEach<Renderer>(m_renderers, r => r.SetAlpha(m_alphaLerp.value));
    }
  }
}
