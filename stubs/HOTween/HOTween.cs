// Stands in for HOTween, the tweening library the scripts animate with. A plain stand-in: a small
// engine that moves public fields and properties of a target frame by frame, and nothing more.
using System;
using System.Collections.Generic;
using System.Reflection;

using Holoville.HOTween.Core;
using UnityEngine;

namespace Holoville.HOTween.Core {
  public class TweenDelegate {
    public delegate void TweenCallback();
  }
}

namespace Holoville.HOTween {
  public enum EaseType {
    Linear,
    EaseInSine,
    EaseInExpo,
    EaseOutQuad,
    EaseInOutQuad,
    EaseOutBack,
    EaseOutElastic,
    EaseInOutElastic,
    EaseOutBounce
  }

  /// <summary>
  /// Yoyo only: every other loop plays back from the end to the start.
  /// </summary>
  public enum LoopType {
    Yoyo
  }

  public class TweenParms {
    internal List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();
    internal EaseType ease = EaseType.EaseOutQuad;
    internal float delay;
    internal int loops = 1;
    internal TweenDelegate.TweenCallback on_update, on_complete;

    /// <summary>
    /// Moves the public field or property called name to end_value: a float, Vector2, Vector3 or
    /// Quaternion.
    /// </summary>
    public TweenParms Prop(string name, object end_value) {
      props.Add(new KeyValuePair<string, object>(name, end_value));
      return this;
    }

    public TweenParms Ease(EaseType ease) {
      this.ease = ease;
      return this;
    }

    public TweenParms Delay(float seconds) {
      delay = seconds;
      return this;
    }

    /// <summary>
    /// count -1 loops forever.
    /// </summary>
    public TweenParms Loops(int count, LoopType type) {
      loops = count;
      return this;
    }

    public TweenParms OnUpdate(TweenDelegate.TweenCallback callback) {
      on_update = callback;
      return this;
    }

    public TweenParms OnComplete(TweenDelegate.TweenCallback callback) {
      on_complete = callback;
      return this;
    }
  }

  public class Tweener {
    /// <summary>
    /// One moved member, with where it starts and where it ends.
    /// </summary>
    private class Prop {
      public FieldInfo field;
      public PropertyInfo property;
      public object start, end;

      public object Get(object target) {
        return (field != null) ? field.GetValue(target) : property.GetValue(target);
      }

      public void Set(object target, object value) {
        if (field != null) {
          field.SetValue(target, value);
        }
        else {
          property.SetValue(target, value);
        }
      }
    }

    internal object target;
    internal bool killed;

    private TweenParms parms;
    private float duration;
    /// <summary>
    /// Seconds since the tween started; negative while it waits out its delay.
    /// </summary>
    private float elapsed;
    private bool started;
    private List<Prop> props = new List<Prop>();

    internal Tweener(object target, float duration, TweenParms parms) {
      this.target = target;
      this.duration = duration;
      this.parms = parms;
      elapsed = -parms.delay;

      Type type = target.GetType();
      foreach (KeyValuePair<string, object> pair in parms.props) {
        Prop prop = new Prop();
        prop.field = type.GetField(pair.Key);
        prop.property = (prop.field == null) ? type.GetProperty(pair.Key) : null;
        if (prop.field == null && prop.property == null) {
          throw new ArgumentException(type.Name + " has no public field or property " + pair.Key);
        }
        Type kind = (prop.field != null) ? prop.field.FieldType : prop.property.PropertyType;
        // An int end such as 1 is taken as 1f.
        prop.end = (kind == typeof(float)) ? Convert.ToSingle(pair.Value) : pair.Value;
        props.Add(prop);
      }
    }

    /// <summary>
    /// True once the target, or the GameObject of a target Component, was destroyed.
    /// </summary>
    internal bool dead {
      get { return target is UnityEngine.Object o && o == null; }
    }

    public void Kill() {
      killed = true;
      HOTween.tweens.Remove(this);
    }

    internal void Advance(float dt) {
      elapsed += dt;
      if (elapsed < 0) {
        return;
      }
      if (!started) {
        started = true;
        foreach (Prop prop in props) {
          prop.start = prop.Get(target);
        }
      }

      int loops = parms.loops;
      if (loops >= 0 && elapsed >= duration * loops) {
        // Ends exactly on the end, or on the start after an even count of yoyo loops.
        foreach (Prop prop in props) {
          prop.Set(target, (loops % 2 == 0) ? prop.start : prop.end);
        }
        HOTween.tweens.Remove(this);
        parms.on_update?.Invoke();
        parms.on_complete?.Invoke();
        return;
      }

      int loop = (int)(elapsed / duration);
      float t = elapsed / duration - loop;
      if (loop % 2 == 1) {
        t = 1 - t;
      }
      float eased = Ease(parms.ease, t);
      foreach (Prop prop in props) {
        prop.Set(target, Lerp(prop.start, prop.end, eased));
      }
      parms.on_update?.Invoke();
    }

