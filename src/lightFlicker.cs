/*
 * Repeatedly eases the light's intensity to a random level between MinIntensity and MaxIntensity
 * over 0.25 to 0.75 seconds, starting each move from the last value.
 */
using UnityEngine;

public class LightFlicker : MonoBehaviour {
  public float MaxIntensity = 6.2f;
  public float MinIntensity = 1f;

  private Light m_light;
  private Lerper m_lerp = new Lerper();

  void Start() {
    m_light = light;
  }

  void Update() {
    if (!m_lerp.done) {
      m_lerp.Update();
      m_light.intensity = m_lerp.value;
    }
    if (m_lerp.done) {
      m_lerp.Begin(m_lerp.value, Random.Range(MinIntensity, MaxIntensity), Random.Range(0.25f, 0.75f));
    }
  }
}
