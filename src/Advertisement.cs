/*
 * Shows one of five full-screen promo layouts, picked by the static idx. Each layout's parts
 * animate in as HOTween tweens the public perc_ fields from 0 to 1. Start loads the chosen
 * layout's textures, rects and pivots and points on_gui at its draw routine. OnGUI calls that
 * routine on every GUI pass, then draws the shared Continue and Download buttons, and a coroutine
 * grows the Download button in once no tween is still running. idx is static, so it lasts across
 * scene loads; Continue advances it, stores it under the "AD" player pref and loads the "Effects"
 * scene.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class Advertisement : MonoBehaviour
{
    /// <summary>
    /// Signature shared by the per-layout draw routines that are stored in on_gui.
    /// </summary>
    delegate void Func();
    /// <summary>
    /// Set by one of the Start_ methods and invoked at the top of every OnGUI call, before the
    /// shared buttons.
    /// </summary>
    Func on_gui;
    /// <summary>
    /// Selects both the layout and the entry of urls to open; being static, it carries over between
    /// visits to this scene.
    /// </summary>
    static int _idx = 0;
    /// <summary>
    /// One store page per layout 0 to 4, read by the Download button, by a tap on the art, and by
    /// LoadAd and GetUrl.
    /// </summary>
    static string[] urls = new string[]
    {
        "http://www.amazon.com/gp/mas/dl/android?p=com.PelmeBex.EyeKnowAnimals",
        "http://www.amazon.com/gp/mas/dl/android?p=com.PelmeBex.QuoteSlide",
        "http://www.amazon.com/gp/mas/dl/android?p=com.PelmeBex.EyeKnowLogos",
        "http://www.amazon.com/gp/mas/dl/android?p=com.PelmeBex.RushFree",
        "http://www.amazon.com/gp/mas/dl/android?p=com.PelmeBex.EyeKnowIFX"
    };
    
    Texture2D[] tex;
    Rect[] rect;
    Vector2[] mid_p;

    static string[] items = new string[] { "BG", "1", "2", "3", "4", "5", "6" };

    /// <summary>
    /// Style and placement are static and built only on the first Start, so later visits reuse the
    /// rect computed from the screen size at that time.
    /// </summary>
    static GUIStyle sty_dl_now;
    static Rect rect_dl_now;
    static Vector2 midp_dl_now;
    bool dl_sel;
    bool dl_down;

    /// <summary>
    /// HOTween finds these fields by the name "perc_" + i, so renaming one silently breaks its
    /// tween; they stay public for that lookup.
    /// </summary>
    [HideInInspector]
    public float perc_0, perc_1, perc_2, perc_3;
    [HideInInspector]
    public float perc_4, perc_5, perc_6;
    [HideInInspector]
    public float perc_dl_now;

    /// <summary>
    /// Usable width and height; h leaves out whatever Store.BannerOffset reports.
    /// </summary>
    float w, h;

    Rect btn_rect;
    GUIStyle btn_sty;

    public static int idx
    {
        set
        {
            _idx = value;
        }

        get
        {
            return _idx;
        }
    }

    void Start()
    {
        w = Screen.width;
        h = Screen.height - Store.BannerOffset();

        perc_0 = perc_1 = perc_2 = perc_3 = 0;

        // Each case assigns on_gui, tex, rect and mid_p and starts that layout's tweens; case 2 is
        // the one layout with no Download button and no touch handling.
        switch (idx)
        {
            case 0:
                Start_Animals();
                break;
            case 1:
                Start_QuoteSlide();
                break;
            case 2:
                Start_Board();
                break;
            case 3:
                Start_Rush();
                break;
            case 4:
                Start_IFX();
                break;
        }

        // Height is 7.5% of h and width 2.33 times that, centred horizontally with the top at 85%
        // of h; for h = 800 this gives about 140 by 60 at y = 680.
        float y = h * 0.075f;
        float x = y * 2.3302753f;
        btn_rect = new Rect((w - x) * 0.5f, h * 0.85f, x, y);

        btn_sty = new GUIStyle();
        btn_sty.normal.background = Resources.Load("Continue") as Texture2D;
        btn_sty.active.background = Resources.Load("Continue_Down") as Texture2D;

        // The art square starts at (h - w) / 4 and is w tall, so mid_y is its bottom edge; the
        // Download button is centred on that edge, 40% of w wide and about 6.9% of w tall (w = 480
        // gives 192 by 33).
        float mid_y = (h - w) * 0.25f + w;
        y = w * 0.4f * 0.1734104f;

        if (sty_dl_now == null)
        {
            sty_dl_now = new GUIStyle();
            sty_dl_now.normal.background = Resources.Load("Ad/Download") as Texture2D;
            sty_dl_now.active.background = Resources.Load("Ad/Download_Down") as Texture2D;
            rect_dl_now = new Rect(w * 0.3f, mid_y - y * 0.5f, w * 0.4f, y);
            midp_dl_now = Fonts.GetMidpoint(ref rect_dl_now);
        }

        dl_sel = dl_down = false;
        perc_dl_now = 0;

        // Started by name, so this string must match the coroutine's method name.
        StartCoroutine("LookToStartDownloadNow");
    }

    void OnGUI()
    {
        // The layout is drawn first so the buttons painted after it sit on top.
        on_gui();

        if (GUI.Button(btn_rect, string.Empty, btn_sty))
        {
            // Moves on to the next layout for the following visit; once idx reaches 5,
            // KickToNextPuzzle stops sending the player here.
            idx++;

            PlayerPrefs.SetInt("AD", idx);
            Application.LoadLevel("Effects");
        }
        else if (Input.touchCount > 0 && on_gui != OnGUI_Board)
        {
            // Input.mousePosition has its origin at the bottom left while GUI rects start at the
            // top left, so y is flipped.
            Vector2 tap_p = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);

            // A press on the art (rect[0]) or on the Download area arms the selection. While the
            // press is held, dl_down tracks whether the finger is still inside, and only a release
            // inside opens the page.
            if (Input.GetMouseButtonDown(0) && (rect[0].Contains(tap_p) || rect_dl_now.Contains(tap_p)))
            {
                dl_sel = dl_down = true;
            }
            else if (dl_sel && Input.GetMouseButton(0))
            {
                dl_down = rect[0].Contains(tap_p) || rect_dl_now.Contains(tap_p);
            }
            else if (Input.GetMouseButtonUp(0))
            {
                if (dl_down && (rect[0].Contains(tap_p) || rect_dl_now.Contains(tap_p)))
                {
                    Application.OpenURL(urls[_idx]);
                }

                // Every release clears both flags, whether or not a page was opened.
                dl_sel = dl_down = false;
            }
        }

        // perc_dl_now stays 0 until the coroutine starts its tween, so the button is hidden during
        // the intro.
        if (on_gui != OnGUI_Board && perc_dl_now > 0)
        {
            // Scales about the button's centre, growing it from nothing to full size.
            GUIUtility.ScaleAroundPivot(new Vector2(perc_dl_now, perc_dl_now), midp_dl_now);
            if (dl_down)
            {
                // While a touch press is held inside, the pressed texture is drawn directly in
                // place of the button.
                GUI.DrawTexture(rect_dl_now, sty_dl_now.active.background, ScaleMode.StretchToFill);
            }
            else if (GUI.Button(rect_dl_now, string.Empty, sty_dl_now) && Input.touchCount == 0)
            {
                // The page opens here only when no touches are down, so a touch release, already
                // handled above, does not open it a second time.
                Application.OpenURL(urls[_idx]);
            }

            // Resets the scale so later GUI drawing is not affected by it.
            GUI.matrix = Matrix4x4.identity;
        }
    }

    IEnumerator LookToStartDownloadNow()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.05f);
            // totTweens counts every running HOTween tween, so the button waits until all intro
            // tweens have finished, checking every 0.05 s.
            if (HOTween.totTweens == 0)
            {
                HOTween.To(this, 0.75f, new TweenParms().Prop("perc_dl_now", 1).Ease(EaseType.Linear));
                break;
            }
        }
    }

    /* Quote Slide Functions */

    void Start_QuoteSlide()
    {
        on_gui = OnGUI_QuoteSlide;

        tex = new Texture2D[2];

        tex[0] = Resources.Load("Ad/Q/BG") as Texture2D;
        tex[1] = Resources.Load("Ad/Q/Banner") as Texture2D;

        rect = new Rect[8];
        // rect[0] is the w-by-w art square. rect[3], rect[5] and rect[7] are 0–1
        // texture-coordinate regions of the banner texture, not screen rects, and rect[2] is
        // relative to the clipping group opened on rect[1].
        rect[0] = new Rect(0, (h - w) * 0.25f, w, w);
        rect[1] = new Rect(w * 0.1f, rect[0].y + rect[0].height * 0.7f, w * 0.8f, rect[0].height * 0.25f);
        rect[2] = new Rect(0, 0, w * 0.8f, rect[0].height * 0.25f);
        rect[3] = new Rect(0, 0.7f, 1, 0.3f);
        rect[4] = new Rect(-w * 0.1f, rect[0].y + rect[0].height * 0.05f, w, w * 0.24f);
        rect[5] = new Rect(0, 0, 1, 0.24f);

        float height = h * 0.2f;
        float width = height * 2.3255813f;
        // gap_y is half the free space between rect[4]'s bottom and rect[1]'s top, so rect[6] sits
        // centred vertically between them.
        float gap_y = (rect[1].y - (rect[4].y + rect[4].height) - height) * 0.5f;
        rect[6] = new Rect((w - width) * 0.5f, (rect[4].y + rect[4].height) + gap_y, width, h * 0.2f);
        rect[7] = new Rect(0, 0.25f, 1, 0.43f);

        mid_p = new Vector2[1];
        mid_p[0] = Fonts.GetMidpoint(ref rect[0]);

        EaseType[] etype = new EaseType[] { EaseType.Linear, EaseType.EaseOutBack, EaseType.EaseOutBack };
        float[] delay = new float[] { 0, 0.25f, 0.75f };

        for (int i = 0; i < 3; ++i)
        {
            // Start delays are 0, 0.25 and 0.75 s; EaseOutBack overshoots past 1 before settling,
            // so the slides briefly pass their rest positions.
            HOTween.To(this, 1f, new TweenParms().Prop("perc_" + i, 1.0f).Ease(etype[i]).Delay(delay[i]));
        }
    }

    void OnGUI_QuoteSlide()
    {
        if (perc_0 > 0)
        {
            GUIUtility.ScaleAroundPivot(new Vector2(perc_0, perc_0), mid_p[0]);
            GUI.DrawTexture(rect[0], tex[0], ScaleMode.StretchToFill);
            GUI.matrix = Const.identity;
        }

        if (perc_1 > 0)
        {
            Rect abs_rect = rect[6];
            // At perc_1 = 0 the strip is pushed down by h plus its own bottom edge, well off
            // screen; at 1 the offset is 0.
            abs_rect.y += (h + abs_rect.y + abs_rect.height) * (1 - perc_1);
            GUI.DrawTextureWithTexCoords(abs_rect, tex[1], rect[7]);

            abs_rect = rect[4];
            // x runs from -width at perc_1 = 0, fully off the left edge, to rect[4].x at 1.
            abs_rect.x = -abs_rect.width + (abs_rect.width + abs_rect.x) * perc_1;
            GUI.DrawTextureWithTexCoords(abs_rect, tex[1], rect[5]);
        }

        if (perc_2 > 0)
        {
            Rect abs_rect = rect[1];
            // Widening the clipping group reveals the strip from left to right while its alpha
            // rises with perc_2.
            abs_rect.width *= perc_2;
            GUI.BeginGroup(abs_rect);
                GUI.color = new Color(1, 1, 1, perc_2);
                GUI.DrawTextureWithTexCoords(rect[2], tex[1], rect[3]);
                GUI.color = Const.white;
            GUI.EndGroup();
        }
    }

    void Start_Rush()
    {
        on_gui = OnGUI_Rush;

        tex = new Texture2D[4];

        tex[0] = Resources.Load("Ad/L/BG") as Texture2D;
        tex[1] = Resources.Load("Ad/L/Logo") as Texture2D;
        tex[2] = Resources.Load("Ad/L/Board") as Texture2D;
        tex[3] = Resources.Load("Ad/L/Post") as Texture2D;

        // Draw pairs differ from load order: rect[1] shows tex[2], rect[2] shows tex[3] and
        // rect[3] shows tex[1].
        rect = new Rect[4];
        rect[0] = new Rect(w * 0.075f, (h - w) * 0.25f, w * 0.85f, w);
        rect[1] = new Rect(w * 0.15f, rect[0].y + h * 0.025f, w * 0.7f, w * 0.40508056f);
        rect[2] = new Rect(w * 0.3f, rect[1].y + rect[1].height * 1.05f, w * 0.4f, w * 0.46340325f);
        float height = rect[0].width * 0.10296296f;
        rect[3] = new Rect(rect[0].x + rect[0].width * 0.775f, rect[0].y + rect[0].height - height - rect[0].width * 0.025f, rect[0].width * 0.2f, height);

        mid_p = new Vector2[3];
        mid_p[0] = Fonts.GetMidpoint(ref rect[0]);
        mid_p[1] = Fonts.GetMidpoint(ref rect[1]);
        mid_p[2] = Fonts.GetMidpoint(ref rect[2]);

        EaseType[] etype = new EaseType[] { EaseType.Linear, EaseType.EaseOutBack, EaseType.EaseOutBack, EaseType.EaseOutBack };
        float[] delay = new float[] { 0, 0.5f, 0.65f, 0.9f };

        for (int i = 0; i < 4; ++i)
        {
            HOTween.To(this, 1f, new TweenParms().Prop("perc_" + i, 1.0f).Ease(etype[i]).Delay(delay[i]));
        }
    }

    void OnGUI_Rush()
    {
        if (perc_0 > 0)
        {
            GUIUtility.ScaleAroundPivot(new Vector2(perc_0, perc_0), mid_p[0]);
            GUI.DrawTexture(rect[0], tex[0], ScaleMode.StretchToFill);
            GUI.matrix = Const.identity;
        }

        if (perc_1 > 0)
        {
            // Scaling by 1 / perc_1 makes the image start oversized and shrink to normal size, for
            // example 4x at perc_1 = 0.25; the perc_1 > 0 test keeps this from dividing by zero.
            GUIUtility.ScaleAroundPivot(new Vector2(1 / perc_1, 1 / perc_1), mid_p[1]);
            GUI.DrawTexture(rect[1], tex[2], ScaleMode.StretchToFill);
            GUI.matrix = Const.identity;          
        }

        if (perc_2 > 0)
        {
            GUIUtility.ScaleAroundPivot(new Vector2(1 / perc_2, 1 / perc_2), mid_p[2]);
            GUI.DrawTexture(rect[2], tex[3], ScaleMode.StretchToFill);
            GUI.matrix = Const.identity;
        }

        if (perc_3 > 0)
        {
            Rect abs_rect = rect[3];
            // At perc_3 = 0 the right edge sits 0.1 w left of the screen; at 1 the rect is at
            // rest.
            abs_rect.x -= (abs_rect.x + abs_rect.width + w * 0.1f) * (1 - perc_3);
            GUI.DrawTexture(abs_rect, tex[1], ScaleMode.StretchToFill);
        }
    }

    /* Board Functions */

    void Start_Board()
    {
        // Using OnGUI_Board also makes OnGUI skip the touch handling and the Download button.
        on_gui = OnGUI_Board;

        tex = new Texture2D[2];

        tex[0] = Resources.Load("Ad/B/Ad") as Texture2D;
        tex[1] = Resources.Load("Ad/B/Buy") as Texture2D;

        rect = new Rect[2];
        rect[0] = new Rect(w * 0.075f, (h - w) * 0.25f, w * 0.85f, w);
        rect[1] = new Rect(w * 0.3052253f, (h - w) * 0.25f + w * 0.85f, w * 0.38954937f, w * 0.09453499f);

        mid_p = new Vector2[2];
        mid_p[0] = Fonts.GetMidpoint(ref rect[0]);
        mid_p[1] = Fonts.GetMidpoint(ref rect[1]);

        float dur = 1;

        HOTween.To(this, dur, new TweenParms().Prop("perc_" + 0, 1.0f).Ease(EaseType.Linear));
        // perc_1 starts 0.8 s in, overlapping the end of the 1 s background tween.
        HOTween.To(this, dur, new TweenParms().Prop("perc_" + 1, 1.0f).Ease(EaseType.Linear).Delay(dur * 0.8f));
    }

    void OnGUI_Board()
    {
        if (perc_0 > 0)
        {
            GUIUtility.ScaleAroundPivot(new Vector2(perc_0, perc_0), mid_p[0]);
            GUI.DrawTexture(rect[0], tex[0], ScaleMode.StretchToFill);
            GUI.matrix = Const.identity;
        }

        if (perc_1 > 0)
        {
            GUIUtility.ScaleAroundPivot(new Vector2(perc_1, perc_1), mid_p[1]);
            GUI.DrawTexture(rect[1], tex[1], ScaleMode.StretchToFill);
            GUI.matrix = Const.identity;
        }

        // An invisible button covering the art opens a fixed page of this layout's own, not
        // urls[2].
        if (GUI.Button(rect[0], string.Empty, Const.no_style))
        {
            Application.OpenURL("http://www.amazon.com/PelmeBex-90040-Eye-Know-Edition/dp/B00J0EH1S6");
        }
    }

    /* EyeKnow Functions */

    void Start_Animals()
    {
        Start_EyeKnow("A");
    }

    void Start_IFX()
    {
        Start_EyeKnow("I");
    }

    void Start_EyeKnow(string folder)
    {
        tex = new Texture2D[7];
        for (int i = 0; i < tex.Length; ++i)
        {
            tex[i] = Resources.Load("Ad/" + folder + "/" + items[i]) as Texture2D;
        }

        on_gui = OnGUI_EyeKnow;

        rect = new Rect[7];
        rect[0] = new Rect(w * 0.075f, (h - w) * 0.25f, w * 0.85f, w);
        // Rect is a struct, so each chained assignment is an independent copy. Tiles are half the
        // art's width and about 24.6% of its height, laid out in rows at the top, at 52% down, and
        // one tile lower.
        rect[1] = rect[2] = rect[3] = rect[5] = new Rect(rect[0].x, rect[0].y, rect[0].width * 0.5f, rect[0].height * 0.24586289f);
        rect[3].y += rect[0].height * 0.52f;
        rect[5].y += rect[0].height * 0.52f + rect[1].height;
        rect[2].x += rect[1].width;

        // rect[2], already shifted half a width to the right, seeds the right column.
        rect[4] = rect[6] = rect[2];
        rect[4].y += rect[0].height * 0.52f;
        rect[6].y += rect[0].height * 0.52f + rect[1].height;

        mid_p = new Vector2[1];
        mid_p[0] = Fonts.GetMidpoint(ref rect[0]);

        HOTween.To(this, 1f, new TweenParms().Prop("perc_" + 0, 1.0f).Ease(EaseType.Linear));

        for (int i = 1; i <= 6; ++i)
        {
            // Tiles 1 to 6 start at 1.0, 1.2 and so on up to 2.0 s, after the 1 s background
            // tween.
            HOTween.To(this, 1f, new TweenParms().Prop("perc_" + i, 1.0f).Ease(EaseType.EaseOutBack).Delay(0.8f + i * 0.2f));
        }
    }

    void OnGUI_EyeKnow()
    {
        if (perc_0 > 0)
        {
            GUIUtility.ScaleAroundPivot(new Vector2(perc_0, perc_0), mid_p[0]);
            GUI.DrawTexture(rect[0], tex[0], ScaleMode.StretchToFill);
            GUI.matrix = Const.identity;
        }

        DrawImage_EyeKnow(1, perc_1, true);
        DrawImage_EyeKnow(2, perc_2, false);
        DrawImage_EyeKnow(3, perc_3, true);
        DrawImage_EyeKnow(4, perc_4, false);
        DrawImage_EyeKnow(5, perc_5, true);
        DrawImage_EyeKnow(6, perc_6, false);
    }

    void DrawImage_EyeKnow(int idx, float perc, bool left)
    {
        Rect abs_rect = rect[idx];
        // Left tiles run from -width to their own x. Right tiles run from Screen.width to
        // Screen.width - x, which lands back on x only because x is half the screen: for w = 480,
        // rect[2].x = 240 ends at 480 - 240 = 240. The parameter idx hides the static property
        // here.
        abs_rect.x = left ? (-abs_rect.width + (abs_rect.x + abs_rect.width) * perc) : (Screen.width - abs_rect.x * perc);
        GUI.DrawTexture(abs_rect, tex[idx], ScaleMode.StretchToFill);
    }


    /* Static Functions */

    public static void LoadAd(int idx)
    {
        // There is no range check: any index outside 0 to 4 throws IndexOutOfRangeException, and
        // GetUrl behaves the same way.
        Application.OpenURL(urls[idx]);
    }

    public static string GetUrl(int idx)
    {
        return urls[idx];
    }
}
