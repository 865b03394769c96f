/*
 * Shows one modal dialog that survives scene loads; all its state is static so any screen can open
 * it and draw it from its own OnGUI. Open sets the type, picks the message and tweens scale from
 * zero to one. DrawGUI draws the box, title and buttons, but reacts to input only while open is
 * true. Accept runs the type's action and then Close, which tweens scale back to zero and clears
 * type when the tween finishes.
 */
using UnityEngine;
using Holoville.HOTween;

public class Popup : MonoBehaviour {
	/// <summary>
	/// TSK, TRA and TRE must stay consecutive and in SKIP, RATE, RESET order because DrawGUI
	/// selects them with TSK + type; the same holds for TEX.
	/// </summary>
	private class REC {
		public const int TXT = 0;
		public const int _OK = 1;
		public const int _UP = 2;
		public const int DOW = 3;
		public const int YES = 4;
		public const int _NO = 5;
		public const int YNU = 6;
		public const int YND = 7;
		public const int ARR = 8;
		public const int __X = 9;
		public const int REM = 10;
		public const int BTO = 11;
		public const int BBO = 12;
		public const int BBG = 13;
		public const int TSK = 14;
		public const int TRA = 15;
		public const int TRE = 16;
	}

	private class TEX {
		public const int _OK = 0;
		public const int YES = 1;
		public const int _NO = 2;
		public const int ARR = 3;
		public const int TSK = 4;
		public const int TRA = 5;
		public const int TRE = 6;
	}

	/// <summary>
	/// These type codes also index messages and offset the title entries.
	/// </summary>
	public const int SKIP = 0;
	public const int RATE = 1;
	public const int RESET = 2;
	
	private static string[] messages = new string[3] {
		"You revealed all you can!",
		"\nPlease take a moment\nand rate our game!",
		"\nPlay from the start without\nlosing your purchases?"
	};

	private static Texture2D[] tex;
	private static Rect[] rect;

	//hide variables
	[HideInInspector]
	public Vector2 scale;

	public static bool open = false;
	private static Vector2 mid, mbbo;
	private static string text;
	private static int type;

	private static int dow = -1;
	private static int sel = -1;
	private static int[] buttons = new int[] { REC.YES, REC._NO };

	private static Popup entity;
	private static Holoville.HOTween.Core.TweenDelegate.TweenCallback s;
	
