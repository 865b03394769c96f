/*
 * Shows a popup for buying skips. Start works out every rectangle once from the screen size, and
 * Load creates the single persistent component. DrawGUI draws the popup's board, buy buttons, sale
 * badge, title and back button whenever entity.scale is nonzero. Open and Close use HOTween to
 * animate entity.scale between zero and one. Store.offer chooses between a three-item layout with
 * a sale badge and a two-item layout, and every method shares the static fields below.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;
public class SkipStore : MonoBehaviour
{

    private static Texture2D[]	tex;
    private static Rect[]		rect;
    private static Vector2[]	midp;

    public static bool open;
    /// <summary>
    /// Indexes into tex in the order Start loads it; SK04, SK12 and SK16 must stay 0 to 2 because
    /// SkipButton uses the button number i directly as a texture index.
    /// </summary>
    private class TEX
    {
        public const int 
            SK04 = 0,
            SK12 = 1,
            SK16 = 2,
            SALE = 3,
            TEXT = 4,
            __NO = 5,
            __ND = 6; // No_Down
    }
    /// <summary>
    /// Indexes into the 12-entry rect array; ITM1 to ITM3 and ALT1 to ALT2 are consecutive so
    /// SkipButton can add the button number to the first one.
    /// </summary>
    private class REC
    {
        public const int
            ITM1 = 0,
            ITM2 = 1,
            ITM3 = 2,
            BATO = 3,
            BABO = 4,
            BABG = 5,
            SALE = 6,
            TIME = 7,
            TITL = 8,
            __NO = 9,
            ALT1 = 10,
            ALT2 = 11;
    }
    private static class MID
    {
        public const int
            BACK = 0,
            TIME = 1,
            BABO = 2;
    }

    [HideInInspector]
    public Vector2				scale;

    /// <summary>
    /// Created by Load and dereferenced by DrawGUI, Open and Close, so Load must run before any of
    /// them.
    /// </summary>
    private static SkipStore	entity;
    private static int[]		buttons;

    void Start()
    {
        rect = new Rect[12];
        tex = new Texture2D[]{
            Resources.Load("Store/Skip/BUY4")	as Texture2D,
            Resources.Load("Store/Skip/BUY12")	as Texture2D,
            Resources.Load("Store/Skip/BUY16")	as Texture2D,
            Resources.Load("Store/Skip/Sale")	as Texture2D,
            Resources.Load("Store/Skip/Text")	as Texture2D,
            Resources.Load("Store/No")			as Texture2D,
            Resources.Load("Store/No_Down")		as Texture2D,
        };

        // Background rect
        float width = Screen.width;
        // The board height follows the screen width by a fixed ratio, and the space used for
        // vertical centring excludes Store.BannerOffset().
        float height = width * 0.56371844f;
        float h = Screen.height - Store.BannerOffset();
        float board_width = width * 0.9f;

        Rect scr = rect[REC.BATO] = new Rect(width * 0.05f, (h - height) * 0.5f, board_width, height);
        // For a 1000-pixel-wide screen the board is 900 wide and this top strip is about 900 *
        // 0.0724, roughly 65.2 tall; the bottom strip copies that size.
        rect[REC.BATO].height			= board_width		* 1.3345389f	* 0.05425936f;

        rect[REC.BABO] = rect[REC.BATO];
        rect[REC.BABO].y				= scr.y + scr.height - rect[REC.BATO].height;

        midp		= new Vector2[3];
        midp[MID.BABO]			= Fonts.GetMidpoint(ref rect[REC.BABO]);

        // The body fills the gap between the two strips, plus 2 units so it overlaps them
        // slightly.
        rect[REC.BABG]			= new Rect(scr.x, rect[REC.BATO].y + rect[REC.BATO].height, scr.width, scr.height - rect[REC.BATO].height - rect[REC.BABO].height + 2f);

        // Background Mid Point
        midp[MID.BACK]			= Fonts.GetMidpoint(ref scr);

        // Back button
        float no_width			= height		* 3.378788f		* 0.25f;
        // Centred horizontally; its top sits 0.325 of its width above the board's bottom edge.
        rect[REC.__NO]			= new Rect((width - no_width)		* 0.5f, rect[REC.BATO].y + height - (no_width * 0.325f), no_width, no_width * 0.23625557f);

        // Title
        rect[REC.TITL]			= new Rect(scr.x + scr.width * 0.025f, scr.y + scr.height * 0.05f, scr.width * 0.95f, scr.width * 0.111950204f);

        // Item rects
        width					= scr.width		* 0.24f;
        // Item cells are 24% of the board width, so a 900-wide board gives cells about 216 wide
        // and 213 tall.
        height					= width			* 0.9854651f;
        float topp				= scr.y + scr.height * 0.275f;

        // SKIP-BUYS
        rect[REC.ITM1]			= new Rect(scr.x + scr.width * 0.1f,	topp,						width, height);
        rect[REC.ITM2]			= new Rect(scr.x + scr.width * 0.367f,	topp,						width, height);
        rect[REC.ITM3]			= new Rect(scr.x + scr.width * 0.633f,	topp,						width, height);
        // Two-item positions, used in place of ITM1 and ITM2 whenever Store.offer is not OFF.SK16.
        rect[REC.ALT1]			= new Rect(scr.x + scr.width * 0.21f, topp, width, height);
        rect[REC.ALT2]			= new Rect(scr.x + scr.width * 0.6f, topp, width, height);

        // Sale stuffs
        scr						= rect[REC.ITM3];
        rect[REC.SALE]			= new Rect(scr.x + scr.width * 0.8f, scr.y + scr.height * 0.4f, scr.width * 0.8f, scr.width * 0.8f);
        rect[REC.TIME]			= rect[REC.SALE];
        // The time label sits in a band of the badge that starts 40% down and is half as tall.
        rect[REC.TIME].y		+= rect[REC.SALE].height * 0.4f;
        rect[REC.TIME].height	*= 0.5f;
        midp[MID.TIME]			= Fonts.GetMidpoint(ref rect[REC.TIME]);
    }
    public static void Load()
    {
        entity = new GameObject().AddComponent<SkipStore>();
        entity.name = "Skip Store Prefab";
        DontDestroyOnLoad(entity);
    }
    public static void DrawGUI()
    {
        // Scale starts at zero and Closed resets it to zero, so nothing is drawn until Open's grow
        // tween begins.
        if (entity.scale.x == 0f)
        {
            return;
        }

        GUI.matrix = Matrix4x4.identity;

        Store.DrawBackground(entity.scale, rect[REC.BATO], rect[REC.BABO], rect[REC.BABG], midp[MID.BABO]);

        if (open)
        {
            // Only while open, the rect table, button list and sel/dow indices are passed by
            // reference; dow is later compared with REC values to tint the pressed item and swap
            // the back-button texture.
            Popup.CheckButtons(ref rect, ref buttons, ref sel, ref dow);
        }

        // Three buttons with the sale offer, otherwise two; the button number picks the 4, 12 or
        // 16 skip purchase.
        for (int i = 0; i < (Store.offer == OFF.SK16 ? 3 : 2); ++i)
        {
            if (SkipButton(i))
            {
                switch (i)
                {
                    case 0: Store.PurchaseSkips4(); break;
                    case 1: Store.PurchaseSkips12(); break;
                    case 2: Store.PurchaseSkips16(); break;
                }
            }
        }

        // Draw sale
        if (Store.offer == OFF.SK16)
        {
            GUI.DrawTexture(rect[REC.SALE], tex[TEX.SALE]);
            // Shrinks the time text to 85% around its own midpoint, then multiplies entity.scale
            // in around the board centre.
            GUIUtility.ScaleAroundPivot(new Vector2(.85f, .85f), midp[MID.TIME]);
            Fonts.Draw(ref rect[REC.TIME], Fonts.serif_center, Store.time_left);
            GUIUtility.ScaleAroundPivot(entity.scale, midp[MID.BACK]);
        }

        // Draw title
        GUI.DrawTexture(rect[REC.TITL], tex[TEX.TEXT]);

        // Draw back button
        GUI.DrawTexture(rect[REC.__NO], tex[dow == REC.__NO ? TEX.__ND : TEX.__NO]);
        // Clicks are ignored once Close has cleared open, so the back button does nothing during
        // the shrink animation.
        if (open && GUI.Button(rect[REC.__NO], string.Empty, Const.no_style))
        {
            Close();
        }

        GUI.matrix = Matrix4x4.identity;
    }

    private static int	dow = -1, sel = -1;
    static bool			SkipButton(int i)
    {
        // With the sale offer i = 2 gives ITM3 (2); without it i = 1 gives ALT1 + 1, which is ALT2
        // (11).
        int idx = (Store.offer == OFF.SK16 ? REC.ITM1 : REC.ALT1) + i;
        if (dow == idx)
        {
            // Tints the pressed item grey; the colour is reset to white before the button call so
            // later drawing is unaffected.
            GUI.color = new Color(.8f, .8f, .8f, 1f);
        }
        GUI.DrawTexture(rect[idx], tex[i]);
        GUI.color = Const.white;
        return GUI.Button(rect[idx], string.Empty, Const.no_style);
    }

	public static void Open()
    {
        if (Application.loadedLevelName.Equals("Effects"))
        {
            Main.ClearButtonsStatic();
        }

		open = true;
		// Stops any running tween, such as a close tween whose completion callback would zero the
		// scale, before starting the grow tween.
		HOTween.Kill(entity);
        buttons = Store.offer == OFF.SK16 ? new int[] { REC.ITM1, REC.ITM2, REC.ITM3, REC.__NO } : new int[] { REC.ALT1, REC.ALT2, REC.__NO };

		entity.scale = Vector2.zero;
		HOTween.To(entity, 0.6f, new TweenParms().Prop("scale", Vector2.one).Ease(EaseType.EaseOutElastic));
	}
	public static void Close()
    {
        // Clearing dow and sel means a reopened popup shows no pressed button.
        open = false;		dow = sel = -1;
		HOTween.Kill(entity);
		HOTween.To(entity, 0.5f, new TweenParms().Prop("scale", Vector2.zero).Ease(EaseType.EaseInExpo).OnComplete(Closed));
	}
	private static void Closed()
    {
		// Runs when the shrink tween finishes and sets scale to exactly zero so DrawGUI's early
		// return applies.
		entity.scale = Vector2.zero;
	}
}
