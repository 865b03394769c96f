using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One run of the game as the host starts it, with its own prefs file; typed commands go through
/// the host. A run that printed an error or a warning fails its test.
/// </summary>
public class Play : IDisposable {
  public List<string> output = new List<string>();
  private string prefs = Path.GetTempFileName();
  
  /// <summary>
  /// prefs: lines of "type key value" (i, f or s), as the host keeps them.
  /// </summary>
  public Play(string saved = "") {
    File.WriteAllText(prefs, saved.Replace(' ', '\t'));
    Start();
  }
  
  /// <summary>
  /// Quits as the host does at the end of its input, and starts the program again.
  /// </summary>
  public void Restart() {
    PlayerPrefs.Save();
    Start();
  }
  
  private void Start() {
    ResetStatics();
    Engine.print = output.Add;
    PlayerPrefs.path = prefs;
    Engine.Restart();
    Program.Start();
  }
  
  // A new process starts with every static field as its initializer leaves it: those values are
  // taken once, before the first run, and put back before each.
  private static Dictionary<FieldInfo, object> initial = Initial();
  
  private static Dictionary<FieldInfo, object> Initial() {
    Dictionary<FieldInfo, object> values = new Dictionary<FieldInfo, object>();
    foreach (Assembly a in new[] { typeof(Title).Assembly, typeof(Engine).Assembly }) {
      foreach (Type t in a.GetTypes()) {
        if (t.Namespace == "UnityEngine" || t.ContainsGenericParameters) { continue; }
        foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
          if (!f.IsInitOnly && !f.IsLiteral) { values[f] = Copy(f.GetValue(null)); }
        }
      }
    }
    return values;
  }
  
  private static void ResetStatics() {
    foreach (KeyValuePair<FieldInfo, object> kv in initial) { kv.Key.SetValue(null, Copy(kv.Value)); }
  }
  
  private static object Copy(object value) {
    if (value is Array) { return ((Array) value).Clone(); }
    if (value is IEnumerable && !(value is string)) { return Activator.CreateInstance(value.GetType(), value); }
    return value;
  }
  
  public void Do(params string[] commands) {
    foreach (string c in commands) { Program.Run(c); }
  }
  
  public void Wait(float seconds) {
    Do("wait " + seconds.ToString(CultureInfo.InvariantCulture));
  }
  
  public void Tap(Rect r) {
    Do(string.Format(CultureInfo.InvariantCulture, "tap {0} {1}", r.x + r.width / 2, r.y + r.height / 2));
  }
  
  /// <summary>
  /// Taps the first thing the last repaint drew under that name (a texture's or style's name, or
  /// a label's text in quotes).
  /// </summary>
  public void Tap(string what) {
    Engine.Drawn d = Find(what);
    Assert.True(d != null, what + " is not shown:\n" + Program.Show());
    Tap(d.rect);
  }
  
  public Engine.Drawn Find(string what) {
    return Engine.drawn.Find(d => d.what == what);
  }
  
  public bool Shows(string what) {
    return Find(what) != null;
  }
  
  /// <summary>
  /// Taps bank letters, each the first unused tile that shows it.
  /// </summary>
  public void Spell(string letters) {
    foreach (char c in letters) {
      Engine.Drawn tile = Engine.drawn.Find(l => l.kind == "label" && l.what == "\"" + c + "\"" &&
        Engine.drawn.Exists(t => t.what == "tex[11]" && Math.Abs(t.rect.x - l.rect.x) + Math.Abs(t.rect.y - l.rect.y) < 1));
      Assert.True(tile != null, c + " is not in the bank:\n" + Program.Show());
      Tap(tile.rect);
    }
  }
  
  public void Reveal(int times = 1) {
    for (int i = 0; i < times; i++) { Tap(Find("").rect); }
  }
  
  /// <summary>
  /// Fills the empty answer slots with the right letters and lets the win play out.
  /// </summary>
  public void Win() {
    string answer = Challenge.current.answer.ToUpper().Replace(" ", string.Empty);
    string guess = Guess();
    for (int i = 0; i < answer.Length; i++) {
      if (i >= guess.Length || guess[i] == ' ') { Spell(answer.Substring(i, 1)); }
    }
    Wait(8);
  }
  
  public static Main Effects() {
    return GameObject.Find("Effects Camera").GetComponent<Main>();
  }
  
  public static string Guess() {
    return Private<string>(Effects(), "_guess");
  }
  
  /// <summary>
  /// A field the script keeps to itself.
  /// </summary>
  public static T Private<T>(Main main, string field) {
    return (T) typeof(Main).GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(main);
  }
  
  public string Picture() {
    return Effects().plane.GetComponent<MeshRenderer>().material.mainTexture.name;
  }
  
  public List<string> Opened() {
    return output.FindAll(l => l.StartsWith("Opened URL "));
  }
  
  public void Dispose() {
    File.Delete(prefs);
    List<string> errors = output.FindAll(l => l.StartsWith("Error") || l.StartsWith("Warning"));
    Assert.True(errors.Count == 0, string.Join("\n", errors));
  }
}
