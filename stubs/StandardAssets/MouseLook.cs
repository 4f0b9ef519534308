/*
 * Stand-in for the Standard Assets' MouseLook, not the asset itself: turns its object by the
 * "Mouse X" axis about its up axis and by the "Mouse Y" axis about its right axis.
 */
using UnityEngine;

public class MouseLook : MonoBehaviour {
  /// <summary>Degrees a second for an axis held at 1; 0 leaves that axis alone.</summary>
  public float SensitivityX = 180, SensitivityY = 180;

  void Update() {
    transform.Rotate(Vector3.up, Input.GetAxis("Mouse X") * SensitivityX * Time.deltaTime);
    transform.Rotate(Vector3.right, -Input.GetAxis("Mouse Y") * SensitivityY * Time.deltaTime);
  }
}
