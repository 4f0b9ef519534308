/*
 * Stand-in for the Standard Assets' CharacterMotor, not the asset itself: each frame moves the
 * CharacterController by the input it was handed times Speed, falling while not grounded, then
 * forgets the input, so a disabled input controller leaves it still.
 */
using UnityEngine;

public class CharacterMotor : MonoBehaviour {
  public class Movement {
    public Vector3 velocity;
  }

  public Movement movement = new Movement();
  public Vector3 InputMoveDirection;
  public float Speed = 6, Gravity = 20;

  CharacterController m_controller;

  void Start() {
    m_controller = GetComponent<CharacterController>();
  }

  void LateUpdate() {
    float fall = m_controller.isGrounded ? 0 : movement.velocity.y - Gravity * Time.deltaTime;
    movement.velocity = new Vector3(InputMoveDirection.x * Speed, fall, InputMoveDirection.z * Speed);
    m_controller.Move((movement.velocity - Vector3.up) * Time.deltaTime);
    InputMoveDirection = Vector3.zero;
  }

  public bool IsGrounded() {
    return m_controller.isGrounded;
  }
}
