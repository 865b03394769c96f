// A plain stand-in for Unity's immediate-mode GUI (UnityEngine): nothing is drawn; on Repaint each
// drawing call is recorded with its screen rect for the host's `show`, and a button is pressed
// by the mouse-up of a tap inside it.
using System.Collections.Generic;

namespace UnityEngine {
  public class Event {
    public EventType type;
    public Vector2 mousePosition;
    internal int button;
    
    public static Event current { get; internal set; }
    
    internal void Use() { type = EventType.Used; }
  }
  
  public class GUIStyleState {
    public Texture2D background;
    public Color textColor = new Color(0, 0, 0, 1);
  }
  
  public class GUIStyle {
    private static GUIStyle _none = new GUIStyle();
    
    public GUIStyleState normal = new GUIStyleState();
    public GUIStyleState active = new GUIStyleState();
    public Font font;
    public TextAnchor alignment;
    public RectOffset padding = new RectOffset();
    
    public GUIStyle() { }
    
    public GUIStyle(GUIStyle other) {
      normal = new GUIStyleState { background = other.normal.background, textColor = other.normal.textColor };
      active = new GUIStyleState { background = other.active.background, textColor = other.active.textColor };
      font = other.font;
      alignment = other.alignment;
      padding = new RectOffset(other.padding.left, other.padding.right, other.padding.top, other.padding.bottom);
    }
    
    public static GUIStyle none {
      get { return _none; }
    }
  }
  
  public static class GUI {
    public static Color color = new Color(1, 1, 1, 1);
    public static Matrix4x4 matrix = Matrix4x4.identity;
    
    // Where each open group or scroll view puts its contents.
    internal static Stack<Vector2> offsets = new Stack<Vector2>();
    
    /// <summary>
    /// True on the mouse-up of a tap inside the button, which then uses the event.
    /// </summary>
    public static bool Button(Rect position, string text, GUIStyle style) {
      Event e = Event.current;
      if (e.type == EventType.Repaint) {
        Record("button", Name(text, style), position);
      }
      else if (e.type == EventType.MouseUp && e.button == 0 && OnScreen(position).Contains(e.mousePosition)) {
        e.Use();
        return true;
      }
      return false;
    }
    
    public static void Box(Rect position, string text, GUIStyle style) {
      if (Event.current.type == EventType.Repaint) { Record("box", Name(text, style), position); }
    }
    
    public static void Label(Rect position, string text, GUIStyle style) {
      if (Event.current.type == EventType.Repaint) { Record("label", Name(text, style), position); }
    }
    
    public static void DrawTexture(Rect position, Texture image) {
      DrawTexture(position, image, ScaleMode.StretchToFill);
    }
    
    /// <summary>
    /// The scale_mode argument is never read in this stub, so ScaleToFit records the full rect.
    /// Unity instead keeps the texture's aspect inside the rect.
    /// </summary>
    public static void DrawTexture(Rect position, Texture image, ScaleMode scale_mode) {
      if (Event.current.type != EventType.Repaint) { return; }
      if (image == null) {
        Engine.print("Warning: null texture passed to GUI.DrawTexture");
        return;
      }
      Record("texture", image.name, position);
    }
    
    /// <summary>
    /// tex_coords is ignored here and the whole texture is recorded, unlike Unity, which draws only
    /// that part of the texture.
    /// </summary>
    public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect tex_coords) {
      DrawTexture(position, image);
    }
    
    public static void BeginGroup(Rect position) {
      offsets.Push(Offset() + new Vector2(position.x, position.y));
    }
    
    public static void EndGroup() { offsets.Pop(); }
    
    /// <summary>
    /// This stub returns scroll_position unchanged and clips nothing. Unity returns the position as
    /// changed by the user's drag or wheel.
    /// </summary>
    public static Vector2 BeginScrollView(Rect position, Vector2 scroll_position, Rect view_rect, bool always_horizontal, bool always_vertical) {
      offsets.Push(Offset() + new Vector2(position.x, position.y) - scroll_position);
      return scroll_position;
    }
    
    public static void EndScrollView() { offsets.Pop(); }
    
    private static Vector2 Offset() {
      return offsets.Count > 0 ? offsets.Peek() : Vector2.zero;
    }
    
    /// <summary>
    /// The rect on screen, through the open groups and GUI.matrix.
    /// </summary>
    private static Rect OnScreen(Rect r) {
      Vector2 o = Offset();
      Vector3 a = matrix.MultiplyPoint(new Vector3(r.x + o.x, r.y + o.y, 0));
      Vector3 b = matrix.MultiplyPoint(new Vector3(r.x + o.x + r.width, r.y + o.y + r.height, 0));
      return new Rect(System.Math.Min(a.x, b.x), System.Math.Min(a.y, b.y), System.Math.Abs(b.x - a.x), System.Math.Abs(b.y - a.y));
    }
    
    private static string Name(string text, GUIStyle style) {
      if (!string.IsNullOrEmpty(text)) { return "\"" + text + "\""; }
      return style.normal.background != null ? style.normal.background.name : string.Empty;
    }
    
    internal static void Record(string kind, string what, Rect position) {
      Engine.drawing.Add(new Engine.Drawn { kind = kind, what = what, rect = OnScreen(position), color = color });
    }
  }
  
  public static class GUIUtility {
    public static void ScaleAroundPivot(Vector2 scale, Vector2 pivot) {
      Matrix4x4 m = new Matrix4x4 {
        m00 = scale.x, m11 = scale.y,
        m03 = pivot.x - scale.x * pivot.x, m13 = pivot.y - scale.y * pivot.y
      };
      GUI.matrix = m * GUI.matrix;
    }
  }
  
  public static class Graphics {
    /// <summary>
    /// The material is ignored in this stub, which only records the texture the way GUI.DrawTexture
    /// does. Unity draws it with the material.
    /// </summary>
    public static void DrawTexture(Rect screen_rect, Texture texture, Material mat) {
      GUI.DrawTexture(screen_rect, texture);
    }
  }
}
