/*
 * Stand-in for the Unity engine's host services, not Unity itself: input that the host sets, a
 * fixed frame time, a screen and GUI that record what they would draw, PlayerPrefs in memory,
 * resources and levels that the host registers, and the frame loop that the host runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public static class Input {
  /// <summary>Host: the buttons, keys and axes held now, with their values.</summary>
  public static Dictionary<string, float> Held = new Dictionary<string, float>();
  static HashSet<string> s_heldLastFrame = new HashSet<string>();

  public static bool GetButton(string name) { return Held.ContainsKey(name); }
  public static bool GetButtonDown(string name) { return GetKeyDown(name); }
  public static bool GetKeyDown(string key) { return Held.ContainsKey(key) && !s_heldLastFrame.Contains(key); }
  public static float GetAxis(string name) { return Held.TryGetValue(name, out float value) ? value : 0; }
  internal static void EndFrame() { s_heldLastFrame = new HashSet<string>(Held.Keys); }
}

public static class Time {
  public static float deltaTime { get { return 1f / 60; } }
}

public static class Screen {
  public static int width = 1024, height = 768;
  public static bool showCursor = true;
}

public static class GUI {
  public static Color contentColor = Color.white, color = Color.white;
  /// <summary>Host: what was drawn this frame, with the colour it was drawn in.</summary>
  public static List<(Rect rect, Texture2D texture, Color color)> Drawn = new List<(Rect, Texture2D, Color)>();

  public static void DrawTexture(Rect position, Texture2D image, ScaleMode scaleMode = ScaleMode.StretchToFill) {
    Drawn.Add((position, image, color));
  }
}

public static class PlayerPrefs {
  static readonly Dictionary<string, int> s_values = new Dictionary<string, int>();
  public static bool HasKey(string key) { return s_values.ContainsKey(key); }
  public static int GetInt(string key) { return s_values.TryGetValue(key, out int value) ? value : 0; }
  public static void SetInt(string key, int value) { s_values[key] = value; }
}

public static class Resources {
  static readonly Dictionary<string, GameObject> s_prefabs = new Dictionary<string, GameObject>();

  /// <summary>Host: makes a prefab loadable by its path.</summary>
  public static void Register(string path, GameObject prefab) { s_prefabs[path] = prefab; }

  public static Object Load(string path, Type type = null) {
    GameObject prefab = s_prefabs[path];
    return type == null || type == typeof(GameObject) ? prefab : prefab.GetComponent(type);
  }
}

public static class Application {
  /// <summary>Host: builds the named level's scene.</summary>
  public static Action<string> LevelBuilder;
  /// <summary>Host: set once Quit was called.</summary>
  public static bool HasQuit;
  static readonly List<string> s_levels = new List<string>();
  static string s_levelToLoad;

  public static int loadedLevel { get; private set; }
  /// <summary>Host: the name of the level loaded last.</summary>
  public static string loadedLevelName { get { return s_levels[loadedLevel]; } }

  public static void LoadLevel(string name) { s_levelToLoad = name; }
  public static void LoadLevel(int index) { s_levelToLoad = s_levels[index]; }
  public static void Quit() { HasQuit = true; }

  /// <summary>Host: one frame, then the destroys and a level load that it asked for.</summary>
  public static void RunFrame() {
    foreach (MonoBehaviour b in Scene.Active<MonoBehaviour>().ToList())
      if (!b.m_started && Runs(b)) {
        b.m_started = true;
        if (Scene.Send(b, "Start") is IEnumerator routine) b.StartCoroutine(routine);
      }
    Each("FixedUpdate");
    Physics.Step();
    Each("Update");
    foreach (Coroutine c in Scene.s_coroutines.ToList()) c.Resume();
    Scene.s_coroutines.RemoveAll(c => c.m_done);
    Each("LateUpdate");
    GUI.Drawn.Clear();
    Each("OnGUI");
    Input.EndFrame();
    foreach (GameObject g in Scene.s_toDestroy) if (!g.m_destroyed) Scene.Destroy(g);
    Scene.s_toDestroy.Clear();
    if (s_levelToLoad != null) {
      foreach (GameObject g in Scene.s_objects.Where(g => !g.transform.m_parent).ToList()) Scene.Destroy(g);
      Scene.s_coroutines.Clear();
      if (!s_levels.Contains(s_levelToLoad)) s_levels.Add(s_levelToLoad);
      loadedLevel = s_levels.IndexOf(s_levelToLoad);
      s_levelToLoad = null;
      LevelBuilder(loadedLevelName);
    }
  }

  static void Each(string message) {
    foreach (MonoBehaviour b in Scene.Active<MonoBehaviour>().ToList())
      if (b.m_started && Runs(b)) Scene.Send(b, message);
  }

  static bool Runs(MonoBehaviour b) { return b.enabled && b.gameObject.activeInHierarchy && !b.m_destroyed; }
}
