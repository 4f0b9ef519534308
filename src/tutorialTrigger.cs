/*
 * The first time the player enters, shows TutorialMessage wrapped at 65 columns, then disables
 * this trigger.
 */
using UnityEngine;

public class TutorialTrigger : MonoBehaviour {
  public string TutorialMessage;
  public Message Display;

  void OnTriggerEnter(Collider col) {
    if (col.tag == "Player") {
      Display.Show(TutorialMessage, 65);
      collider.enabled = false;
    }
  }
}
