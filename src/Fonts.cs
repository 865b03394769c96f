/*
 * Loads two fonts, builds shared label styles from them and computes a scale ratio from the screen
 * height. The Draw helpers then draw labels through that ratio. Load must run before any Draw,
 * AdjustRect or GetLetterHeight call, because ratio and every style are static and unset until
 * then. Each Draw scales GUI.matrix around a pivot, draws the label in a rect widened by the
 * inverse ratio so it lands back on the caller's rect, then resets the matrix to Const.identity.
 */
using UnityEngine;

public class Fonts {
  // the height of the default size font
  private const float FONT_DEFAULT_HEIGHT = 80f;
  
  // these variables hold the loaded fonts
  private static Font sans_fnt;
  private static Font serif_fnt;
  
  // need to return some fonts with specific settings,
	// so declare here
  public static GUIStyle serif;
  
  // fonts with common alignments
  public static GUIStyle sans;
  
  // color variations
  public static GUIStyle sans_white;
  public static GUIStyle sans_white_middle;
  
  #region trivia
  public static GUIStyle hint, hint_d;
  public static GUIStyle coin, coin_d;
  public static GUIStyle coil, coil_d;
  public static GUIStyle coit, coit_d;
  public static GUIStyle serif_center, serif_top_center;
  public static GUIStyle serif_right_white, serif_center_white;
  public static GUIStyle serif_right_white_d, serif_center_white_d, serif_left_white_d;
  public static GUIStyle serif_left_white;
  #endregion
  
  public static Vector2 ratio;
  
  public static void Load() {
    // assign fonts
    sans_fnt = Resources.Load("Font/Helvetica") as Font;
    serif_fnt = Resources.Load("Font/MuseoSlab") as Font;
    
    sans = new GUIStyle{ font = sans_fnt };
    // The inner assignment also sets sans to MiddleCenter and yields that value for serif, so both
    // start centered and the copies below inherit it.
    serif = new GUIStyle{ font = serif_fnt, alignment = (sans.alignment = TextAnchor.MiddleCenter) };
    sans_white = new GUIStyle(sans);
    sans_white.normal.textColor = Const.white;
    
    sans_white_middle = new GUIStyle(sans_white);
    sans_white_middle.alignment = TextAnchor.MiddleCenter;
    
    // The sans copies made above keep their own padding, because the GUIStyle copy constructor
    // took its values before this line.
    sans.padding = new RectOffset(0, 0, 0, 2);
    
    #region trivia
    // The _d variants repeat a base style with extra top padding; Title picks them while a button
    // is held, so the text drops a few pixels.
    hint = new GUIStyle(serif);
    hint.padding = new RectOffset(85, 0, 0, 0);
    hint.normal.textColor = Const.white;
    
    hint_d = new GUIStyle(hint);
    hint_d.padding = new RectOffset(85, 0, 10, 0);
    
    coin = new GUIStyle(serif);
    coin.padding = new RectOffset(0, 5, 0, 0);
    coin.normal.textColor = Const.white;
    
    coin_d = new GUIStyle(coin);
    coin_d.padding = new RectOffset(0, 5, 4, 0);
    
    serif_center = new GUIStyle(serif);
    serif_center.alignment = TextAnchor.MiddleCenter;
    
    serif_top_center = new GUIStyle(serif);
    serif_top_center.alignment = TextAnchor.UpperCenter;
    
    serif_right_white = new GUIStyle(serif);
    serif_right_white.alignment = TextAnchor.MiddleRight;
    serif_right_white.normal.textColor = Const.white;
    
    serif_center_white = new GUIStyle(serif_center);
    serif_center_white.normal.textColor = Const.white;
    
    // Copied from coin, so it starts white and is recolored red here.
    coit = new GUIStyle(coin);
    coit.normal.textColor = new Color(1, 0, 0, 1);
    coit.padding = new RectOffset(0, 10, 0, 0);
    
    coit_d = new GUIStyle(coit);
    coit_d.padding = new RectOffset(0, 10, 4, 0);
    
    coil = new GUIStyle(coin);
    coil.padding = new RectOffset(0, 40, 0, 0);
    
    coil_d = new GUIStyle(coil);
    coil_d.padding = new RectOffset(0, 40, 4, 0);
    
    serif_left_white = new GUIStyle(serif_center_white);
    serif_left_white.alignment = TextAnchor.MiddleLeft;
    
    serif_right_white_d = new GUIStyle(serif_right_white);
    serif_right_white_d.padding = new RectOffset(0, 0, 10, 0);
    
    serif_center_white_d = new GUIStyle(serif_center_white);
    serif_center_white_d.padding = new RectOffset(0, 0, 10, 0);
    
    serif_left_white_d = new GUIStyle(serif_left_white);
    serif_left_white_d.padding = new RectOffset(0, 0, 10, 0);
    #endregion
    
    // The 80 px default letter height is scaled to 8.25% of screen height; for example, a 1000 px
    // screen gives 1000 * 0.0825 / 80 = 1.03125.
    float r = Screen.height * 0.0825f / FONT_DEFAULT_HEIGHT;
    ratio = new Vector2(r, r);
  }
  
