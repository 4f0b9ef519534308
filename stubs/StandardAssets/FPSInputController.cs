/*
 * Stand-in for the Standard Assets' FPSInputController, not the asset itself: hands the
 * "Horizontal" and "Vertical" axes, turned to the object's facing, to its CharacterMotor.
 */
using UnityEngine;

public class FPSInputController : MonoBehaviour {
  CharacterMotor m_motor;

  void Start() {
    m_motor = GetComponent<CharacterMotor>();
  }

  void Update() {
    m_motor.InputMoveDirection = transform.rotation * new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));
  }
}
