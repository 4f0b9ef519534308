/*
 * The start: does the host's part of the engine. It stores the seed given as the argument (else one
 * from the clock) as a level exit would, loads Level1 through the level builder, then runs each
 * line of standard input for half a second of game time at 60 frames a second and prints what the
 * screen would show. A line names what is held, comma-separated: "Fire1, Vertical=1, Mouse X=-0.5".
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Program {
  public static void Main(string[] args) {
    PlayerPrefs.SetInt("Seed", args.Length > 0 ? int.Parse(args[0]) : (int)DateTime.Now.Ticks);
    Application.LevelBuilder = Level.Build;
    Application.LoadLevel("Level1");
    Application.RunFrame();
    float time = 0;
    string line;
    while (!Application.HasQuit && (line = Console.ReadLine()) != null) {
      Input.Held.Clear();
      foreach (string held in line.Split(',').Select(h => h.Trim()).Where(h => h.Length > 0)) {
        string[] parts = held.Split('=');
        Input.Held[parts[0].Trim()] = parts.Length > 1 ? float.Parse(parts[1], CultureInfo.InvariantCulture) : 1;
      }
      for (int frame = 0; frame < 30 && !Application.HasQuit; frame++) {
        Application.RunFrame();
      }
      time += 0.5f;
      Console.WriteLine(Status(time));
    }
  }

  static string Status(float time) {
    GameObject player = GameObject.FindWithTag("Player");
    Turret[] turrets = ((Turret[])Object.FindObjectsOfType(typeof(Turret))).Where(t => t.collider.enabled).ToArray();
    Message message = Object.FindObjectOfType(typeof(Message)) as Message;
    Bullet[] bullets = ((Bullet[])Object.FindObjectsOfType(typeof(Bullet))).Where(b => b.renderer.enabled).ToArray();
    float fade = CameraFade.instance ? GUI.Drawn.Where(d => d.texture == CameraFade.instance.FadeTexture).Select(d => d.color.a).FirstOrDefault() : 0;
    return string.Format(CultureInfo.InvariantCulture,
      "{0:F1}s {1}: player at {2}, health {3:F0}, {4}, {5} live bullets (largest {10:F2}), {6} turrets ({7} aiming), message \"{8}\", fade {9:F2}",
      time, Application.loadedLevelName, player.transform.position, player.GetComponent<PlayerHealth>().health,
      player.transform.GetComponentInChildren<Gun>().armed ? "armed" : "unarmed",
      bullets.Length,
      turrets.Length, turrets.Count(t => t.m_target), message ? message.GetComponent<TextMesh>().text.Replace('\n', ' ') : "", fade,
      bullets.Select(b => b.transform.localScale.x).DefaultIfEmpty().Max());
  }
}