    /// <summary>
    /// Goes from a at 0 to b at 1, and beyond for overshooting eases.
    /// </summary>
    private static object Lerp(object a, object b, float t) {
      switch (a) {
        case float f:
          return f + ((float)b - f) * t;
        case Vector2 v2:
          return v2 + ((Vector2)b - v2) * t;
        case Vector3 v3:
          return v3 + ((Vector3)b - v3) * t;
        case Quaternion q:
          // Euler angles, component by component.
          Vector3 from = q.eulerAngles;
          return Quaternion.Euler(from + (((Quaternion)b).eulerAngles - from) * t);
      }
      throw new NotSupportedException("cannot tween a " + a.GetType().Name);
    }

    /// <summary>
    /// The usual easing equations, on a time t from 0 to 1.
    /// </summary>
    private static float Ease(EaseType ease, float t) {
      const float back = 1.70158f;
      const float tau = 2 * MathF.PI;
      switch (ease) {
        case EaseType.EaseInSine:
          return 1 - MathF.Cos(t * MathF.PI / 2);
        case EaseType.EaseInExpo:
          return (t == 0) ? 0 : MathF.Pow(2, 10 * (t - 1));
        case EaseType.EaseOutQuad:
          return t * (2 - t);
        case EaseType.EaseInOutQuad:
          return (t < 0.5f) ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
        case EaseType.EaseOutBack:
          t -= 1;
          return t * t * ((back + 1) * t + back) + 1;
        case EaseType.EaseOutElastic:
          if (t == 0 || t == 1) {
            return t;
          }
          return MathF.Pow(2, -10 * t) * MathF.Sin((t - 0.075f) * tau / 0.3f) + 1;
        case EaseType.EaseInOutElastic:
          if (t == 0 || t == 1) {
            return t;
          }
          t = 2 * t - 1;
          if (t < 0) {
            return -0.5f * MathF.Pow(2, 10 * t) * MathF.Sin((t - 0.1125f) * tau / 0.45f);
          }
          return 0.5f * MathF.Pow(2, -10 * t) * MathF.Sin((t - 0.1125f) * tau / 0.45f) + 1;
        case EaseType.EaseOutBounce:
          if (t < 1 / 2.75f) {
            return 7.5625f * t * t;
          }
          if (t < 2 / 2.75f) {
            t -= 1.5f / 2.75f;
            return 7.5625f * t * t + 0.75f;
          }
          if (t < 2.5f / 2.75f) {
            t -= 2.25f / 2.75f;
            return 7.5625f * t * t + 0.9375f;
          }
          t -= 2.625f / 2.75f;
          return 7.5625f * t * t + 0.984375f;
      }
      return t;
    }
  }

  public static class HOTween {
    /// <summary>
    /// Advances every tween once a frame, from a GameObject kept across scene loads.
    /// </summary>
    private class Runner : MonoBehaviour {
      private void Update() {
        Step(Time.deltaTime);
      }
    }

    internal static List<Tweener> tweens = new List<Tweener>();
    private static Runner runner;

    /// <summary>
    /// Live tweens, delayed ones included.
    /// </summary>
    public static int totTweens {
      get {
        Drop();
        return tweens.Count;
      }
    }

    /// <summary>
    /// The three switches tune the real library; the stand-in has nothing to tune.
    /// </summary>
    public static void Init(bool a, bool b, bool c) {
    }

    public static Tweener To(object target, float duration, TweenParms parms) {
      // Also after a restart of the engine, which destroys the old one.
      if (runner == null) {
        GameObject holder = new GameObject("HOTween");
        UnityEngine.Object.DontDestroyOnLoad(holder);
        runner = holder.AddComponent<Runner>();
      }
      Tweener tween = new Tweener(target, duration, parms);
      tweens.Add(tween);
      return tween;
    }

    /// <summary>
    /// Kills every tween. Kill never calls OnComplete.
    /// </summary>
    public static void Kill() {
      foreach (Tweener tween in tweens) {
        tween.killed = true;
      }
      tweens.Clear();
    }

    public static void Kill(object target) {
      foreach (Tweener tween in tweens.ToArray()) {
        if (tween.target == target) {
          tween.Kill();
        }
      }
    }

    public static bool IsTweening(object target) {
      Drop();
      return tweens.Exists(tween => tween.target == target);
    }

    /// <summary>
    /// Drops, silently, the tweens whose target was destroyed.
    /// </summary>
    private static void Drop() {
      foreach (Tweener tween in tweens.ToArray()) {
        if (tween.dead) {
          tween.Kill();
        }
      }
    }

    /// <summary>
    /// Goes over a snapshot: callbacks may kill tweens and start new ones meanwhile.
    /// </summary>
    private static void Step(float dt) {
      foreach (Tweener tween in tweens.ToArray()) {
        if (tween.dead) {
          tween.Kill();
        }
        else if (!tween.killed) {
          tween.Advance(dt);
        }
      }
    }
  }
}
