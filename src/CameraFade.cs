/*
 * Darkens the screen: FadeOut draws a full-screen texture whose alpha rises from 0 to 1 over the
 * duration. A new scene's CameraFade starts clear.
 */
using UnityEngine;

public class CameraFade : MonoBehaviour {
  public static CameraFade instance { get; private set; }

  public Texture2D FadeTexture;
  public float fadeDuration = 1.0f;

  private Lerper m_fade = new Lerper();

  void Awake() {
    instance = this;
  }

  void OnDestroy() {
    instance = null;
  }

  public void FadeOut() {
    FadeOut(fadeDuration);
  }

  public void FadeOut(float duration) {
    m_fade.Begin(0, 1, duration);
  }

  void Update() {
    if (!m_fade.done) {
      m_fade.Update();
    }
  }

  void OnGUI() {
    GUI.color = new Color(1, 1, 1, m_fade.value);
    GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), FadeTexture);
    GUI.color = Color.white;
  }
}
