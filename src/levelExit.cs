/*
 * When the player enters this trigger within 5 units of its centre, fades the camera, disables
 * player input, and loads NextLevel one second later.
 */
using UnityEngine;

public class LevelExit : MonoBehaviour {
  public string NextLevel = "StripeWorld";

  private float m_loadTimer;

  void Update() {
    if (m_loadTimer > 0) {
      m_loadTimer -= Time.deltaTime;
      if (m_loadTimer <= 0) {
        // Saves a seed from the clock before loading.
        PlayerPrefs.SetInt("Seed", (int)System.DateTime.Now.Ticks);
        Application.LoadLevel(NextLevel);
      }
    }
  }

  void OnTriggerEnter(Collider other) {
    if (other.tag == "Player" && Vector3.Distance(other.transform.position, transform.position) < 5) {
      CameraFade.instance.FadeOut(1f);
      m_loadTimer = 1.0f;
      other.SendMessage("DisableInput");
    }
  }
}
