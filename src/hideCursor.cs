/*
 * Hides the mouse cursor once, when the component starts.
 */
using UnityEngine;

public class HideCursor : MonoBehaviour {
  void Start () {
    Screen.showCursor = false;
  }
}
