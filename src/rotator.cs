using UnityEngine;

public class Rotator : MonoBehaviour {
  Transform m_transform;
  public Vector3 Axis = Vector3.up;
  public float Speed = 10.0f;

  // Use this for initialization
  void Start () {
    m_transform = transform;
  }
  
  // Update is called once per frame
  void Update () {
    m_transform.Rotate(Axis, Speed * Time.deltaTime);
  }
}
