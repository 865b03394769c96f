/*
 * Runs the title screen. Start loads the shared classes once, builds static layout rects from the
 * screen size once per process and fades the deal banner in. OnGUI reads input, draws, and routes
 * buttons to scenes or the store. pcred, from 0 to 1, drives the credits overlay: while it is
 * above zero a full-screen button takes all clicks and Button draws inert labels. btn_sel
 * remembers which hand-tested area a press started on, and btn_down holds it while the pointer
 * stays inside, which picks the pressed font styles.
 */
using UnityEngine;
using HOTween = Holoville.HOTween;

public class Title : MonoBehaviour {
  /// <summary>
  /// Indices into rect, which Start sizes to 13.
  /// </summary>
  private class REC {
    public const int BACK = 0;
    public const int LOGO = 1;
    public const int TYPE = 2;
    public const int INFO = 3;
    public const int PLAY = 4;
    public const int HOTO = 5;
    public const int COIN = 6;
    public const int COIL = 7;
    public const int COIT = 8;
    public const int INFH = 9;
    public const int TROP = 10;
    public const int CRED = 11;
    public const int DEAL = 12;
  }
  /// <summary>
  /// Indices into tex.
  /// </summary>
  private class TEX {
    public const int LOGO = 0;
    public const int TYPE = 1;
    public const int INFO = 2;
    public const int TROP = 3;
    public const int CRED = 4;
    public const int DEAL = 5;
  }
  private class STY {
    public const int PLAY = 0;
    public const int HOTO = 1;
    public const int COIN = 2;
    public const int COIL = 3;
  }
  /// <summary>
  /// Indices into midp, sized 4 in Start.
  /// </summary>
  private class MID {
    public const int COIN = 0;
    public const int CRED = 1;
    public const int COIL = 2;
    public const int COIT = 3;
  }
  
  // button style
  public Texture2D[] tex;
  public GUIStyle[] style;
  
  #region title
  private static Rect[] rect;
  private static Vector2[] midp;
  private static float w, h;
  #endregion
  
  public static GUIStyle holidays_button;
  
  private int btn_down = -1;
  private int btn_sel = -1;
  
  private HOTween.Tweener pcredtween;
  
  /// <summary>
  /// HOTween tweens pcred and pdeal by name, so the strings "pcred" and "pdeal" must match these
  /// fields.
  /// </summary>
  [HideInInspector]
  public float
    levelpack_perc,
    pcred,
    pdeal
    ;
  
  public static void LoadClasses() {
    Fonts.Load();
    Store.Load();
    SkipStore.Load();
    Popup.Load();
    Sharer.Load();
    SaveData.Load();
    Spy.Load();
  }
  
