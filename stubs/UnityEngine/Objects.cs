// A plain stand-in for Unity's engine (UnityEngine): objects, components and assets, with the
// members the game's scripts call. Nothing renders; components hold their values.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
  public class Object {
    internal bool destroyed;
    private string _name = string.Empty;
    
    public virtual string name {
      get { return _name; }
      set { _name = value; }
    }
    
    /// <summary>
    /// Clones a GameObject into the scene, each renderer with its own material.
    /// </summary>
    public static Object Instantiate(Object original) {
      // Only a GameObject can be cloned in this stub; any other Object fails the cast. Unity also
      // accepts a component, clones its object and returns the copied component.
      return ((GameObject) original).Clone();
    }
    
    public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
      GameObject clone = ((GameObject) original).Clone();
      clone.transform.position = position;
      clone.transform.rotation = rotation;
      return clone;
    }
    
    /// <summary>
    /// Keeps the object (or the component's object) through scene loads.
    /// </summary>
    public static void DontDestroyOnLoad(Object target) {
      GameObject go = target as GameObject ?? ((Component) target).gameObject;
      go.kept = true;
    }
    
    // A destroyed object equals null, as in Unity.
    public static bool operator ==(Object a, Object b) {
      bool a_null = ReferenceEquals(a, null) || a.destroyed;
      bool b_null = ReferenceEquals(b, null) || b.destroyed;
      return (a_null && b_null) || ReferenceEquals(a, b);
    }
    
    public static bool operator !=(Object a, Object b) { return !(a == b); }
    
    /// <summary>
    /// Gives the bare name, unlike Unity, which adds the type in parentheses.
    /// </summary>
    public override string ToString() { return name; }
  }
  
  public sealed class GameObject : Object {
    internal List<Component> components = new List<Component>();
    internal bool kept;
    
    public int layer;
    public bool active = true;
    
    public GameObject() : this("New Game Object") { }
    
    public GameObject(string name) : this(name, true) { }
    
    /// <summary>
    /// An object outside the scene is an asset, such as a prefab from Resources.
    /// </summary>
    internal GameObject(string name, bool in_scene) {
      this.name = name;
      AddComponent<Transform>();
      if (in_scene) {
        Engine.objects.Add(this);
      }
    }
    
    public Transform transform {
      get { return (Transform) components[0]; }
    }
    
    public void SetActive(bool value) { active = value; }
    
    public T AddComponent<T>() where T : Component {
      return (T) AddComponent(typeof(T));
    }
    
    internal Component AddComponent(Type type) {
      Component c = (Component) Activator.CreateInstance(type, true);
      c.gameObject = this;
      components.Add(c);
      return c;
    }
    
    public T GetComponent<T>() {
      foreach (Component c in components) {
        if (c is T) { return (T) (object) c; }
      }
      return default(T);
    }
    
    /// <summary>
    /// The first active object in the scene with that name, else null.
    /// </summary>
    public static GameObject Find(string name) {
      foreach (GameObject go in Engine.objects) {
        if (go.active && go.name == name) { return go; }
      }
      return null;
    }
    
    internal GameObject Clone() {
      GameObject clone = new GameObject(name + "(Clone)", true);
      clone.layer = layer;
      clone.active = active;
      clone.components.Clear();
      foreach (Component c in components) {
        Component copy = c.Copy();
        copy.gameObject = clone;
        clone.components.Add(copy);
      }
      return clone;
    }
  }
  
  public class Component : Object {
    public GameObject gameObject { get; internal set; }
    
    public Transform transform {
      get { return gameObject.transform; }
    }
    
    public override string name {
      get { return gameObject.name; }
      set { gameObject.name = value; }
    }
    
    public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
    
    /// <summary>
    /// Calls the method on every script of this object; Unity's error when none has it.
    /// </summary>
    public void SendMessage(string method_name) {
      bool received = false;
      foreach (Component c in gameObject.components.ToArray()) {
        if (c is MonoBehaviour && Engine.Send((MonoBehaviour) c, method_name)) { received = true; }
      }
      if (!received) {
        Engine.Error("SendMessage " + method_name + " has no receiver!");
      }
    }
    
    internal virtual Component Copy() { return (Component) MemberwiseClone(); }
  }
  
  public class Behaviour : Component {
    public bool enabled = true;
  }
  
  public class MonoBehaviour : Behaviour {
    internal bool started;
    
    public void StartCoroutine(string method_name) {
      IEnumerator routine = (IEnumerator) Engine.Call(this, method_name);
      if (routine != null) { Engine.StartRoutine(this, method_name, routine); }
    }
    
    public void StartCoroutine(IEnumerator routine) {
      Engine.StartRoutine(this, null, routine);
    }
    
    public void StopCoroutine(string method_name) {
      Engine.routines.RemoveAll(r => r.owner == this && r.name == method_name);
    }
    
    public void StopAllCoroutines() {
      Engine.routines.RemoveAll(r => r.owner == this);
    }
    
    public void Invoke(string method_name, float time) {
      Engine.invokes.Add(new Engine.Routine { owner = this, name = method_name, resume_at = Engine.time + time });
    }
    
    public void CancelInvoke(string method_name) {
      Engine.invokes.RemoveAll(r => r.owner == this && r.name == method_name);
    }
  }
  
  public class Transform : Component {
    public Vector3 position;
    public Vector3 localScale = Vector3.one;
    public Quaternion rotation = Quaternion.Euler(0, 0, 0);
    
    public Vector3 eulerAngles {
      get { return rotation.eulerAngles; }
      set { rotation = Quaternion.Euler(value); }
    }
    
    /// <summary>
    /// Turns about the object's own axes.
    /// </summary>
    public void Rotate(float x, float y, float z) {
      rotation = rotation * Quaternion.Euler(x, y, z);
    }
  }
  
  public class Renderer : Component {
    /// <summary>
    /// This renderer's own material.
    /// </summary>
    public Material material = new Material();
    
    internal override Component Copy() {
      Renderer copy = (Renderer) base.Copy();
      copy.material = new Material(material);
      return copy;
    }
  }
  
  public class MeshRenderer : Renderer { }
  
  public class Camera : Behaviour {
    /// <summary>
    /// A fixed 1 in this stub, unlike Unity, whose camera aspect follows the screen's width over
    /// height unless it is set.
    /// </summary>
    public float aspect = 1;
  }
  
  public class Material : Object {
    private Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
    private Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
    private Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();
    private Dictionary<string, float> floats = new Dictionary<string, float>();
    
    public Shader shader;
    
    public Material() { }
    
    public Material(Material source) {
      name = source.name;
      shader = source.shader;
      textures = new Dictionary<string, Texture>(source.textures);
      offsets = new Dictionary<string, Vector2>(source.offsets);
      scales = new Dictionary<string, Vector2>(source.scales);
      floats = new Dictionary<string, float>(source.floats);
    }
    
    public Texture mainTexture {
      get { return textures.TryGetValue("_MainTex", out Texture t) ? t : null; }
      set { textures["_MainTex"] = value; }
    }
    
    public Vector2 mainTextureScale {
      get { return scales.TryGetValue("_MainTex", out Vector2 s) ? s : Vector2.one; }
      set { scales["_MainTex"] = value; }
    }
    
    public void SetTexture(string property, Texture texture) { textures[property] = texture; }
    public void SetTextureOffset(string property, Vector2 offset) { offsets[property] = offset; }
    public void SetTextureScale(string property, Vector2 scale) { scales[property] = scale; }
    public void SetFloat(string property, float value) { floats[property] = value; }
  }
  
  public class Shader : Object {
    /// <summary>
    /// Gives a new shader of that name for any string, unlike Unity, which returns null when no
    /// shader by that name is found.
    /// </summary>
    public static Shader Find(string name) { return new Shader { name = name }; }
  }
  
  public class Texture : Object { }
  
  public class Texture2D : Texture { }
  
  public class RenderTexture : Texture { }
  
  public class Font : Object { }
  
  [AttributeUsage(AttributeTargets.Field)]
  public class HideInInspector : Attribute { }
  
  public class WaitForSeconds {
    internal float seconds;
    
    public WaitForSeconds(float seconds) { this.seconds = seconds; }
  }
  
  public class WWW {
    /// <summary>
    /// Form encoding: spaces as +, the rest as lower-case %xx.
    /// </summary>
    public static string EscapeURL(string s) { return System.Web.HttpUtility.UrlEncode(s); }
  }
  
  public static class Debug {
    public static void Log(object message) { Engine.print(message.ToString()); }
  }
}
