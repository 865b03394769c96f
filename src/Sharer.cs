/*
 * Shows a share dialog that survives scene loads, with static state as in Popup. Open tweens scale
 * up, and DrawGUI, called from the host screen's OnGUI, tracks presses and draws six share buttons
 * and a close button. Each share button opens a link built from the current level, the challenge
 * category or the MD5 hex of the challenge answer. Close tweens scale down, and Closed zeroes
 * scale.x so DrawGUI stops drawing.
 */
using UnityEngine;
using Holoville.HOTween;

public class Sharer : MonoBehaviour {
	/// <summary>
	/// Indices 0 to 5 address both rect and tex. _NO also selects tex[6], the close button's normal
	/// texture, and NOD is its pressed texture.
	/// </summary>
	private class REC {
		public const int GOO = 0;
		public const int FAC = 1;
		public const int TWI = 2;
		public const int PIN = 3;
		public const int TUM = 4;
		public const int RED = 5;
		public const int _NO = 6;
	}

	private class TEX {
		public const int NOD = 7;
		public const int TIT = 8;
	}

	private static Texture2D[] tex;
	private static Rect[] rect;

	public static bool open = false;
	private static float w, h;
	private static int dow = -1;
	private static int sel = -1;

	//hide variables
	[HideInInspector]
	public Vector2 scale;
	
	private static Sharer entity;
	private static Holoville.HOTween.Core.TweenDelegate.TweenCallback t;
	
	void Start() {
		rect = new Rect[7];

		tex = new Texture2D[] {
			Resources.Load("Share/Google") as Texture2D,
			Resources.Load("Share/Facebook") as Texture2D,
			Resources.Load("Share/Twitter") as Texture2D,
			Resources.Load("Share/Pinterest") as Texture2D,
			Resources.Load("Share/Tumblr") as Texture2D,
			Resources.Load("Share/Reddit") as Texture2D,
			Resources.Load("Store/No") as Texture2D,
			Resources.Load("Store/No_Down") as Texture2D,
			Resources.Load("Share/Title") as Texture2D
		};

		w = Screen.width;
		h = Screen.height - Store.BannerOffset();
		
		// The box is 0.9w wide and 1.3345389 times as tall, centred vertically in the space above
		// the banner.
		float x = w * 0.9f;
		float y = x * 1.3345389f;
		Rect mid = new Rect(w * 0.05f, (h - y) * 0.5f, x, y);
		y = mid.width * 0.2f;
		// Six squares, each 0.2 of the box width, form two columns and three rows. For example, w
		// = 1000 gives 180-pixel squares at x 275 and 545, with rows 216 apart.
		rect[REC.GOO] = new Rect(mid.x + mid.width * 0.25f, mid.y + mid.height * 0.28f, y, y);
		rect[REC.FAC] = rect[REC.TWI] = rect[REC.GOO];
		rect[REC.FAC].x += mid.width * 0.3f;
		rect[REC.TWI].y += y * 1.2f;
		rect[REC.PIN] = rect[REC.TUM] = rect[REC.TWI];
		rect[REC.PIN].x += mid.width * 0.3f;
		rect[REC.TUM].y += y * 1.2f;
		rect[REC.RED] = rect[REC.TUM];
		rect[REC.RED].x += mid.width * 0.3f;

		x = mid.width * 0.49f;
		rect[REC._NO] = new Rect(mid.x + (mid.width - x) * 0.5f, mid.y + mid.height * 0.87f, x, mid.width * 0.11576523f); 
	}

	public static void DrawGUI() {
		if (entity.scale.x == 0f)
			return;

		// Unlike Popup.CheckButtons, the press frame records only sel. On later held frames dow
		// becomes sel while the pointer stays inside it, and all state clears on release or while
		// closed.
		if (open && (Input.GetMouseButton(0) || Input.GetMouseButtonDown(0))) {
			Vector2 vv = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y); 
			if (Input.GetMouseButton(0) && sel != -1) {
				dow = rect[sel].Contains(vv) ? sel : -1;
			} else if (Input.GetMouseButtonDown(0)) {
				// The range 0 to 6 covers the six share buttons and the close button.
				for (int i = 0; i < 7; i++) {
					if (rect[i].Contains(vv)) {
						sel = i;
						break;
					}
				}
			}
		} else {
			sel = dow = -1;
		}

