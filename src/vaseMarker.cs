/*
 * On start, spawns the Vase resource at this marker's position and rotation.
 */
using UnityEngine;

public class VaseMarker : MonoBehaviour {
  void Start() {
    Instantiate(Resources.Load("Vase"), transform.position, transform.rotation);
  }
}
