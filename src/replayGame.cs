using System;
using UnityEngine;

public class ReplayGame : MonoBehaviour {
  // Use this for initialization
  void Start () {
  }
  
  // Update is called once per frame
  void Update () {
    if (Input.GetKeyDown("y")) {
      PlayerPrefs.SetInt("Seed", (int)System.DateTime.Now.Ticks);
      Application.LoadLevel("Level1");
    } else if (Input.GetKeyDown("n")) {
      Application.Quit();
    }
  }
}
