/*
 * Regenerates 3 health per second while the gun is holstered. Armed hits cost full damage,
 * holstered hits a quarter. As health falls, the vignette grows, and each hit plays a chromatic
 * aberration and blur pulse.
 */
using UnityEngine;

public class PlayerHealth : CharacterHealth {
  public Texture2D healthBarBackground;
  public Texture2D healthBarForeground;
  public AudioSource HurtSound;

  public float healthBarWidth = 200;

  Gun m_gun;
  Vignetting m_injuredEffect;
  Lerper m_injuredLerp = new Lerper();

  void Start() {
    health = 100;
    m_gun = GetComponentInChildren<Gun>();
    m_injuredEffect = GetComponentInChildren<Vignetting>();
  }

  void Update() {
    if (!m_gun.armed && health > 0) {
      // The health > 0 check stops a dead player from regenerating.
      health = Mathf.Min(health + 3 * Time.deltaTime, 100);
    }
    // Health 100 gives intensity 0, 50 gives 6, and 0 gives 12.
    m_injuredEffect.intensity = 12 - (health / 100) * 12;
    if (!m_injuredLerp.done) {
      m_injuredLerp.Update();
      m_injuredEffect.chromaticAberration = m_injuredLerp.value;
      m_injuredEffect.blur = m_injuredLerp.value * 0.25f;
    }
  }

  public void TakeDamage(float amt) {
    HurtSound.Play();
    if (m_gun.armed) {
      health -= amt;
    } else {
      health -= amt * 0.25f;
    }
    if (health > 0) {
      m_injuredLerp.Begin(20, 0, 0.25f);
    } else {
      // On a fatal hit the pulse rises to 100 rather than fading.
      m_injuredLerp.Begin(20, 100, 0.25f);
    }
  }

  void OnGUI() {
    GUI.contentColor = Color.white;
    GUI.DrawTexture(new Rect(10, 10, healthBarWidth, 20), healthBarBackground);
    // At health 50 the foreground is 100 pixels wide on the default 200-pixel bar.
    GUI.DrawTexture(new Rect(10, 10, healthBarWidth * (health / 100), 20), healthBarForeground);
  }
}
