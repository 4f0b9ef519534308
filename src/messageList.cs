/*
 * Once the player enters the trigger, steps through Messages one at a time. Fire1 advances only
 * after the current message has fully typed. After the last message it fades the camera when a
 * CameraFade exists and then loads LoadLevelOnComplete.
 */
using UnityEngine;

public class MessageList : MonoBehaviour {
  public string[] Messages;
  public Message Display;
  public int LineWidth = 60;
  public string LoadLevelOnComplete = "Tutorial";
  public Renderer ContinueRenderer;

  int currentMessage = 0;
  float m_loadTimer;

  void Start() {
    ContinueRenderer.enabled = false;
  }
    
  void OnTriggerEnter(Collider col) {
    if (col.tag == "Player") {
      Display.Show(Messages[currentMessage], LineWidth);
      // Disabling the trigger makes the sequence start only once.
      collider.enabled = false;
    }
  }

  void Update() {
    if (currentMessage < Messages.Length && Display.displayedChars >= Messages[currentMessage].Length) {
      ContinueRenderer.enabled = true;

      // A new Show resets the typed count, so holding the button does not skip the next message.
      if (Input.GetButton("Fire1")) {
        ContinueRenderer.enabled = false;
        currentMessage++;
        if (currentMessage < Messages.Length) {
          Display.Show(Messages[currentMessage], LineWidth);
        } else if (CameraFade.instance) {
          CameraFade.instance.FadeOut();
          // The extra 0.1 seconds lets the fade finish before loading.
          m_loadTimer = CameraFade.instance.fadeDuration + 0.1f;
        } else {
          Application.LoadLevel(LoadLevelOnComplete);
        }
      }
    }
    if (m_loadTimer > 0) {
      m_loadTimer -= Time.deltaTime;
      if (m_loadTimer <= 0) {
        Application.LoadLevel(LoadLevelOnComplete);
      }
    }
  }
}