	void Start() {
		rect = new Rect[17];

		tex = new Texture2D[] {
			Resources.Load("OK") as Texture2D,
			Resources.Load("YES") as Texture2D,
			Resources.Load("NO") as Texture2D,
			Resources.Load("Skip/Arrow") as Texture2D,
			Resources.Load("Popup/Title_Skip") as Texture2D,
			Resources.Load("Popup/Title_Rate") as Texture2D,
			Resources.Load("Popup/Title_Reset") as Texture2D
		};

		float width = Screen.width;
		float height = width * 0.56371844f;
		float h = Screen.height - Store.BannerOffset();

		float main_w = width * 0.9f;
		Rect box = new Rect(width * 0.05f, (h - height) * 0.5f, main_w, height);
		// BTO and BBO are equal strips at the top and bottom of the box; BBG fills the space
		// between them and overlaps each by 10 pixels.
		rect[REC.BTO] = box;
		rect[REC.BTO].height = main_w * 1.3345389f * 0.05425936f;
		rect[REC.BBO] = rect[REC.BTO];
		rect[REC.BBO].y = box.y + box.height - rect[REC.BTO].height;
		
		mbbo = Fonts.GetMidpoint(ref rect[REC.BBO]);
		rect[REC.BBG] = new Rect(box.x, rect[REC.BTO].y + rect[REC.BTO].height - 10f, box.width, box.height - rect[REC.BTO].height - rect[REC.BBO].height + 20f);
		mid = Fonts.GetMidpoint(ref box);

		rect[REC.TXT] = box;
		rect[REC.TXT].height *= 0.75f;

		float title_h = height / 8f;
		float title_w = title_h * 7.8311687f;

		// All three titles share height and vertical position and are centred over the top strip;
		// only their widths differ.
		rect[REC.TRA] = rect[REC.TRE] = rect[REC.TSK] = new Rect(rect[REC.BTO].x + (rect[REC.BTO].width - title_w) * 0.5f, rect[REC.BTO].y + height * 0.08f, title_w, title_h);
		rect[REC.TRA].width = title_h * 1432f / 200f;
		rect[REC.TRA].x = rect[REC.BTO].x + (rect[REC.BTO].width - rect[REC.TRA].width) * 0.5f;
		rect[REC.TRE].width = title_h * 10.506494f;
		rect[REC.TRE].x = rect[REC.BTO].x + (rect[REC.BTO].width - rect[REC.TRE].width) * 0.5f;

		float ok_width = height * 3.378788f * 0.25f;
		rect[REC._OK] = new Rect((width - ok_width) * 0.5f, rect[REC.BTO].y + height * 0.7f, ok_width, height * 0.25f);
		Rect yes_no = rect[REC._OK];
		yes_no.height = height * 21f / 100f;
		yes_no.width = yes_no.height * 150f / 55f;
		// No sits 5% in from the box's left edge, and Yes ends 5% before its right edge.
		rect[REC.YES] = rect[REC._NO] = yes_no;
		rect[REC._NO].x = rect[REC.BTO].x + rect[REC.BTO].width * 0.05f;
		rect[REC.YES].x = rect[REC.BTO].x + rect[REC.BTO].width * 0.95f - yes_no.width;

		// The skip count, arrow and "Remaining" label are chained left to right. With box width W,
		// the count is 0.15W wide starting 0.175W in, the arrow is 0.17625W wide and the label
		// 0.3525W.
		rect[REC.__X] = rect[REC.TXT];
		rect[REC.__X].height *= 0.6f;
		rect[REC.__X].y += height * 0.325f;
		rect[REC.__X].width *= 0.15f;
		rect[REC.__X].x += rect[REC.TXT].width * 0.175f;

		rect[REC.ARR] = rect[REC.__X];
		rect[REC.ARR].x += rect[REC.__X].width;
		rect[REC.ARR].width *= 1.175f;

		rect[REC.REM] = rect[REC.ARR];
		rect[REC.REM].x += rect[REC.ARR].width;
		rect[REC.REM].width *= 2f;

		// These are texture coordinates, not screen rects: each picks a slice starting at v = 0 or
		// v = 0.5 of a two-state button texture, and DOW and YND are the pressed slices.
		rect[REC._UP] = new Rect(0f, 0f, 1f, 0.29596412f);
		rect[REC.DOW] = new Rect(0f, 0.5f, 1f, 0.29596412f);
		rect[REC.YNU] = new Rect(0f, 0f, 1f, 0.36666667f);
		rect[REC.YND] = new Rect(0f, 0.5f, 1f, 0.36666667f);
	}

	public static void Load() {
		// Must run before any DrawGUI, Open or Close call, since each of them dereferences entity.
		entity = new GameObject().AddComponent<Popup>();
		entity.name = "Popup Prefab";
		DontDestroyOnLoad(entity);
	}
	
