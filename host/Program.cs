using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// Does Unity's part: loads the scenes, runs frames and feeds the typed commands to the game.
/// Options: --prefs FILE (where the prefs are kept), --screen WIDTHxHEIGHT.
/// </summary>
public static class Program {
  private const int HOLD_FRAMES = 3;
  
  public static int Main(string[] args) {
    for (int i = 0; i + 1 < args.Length; i += 2) {
      if (args[i] == "--prefs") { PlayerPrefs.path = args[i + 1]; }
      if (args[i] == "--screen") {
        string[] size = args[i + 1].Split('x');
        Screen.width = int.Parse(size[0]);
        Screen.height = int.Parse(size[1]);
      }
    }
    Start();
    string line;
    while (!Engine.quit && (line = Console.ReadLine()) != null) {
      Run(line);
    }
    PlayerPrefs.Save();
    return 0;
  }
  
  /// <summary>
  /// Starts the game at Title, as the player does.
  /// </summary>
  public static void Start() {
    Resources.root = FindResources();
    Scenes.Register();
    Application.LoadLevel("Title");
    Engine.Frame();
    Engine.Frame();
  }
  
  /// <summary>
  /// Runs one command: tap X Y, rclick X Y, key NAME, wait SECONDS, show or pause.
  /// </summary>
  public static void Run(string line) {
    string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0) { return; }
    switch (words[0]) {
      case "tap": Click(Point(words), 0); break;
      case "rclick": Click(Point(words), 1); break;
      case "key":
        KeyCode key;
        if (words.Length < 2 || !Enum.TryParse(words[1], out key)) {
          Console.WriteLine("unknown key");
          return;
        }
        Engine.KeyDown(key);
        Frames(2);
        break;
      case "wait": Frames((int) Math.Round(Number(words, 1) / Engine.frame_time)); break;
      case "show": Console.Write(Show()); break;
      case "pause":
        Engine.Pause();
        Frames(1);
        break;
      default: Console.WriteLine("unknown command: " + words[0]); break;
    }
  }
  
  /// <summary>
  /// The scene, what its camera sees, and what the last repaint drew, one line each.
  /// </summary>
  public static string Show() {
    StringWriter o = new StringWriter();
    o.WriteLine("scene " + Application.loadedLevelName);
    Dictionary<string, int> seen = new Dictionary<string, int>();
    foreach (GameObject go in Engine.objects) {
      MeshRenderer r = go.GetComponent<MeshRenderer>();
      if (go.active && r != null && r.material.mainTexture != null) {
        string name = r.material.mainTexture.name;
        seen[name] = seen.TryGetValue(name, out int n) ? n + 1 : 1;
      }
    }
    foreach (KeyValuePair<string, int> kv in seen) {
      o.WriteLine("camera " + kv.Key + (kv.Value > 1 ? " x" + kv.Value : string.Empty));
    }
    foreach (Engine.Drawn d in Engine.drawn) {
      Color c = d.color;
      string tint = (c.r == 1 && c.g == 1 && c.b == 1 && c.a == 1) ? string.Empty : " color " + c;
      o.WriteLine(d.kind + " " + d.what + " " + d.rect + tint);
    }
    return o.ToString();
  }
  
  // A press held for a few frames as a finger does, then the release.
  private static void Click(Vector2 p, int button) {
    Engine.MouseDown(p, button);
    Frames(1 + HOLD_FRAMES);
    Engine.MouseUp(p, button);
    Frames(2);
  }
  
  private static void Frames(int count) {
    for (int i = 0; i < count && !Engine.quit; i++) { Engine.Frame(); }
  }
  
  private static Vector2 Point(string[] words) {
    return new Vector2(Number(words, 1), Number(words, 2));
  }
  
  private static float Number(string[] words, int i) {
    return words.Length > i ? float.Parse(words[i], CultureInfo.InvariantCulture) : 0;
  }
  
  private static string FindResources() {
    for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent) {
      string path = Path.Combine(d.FullName, "Resources");
      if (Directory.Exists(path)) { return path; }
    }
    return "Resources";
  }
}