		Store.DrawBackground(entity.scale);
		
		Store.DrawTitle(tex[TEX.TIT]);
		
		if (Button(REC.GOO))
			URL("https://plus.google.com/share?url=http://www.pelmebex.com/gif/html?lvl=", SaveData.current.level.ToString());
		if (Button(REC.FAC))
			URL("http://www.facebook.com/sharer/sharer.php?u=http://pelmebex.com/gif/html?lvl=", SaveData.current.level.ToString());
		if (Button(REC.TWI))
			URL("https://twitter.com/intent/tweet?text=I'm%20stuck%20in%20Eye%20Know:%20Logos!%20Can%20you%20help%20identify%20this%20animated%20logo?%20http://pelmebex.com/gif/html?lvl=", SaveData.current.level.ToString());
		if (Button(REC.PIN))
			URL("http://www.pinterest.com/pin/create/button?url=http://pelmebex.com/gif/html?lvl=", SaveData.current.level.ToString(), "&media=http://pelmebex.com/gif/enc/", Encryption.Calculate(Challenge.current.answer), ".gif&description=I'm%20stuck%20in%20Eye%20Know:%20Logos!%20Can%20you%20help%20identify%20this%20animated%20logo?");
		if (Button(REC.TUM))
			URL("http://tumblr.com/share/photo?click_thru=", WWW.EscapeURL("http://pelmebex.com/gif/html?lvl=" + SaveData.current.level.ToString()), "&source=", WWW.EscapeURL("http://pelmebex.com/gif/enc/" + Encryption.Calculate(Challenge.current.answer) + ".gif"), "&caption=I'm%20stuck%20in%20Eye%20Know:%20Logos!%20Can%20you%20help%20identify%20this%20animated%20logo?");
		if (Button(REC.RED))
			URL("http://www.reddit.com/submit?title=Can%20you%20help%20identify%20my%20image%20in%20Eye%20Know:%20Logos?%20The%20category%20is%20", Challenge.current.category, "&url=http://pelmebex.com/gif/enc/", Encryption.Calculate(Challenge.current.answer), ".gif");
		
		GUI.DrawTexture(rect[REC._NO], tex[dow == REC._NO ? TEX.NOD : REC._NO]);
		
		if (GUI.Button(rect[REC._NO], string.Empty, Const.no_style)) {
			Close();
		}
	}

	/// <summary>
	/// Pieces are joined in order, with no separator or escaping.
	/// </summary>
	private static void URL(params string[] parts) {
		Application.OpenURL(string.Concat(parts));
	}

	private static bool Button(int recidx) {
		// The held button is tinted to 80% grey, and the tint is reset to Const.white before
		// anything else is drawn.
		if (dow == recidx)
			GUI.color = new Color(0.8f, 0.8f, 0.8f, 1f);
		GUI.DrawTexture(rect[recidx], tex[recidx]);
		GUI.color = Const.white;
		if (GUI.Button(rect[recidx], string.Empty, Const.no_style))
			return true;
		return false;
	}
	
	public static void Load() {
		// Must run before DrawGUI, Open or Close, since each of them dereferences entity.
		entity = new GameObject().AddComponent<Sharer>();
		entity.name = "Sharer Prefab";
		DontDestroyOnLoad(entity);
	}
	
	public static void Open() {
		if (Application.loadedLevelName.Equals("Effects")) {
			Main.ClearButtonsStatic();
		}

		open = true;
		dow = sel = -1;

		// Restarting from zero means reopening during a close plays the full opening tween, and
		// killing the close tween stops it from running Closed afterwards.
		HOTween.Kill(entity);
		entity.scale = Vector2.zero;
		HOTween.To(entity, 0.6f, new TweenParms().Prop("scale", Vector2.one).Ease(EaseType.EaseOutElastic));
	}

	public static void Close() {
		open = false;
		dow = sel = -1;
		
		HOTween.Kill(entity);
		HOTween.To(entity, 0.5f, new TweenParms().Prop("scale", Vector2.zero).Ease(EaseType.EaseInExpo).OnComplete(Closed));
	}
	
	private static void Closed() {
		// Forces the exact zero that DrawGUI's early return checks for.
		entity.scale.x = 0;
	}
}