  /// <summary>
  /// Skips AdjustRect, so the label area itself grows or shrinks with ratio around mid.
  /// </summary>
  public static void Draw_NoAdjust(
    ref Rect r, ref Vector2 mid,
    GUIStyle style, string message
  ) {
    GUIUtility.ScaleAroundPivot(ratio, mid);
    GUI.Label(r, message, style);
    GUI.matrix = Const.identity;
  }
  
  public static void Draw(
    ref Rect r, ref Vector2 mid,
    GUIStyle style, string message
  ) {
    // ScaleAroundPivot multiplies into the current GUI.matrix, so any scale a caller applied first
    // compounds with ratio.
    GUIUtility.ScaleAroundPivot(ratio, mid);
    GUI.Label(AdjustRect(ref r), message, style);
    GUI.matrix = Const.identity;
  }
  
  public static void Draw(
    ref Rect r,
    GUIStyle style, string message
  ) {
    // Uses the rect's own center as the pivot, so the text scales in place.
    GUIUtility.ScaleAroundPivot(ratio, GetMidpoint(ref r));
    GUI.Label(AdjustRect(ref r), message, style);
    GUI.matrix = Const.identity;
  }
  
  public static void DrawSize(
    ref Rect r, ref Vector2 mid,
    GUIStyle style, string message,
    float multiplier
  ) {
    // The multiplier stacks with ratio inside Draw, and AdjustRect only undoes ratio, so the label
    // area grows by the multiplier; Draw's reset also clears it.
    GUIUtility.ScaleAroundPivot(new Vector2(multiplier, multiplier), mid);
    Draw(ref r, ref mid, style, message);
  }
  
  public static Vector2 GetMidpoint(ref Rect rect) {
    return new Vector2(rect.x + rect.width * 0.5f, rect.y + rect.height * 0.5f);
  }
  
  /// <summary>
  /// Shrinks the rect by ratio and keeps its center. For example, (100,100,200,50) at ratio 2 gives
  /// (150,112.5,100,25), which scaling by 2 around (200,125) maps back to the original. ratio is
  /// zero before Load, which makes the size infinite.
  /// </summary>
  public static Rect AdjustRect(ref Rect r) {
    Rect r2 = r;
    
    r2.width /= ratio.x;
    r2.height /= ratio.y;
    
    r2.x -= (r2.width - r.width) * 0.5f;
    r2.y -= (r2.height - r.height) * 0.5f;
    
    return r2;
  }
  /// <summary>
  /// Same centered shrink, but by a caller-given scale instead of ratio.
  /// </summary>
  public static Rect AdjustRect(ref Rect r, ref Vector2 v) {
    Rect r2 = r;
    
    r2.width /= v.x;
    r2.height /= v.y;
    
    r2.x -= (r2.width - r.width) * 0.5f;
    r2.y -= (r2.height - r.height) * 0.5f;
    
    return r2;
  }
  
  /// <summary>
  /// Equals Screen.height * 0.0825 once Load has set ratio.
  /// </summary>
  public static float GetLetterHeight() {
    return FONT_DEFAULT_HEIGHT * ratio.y;
  }
}