	public static void DrawGUI() {
		if (entity.scale.x == 0f)
			return;
		
		GUI.matrix = Matrix4x4.identity;
		
		Store.DrawBackground(entity.scale, rect[REC.BTO], rect[REC.BBO], rect[REC.BBG], mbbo);
		Fonts.Draw(ref rect[REC.TXT], Fonts.serif_center, text);

		// Scales the following drawing around the box centre by the tween value; the matrix is
		// reset to identity at the end so the scale does not leak into later GUI code.
		GUIUtility.ScaleAroundPivot(entity.scale, mid);

		GUI.DrawTexture(rect[REC.TSK + type], tex[TEX.TSK + type]);
		
		switch (type) {
			case Popup.SKIP:
			case Popup.RATE:
			case Popup.RESET:
				// Press tracking and clicks are skipped while closing, so the dialog shrinks away
				// without reacting.
				if (open) {
					CheckButtons(ref rect, ref buttons, ref sel, ref dow);
				}
				
				if (type == Popup.SKIP) { 
					Fonts.Draw(ref rect[REC.__X], Fonts.serif, SaveData.skips.ToString());
					GUIUtility.ScaleAroundPivot(entity.scale, mid);
					GUI.DrawTexture(rect[REC.ARR], tex[TEX.ARR], ScaleMode.ScaleToFit);
					Fonts.Draw(ref rect[REC.REM], Fonts.serif, "Remaining");
					GUIUtility.ScaleAroundPivot(entity.scale, mid);
					GUI.DrawTextureWithTexCoords(rect[REC.YES], tex[TEX.YES], rect[dow == REC.YES ? REC.YND : REC.YNU]);
				} else {
					GUI.DrawTextureWithTexCoords(rect[REC.YES], tex[TEX.YES], rect[dow == REC.YES ? REC.YND : REC.YNU]);
				}
				
				GUI.DrawTextureWithTexCoords(rect[REC._NO], tex[TEX._NO], rect[dow == REC._NO ? REC.YND : REC.YNU]);
				
				if (open) {
					if (GUI.Button(rect[REC.YES], string.Empty, Const.no_style))
						Accept();
					if (GUI.Button(rect[REC._NO], string.Empty, Const.no_style))
						Close();
				}
				break;
			default:
				// Any other type gets a single OK button with its own press tracking. The press is
				// claimed only if it starts inside the OK rect, and the button shows pressed only
				// while the pointer is held inside.
				if (Input.GetMouseButton(0) || Input.GetMouseButtonDown(0)) {
					Vector2 vv = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y); 
					if (Input.GetMouseButton(0) && sel == REC._OK) {
						dow = rect[REC._OK].Contains(vv) ? REC._OK : -1;
					} else if (Input.GetMouseButtonDown(0) && rect[REC._OK].Contains(vv)) {
						sel = REC._OK;
					}
				} else {
					dow = sel = -1;
				}
				
				GUI.DrawTextureWithTexCoords(rect[REC._OK], tex[TEX._OK], rect[dow == REC._OK ? REC.DOW : REC._UP]);
				
				if (GUI.Button(rect[REC._OK], string.Empty, Const.no_style))
					Close();
				break;
		}
		
		GUI.matrix = Matrix4x4.identity;

	}

	public static void Open(int _type) {
		if (Application.loadedLevelName.Equals("Effects")) {
			Main.ClearButtonsStatic();
		}
		
		type = _type;
		open = true;
		text = messages[_type];

		// _type must be 0 to 2 because it indexes messages. Killing running tweens stops a pending
		// close tween from finishing and running Closed, which would reset type after this open.
		HOTween.Kill(entity);
		entity.scale = Vector2.zero;
		HOTween.To(entity, 0.6f, new TweenParms().Prop("scale", Vector2.one).Ease(EaseType.EaseOutElastic));
	}
	
	public static void Accept() {
		switch (type) {
		case Popup.SKIP:
			Main.SkipStatic();
			break;
		case Popup.RATE:
			SaveData.rated = true;
			Application.OpenURL("http://www.amazon.com/gp/mas/dl/android?p=com.PelmeBex.EyeKnowLogos");
			break;
		case Popup.RESET:
			SaveData.data[MODE.REGULAR].level = 0;
			Application.LoadLevel("Title");
			break;
		}
		Close();
	}

	public static void Close() {
		open = false;
		dow = sel = -1;
		HOTween.Kill(entity);
		HOTween.To(entity, 0.5f, new TweenParms().Prop("scale", Vector2.zero).Ease(EaseType.EaseInExpo).OnComplete(Closed));
	}

	private static void Closed() {
		type = -1;
	}
	
	/// <summary>
	/// Input.mousePosition has its origin at the bottom left, so y is flipped into GUI space; for
	/// example, 100 on a 1920-pixel screen becomes 1820. On the press frame, the first listed
	/// button under the pointer becomes both sel and dow. While the button is held, dow equals sel
	/// only while the pointer stays inside it. On release both return to -1, and they stay -1 if
	/// the press lands on no button.
	/// </summary>
	public static void CheckButtons(ref Rect[] _rect, ref int[] _buttons, ref int _sel, ref int _dow) {
		if (Input.GetMouseButton(0) || Input.GetMouseButtonDown(0)) {
			Vector2 vv = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
			if (Input.GetMouseButtonDown(0)) {
				for (int i = 0; i < _buttons.Length; i++) {
					if (_rect[_buttons[i]].Contains(vv)) {
						_sel = _dow = _buttons[i];
						break;
					}
				}
			} else {
				_dow = (_sel >= 0 && _sel < _rect.Length && _rect[_sel].Contains(vv)) ? _sel : -1;
			}
		} else {
			_sel = _dow = -1;
		}
	}
}