  private void Start() {
    // A null sans means Fonts.Load has not run in this process.
    if (Fonts.sans == null) {
      LoadClasses();
    }
    
    if (rect == null) {
      HOTween.HOTween.Init(true, true, true);
      w = Screen.width;
      // Layout height leaves out the banner offset reported by Store.
      h = Screen.height - Store.BannerOffset();
      
      rect = new Rect[13];
      midp = new Vector2[4];
      
      // A square as tall as the screen, centered horizontally; at 800 x 1280 its x is -240.
      rect[REC.BACK] = new Rect((w - Screen.height) * 0.5f, 0, Screen.height, Screen.height);
      
      float width = w * 0.8f;
      rect[REC.LOGO] = new Rect(w * 0.1f, h * 0.1f, width, width * 0.6183575f);
      
      width = w * 0.5f;
      rect[REC.TYPE] = new Rect(w * 0.25f, h * 0.1f + rect[REC.LOGO].height * 1.05f, width, width * 0.2769231f);
      
      float height = h * 0.04f;
      float spacer = h * 0.015f;
      
      // With h = 1000: height 40, spacer 15, so INFO sits at y 945 and INFH spans y 825 to 985 and
      // is 60 wide, a larger touch area around the icon.
      rect[REC.INFO] = new Rect(spacer, h - spacer - height, height * 0.4117647f, height);
      rect[REC.INFH] = new Rect(spacer, h - spacer - height * 4f, height * 1.5f, height * 4f);
      
      rect[REC.TROP] = new Rect(spacer + rect[REC.INFH].width * 1.5f, rect[REC.INFO].y, height, height);
      
      width = w * 0.5f;
      rect[REC.PLAY] = new Rect(w * 0.25f, rect[REC.TYPE].y + rect[REC.TYPE].height * 2, width, width * 0.3150289f);
      rect[REC.HOTO] = new Rect(w * 0.25f, rect[REC.PLAY].y + rect[REC.PLAY].height * 1.1f, width, width * 0.17052023f);
      
      height = h * 0.048f;
      width = height * 3.3695652f;
      // Both start as the same struct copy; COIN's midpoint is taken before COIL is widened.
      rect[REC.COIL] = rect[REC.COIN] = new Rect(w * 0.98f - width, h * 0.016f, width, height);
      
      midp[MID.COIN] = Fonts.GetMidpoint(ref rect[REC.COIN]);
      
      // Extends COIL left by 0.2410714 of its width; the next line grows the width by the same
      // amount, so the right edge stays put (width 100 gives x - 24.1 and width 124.1).
      rect[REC.COIL].x -= rect[REC.COIL].width * 0.24107143f;
      
      rect[REC.COIL].width *= 1.2410715f;
      
      midp[MID.COIL] = Fonts.GetMidpoint(ref rect[REC.COIL]);
      
      // Copies COIN, then covers 47.5% to 107.5% of its width.
      rect[REC.COIT] = rect[REC.COIN];
      rect[REC.COIT].x += rect[REC.COIT].width * 0.475f;
      rect[REC.COIT].width *= 0.6f;
      
      midp[MID.COIT] = Fonts.GetMidpoint(ref rect[REC.COIT]);
      
      
      height = w * 0.915f * 1.2623986f;
      rect[REC.CRED] = new Rect(rect[REC.INFO].x + w * 0.02f, rect[REC.INFO].y - height + rect[REC.INFO].height * 0.8f, w * 0.915f, height);
      
      // The pivot is CRED's bottom-left corner, so the credits panel grows out of the info icon
      // corner.
      midp[MID.CRED] = new Vector2(rect[REC.CRED].x, rect[REC.CRED].y + rect[REC.CRED].height);
      
      // Sits just under the coin box.
      rect[REC.DEAL] = rect[REC.COIN];
      rect[REC.DEAL].y += rect[REC.COIN].height;
      rect[REC.DEAL].height = rect[REC.COIN].width * 0.3510896f;
    }
    
    // Fades pdeal from its current value to 1 over one second each time the scene starts.
    HOTween.HOTween.To(this, 1,
      new HOTween.TweenParms().Prop("pdeal", 1f).Ease(HOTween.EaseType.EaseInExpo));
  }
  
  private void Update() {
    // Escape quits only when the store is closed; otherwise it closes the store.
    if (!Store.IsOpen()) {
      if (Input.GetKeyDown(KeyCode.Escape)) { Application.Quit(); }
    }
    else if (Input.GetKeyDown(KeyCode.Escape)) {
      Store.Close();
    }
  }
  
