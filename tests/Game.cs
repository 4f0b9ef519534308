/*
 * Runs a level as the example builds it, through the stand-in engine: the helpers of the tests.
 * The engine is static, so the tests run one at a time.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Game {
  /// <summary>Loads the level under the seed and runs its first frame, with the turrets idle.</summary>
  public static void Load(string level = "Level1", int seed = 7) {
    Input.Held.Clear();
    PlayerPrefs.SetInt("Seed", seed);
    Application.LevelBuilder = Level.Build;
    Application.LoadLevel(level);
    Application.RunFrame();
    WorldGenerator.instance.TurretPrefab.enabled = false;
    Run(1 / 60f);
  }

  public static void Run(float seconds) {
    for (int frame = 0; frame < Math.Round(seconds * 60); frame++) {
      Application.RunFrame();
    }
  }

  public static void Press(string button) {
    Input.Held[button] = 1;
    Run(1 / 60f);
    Input.Held.Remove(button);
  }

  public static Transform Player { get { return GameObject.FindWithTag("Player").transform; } }
  public static Gun Gun { get { return Player.GetComponentInChildren<Gun>(); } }
  public static float Fade { get { return GUI.Drawn.Single(d => d.texture == CameraFade.instance.FadeTexture).color.a; } }

  public static T[] All<T>() where T : Component {
    return (T[])Object.FindObjectsOfType(typeof(T));
  }

  public static Bullet Bullet(Vector3 position) {
    return ((Rigidbody)Object.Instantiate(Gun.BulletPrefab, position, Quaternion.identity)).GetComponent<Bullet>();
  }

  /// <summary>A trigger box where the player stands.</summary>
  public static GameObject Trigger() {
    GameObject trigger = new GameObject("Trigger");
    trigger.AddComponent<BoxCollider>().isTrigger = true;
    trigger.transform.position = Player.position;
    return trigger;
  }
}