  private void OnGUI() {
    bool draw_pass = Event.current.type == EventType.Repaint;
    #region input guard
    // While credits show, any click starts tweening pcred down; PCredTo0 sets exactly 0 at the end
    // so the pcred == 0 checks pass.
    if (pcred > 0 && GUI.Button(Const.full_rect, string.Empty, Const.no_style)) {
      if (pcredtween != null) { pcredtween.Kill(); }
      pcredtween = HOTween.HOTween.To(this, 0.6f,
        new HOTween.TweenParms().Prop("pcred", 0f).Ease(HOTween.EaseType.EaseInExpo).OnComplete(PCredTo0));
    }
    
    // Raw mouse input is used here so these areas can show pressed fonts; y is flipped because
    // Input counts from the bottom and GUI from the top.
    if (pcred == 0 && (Input.GetMouseButton(0) || Input.GetMouseButtonDown(0))) {
      // getting mouse x and y and transforming them
      Vector2 mxy = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
      
      if (Input.GetMouseButtonDown(0)) {
        // The first matching area wins; the coin area tested depends on the offer, as in drawing.
        if (Store.offer >= OFF.EANI && rect[REC.COIN].Contains(mxy)) { btn_sel = REC.COIN; }
        else if (Store.offer < OFF.EANI && rect[REC.COIL].Contains(mxy)) { btn_sel = REC.COIL; }
        else if (rect[REC.INFH].Contains(mxy)) { btn_sel = REC.INFH; }
        else if (rect[REC.TROP].Contains(mxy)) { btn_sel = REC.TROP; }
      }
      else if (btn_sel != -1) {
        // Dragging out of the pressed area clears btn_down, and dragging back in restores it.
        btn_down = (rect[btn_sel].Contains(mxy)) ? btn_sel : -1;
      }
    }
    else if (Input.GetMouseButtonUp(0)) {
      btn_down = btn_sel = -1;
    }
    
    if (Store.IsOpen() || Popup.open) {
      // Open overlays cancel the pressed look.
      btn_down = -1;
    }
    #endregion
    
    #region draw
    if (draw_pass) {
      GUI.DrawTexture(rect[REC.BACK], Const.bg_tex);
      
      GUI.DrawTexture(rect[REC.LOGO], tex[TEX.LOGO]);
      GUI.DrawTexture(rect[REC.TYPE], tex[TEX.TYPE]);
    }
    #endregion
    
    #region buttons / navigation
    // Sets mode first so SaveData.current is the regular pack, then loads "Effects" while levels
    // remain, otherwise "OfferWall".
    if (Button(ref rect[REC.PLAY], style[STY.PLAY])) {
      SaveData.mode = MODE.REGULAR;
      Application.LoadLevel(
        SaveData.current.level < Challenge.list.Length
          ? "Effects"
          : "OfferWall"
      );
    }
    if (Button(ref rect[REC.HOTO], style[STY.HOTO])) {
      Application.LoadLevel("Tutorial");
    }
   
    if (Store.offer < OFF.EANI) {
      if (Button(ref rect[REC.COIL], style[STY.COIL])) {
        Store.Open(false);
      }
      
      if (draw_pass) {
        Fonts.Draw(
          ref rect[REC.COIL], ref midp[MID.COIL],
          (btn_down == REC.COIL) ? Fonts.coil_d : Fonts.coil, SaveData.coins.ToString()
        );
        // The 0.7 scale compounds with ratio inside Fonts.Draw, which resets the matrix afterward.
        GUIUtility.ScaleAroundPivot(new Vector2(0.7f, 0.7f), midp[MID.COIT]);
        Fonts.Draw(
          ref rect[REC.COIT], ref midp[MID.COIT],
          (btn_down == REC.COIL) ? Fonts.coit_d : Fonts.coit, Store.time_left
        );
      }
    }
    else {
      if (Button(ref rect[REC.COIN], style[STY.COIN])) {
        Store.Open(false);
      }
      
      if (draw_pass) {
        Fonts.Draw(
          ref rect[REC.COIN], ref midp[MID.COIN],
          (btn_down == REC.COIN) ? Fonts.coin_d : Fonts.coin, SaveData.coins.ToString()
        );
      }
    }
    #endregion
    
    if (Store.offer < OFF.EANI) {
      // pdeal fades the deal banner in.
      GUI.color = new Color(1, 1, 1, pdeal);
      GUI.DrawTexture(rect[REC.DEAL], tex[TEX.DEAL]);
      GUI.color = Const.white;
    }
    
    if (draw_pass) {
      // Darker tint while the info area is held.
      GUI.color = (btn_down == REC.INFH)
        ? new Color(0.1f, 0.1f, 0.1f, 1)
        : new Color(0.4f, 0.4f, 0.4f, 1)
        ;
      GUI.DrawTexture(rect[REC.INFO], tex[TEX.INFO]);
      GUI.color = Const.white;
    }
    
    // Opens credits with an elastic ease, which overshoots past 1 before settling.
    if (
      Button(ref rect[REC.INFH], Const.no_style)
    ) {
      if (pcredtween != null) { pcredtween.Kill(); }
      pcredtween = HOTween.HOTween.To(this, 1f,
        new HOTween.TweenParms().Prop("pcred", 1f).Ease(HOTween.EaseType.EaseOutElastic));
    }
    
    if (pcred > 0) {
      // Dims the screen, up to 0.8 alpha at full pcred.
      GUI.color = new Color(0.22f, 0.22f, 0.22f, pcred * 0.8f);
      GUI.DrawTexture(Const.full_rect, Const.px_tex);
      GUI.color = Const.white;
      
      #region inverted rects for scale around midpoint
      GUIUtility.ScaleAroundPivot(
        new Vector2(pcred, pcred), midp[MID.CRED]);
      
      GUI.DrawTexture(rect[REC.CRED], tex[TEX.CRED]);
      
      GUI.matrix = Const.identity;
      #endregion
    }
    
    // Drawn last so these overlays sit on top.
    Popup.DrawGUI();
    Store.DrawGUI();
    Spy.DrawGUI();
  }
  
  /// <summary>
  /// When blocked, draws a label in the same style so the button still shows but can't be clicked.
  /// </summary>
  private bool Button(ref Rect rec, GUIStyle sty) {
    if (Store.IsOpen() || Popup.open || pcred > 0) {
      GUI.Label(rec, string.Empty, sty);
      return false;
    } else {
      return GUI.Button(rec, string.Empty, sty);
    }
  }
  
  private void PCredTo0() { pcred = 0f; }
}
