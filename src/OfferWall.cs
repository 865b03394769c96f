/*
 * Draws an animated screen of four tappable rows that open URLs from Advertisement, plus home and
 * reset buttons, all sized from the screen width. Start builds the rects once and starts HOTween
 * tweens on scale and p1 to p4. OnGUI waits until scale leaves zero, then uses the press state
 * from Popup.CheckButtons to pick arrow and button textures. It draws the shared Popup last so the
 * popup covers the screen, and rows and buttons ignore clicks while it is open.
 */
using UnityEngine;
using Holoville.HOTween;

public class OfferWall : MonoBehaviour {
	/// <summary>
	/// Indices into rect. Each four-member group (arrows AAN to ARU, icons IAN to IRU, texts TAN to
	/// TRU, rows ANI to RUS) is consecutive and in the same order, so Start can fill it with REC.X
	/// + i.
	/// </summary>
	private static class REC {
		public const int TIT = 0;
		public const int TOP = 1;
		public const int HOM = 2;
		public const int STA = 3;
		public const int AAN = 4;
		public const int AQS = 5;
		public const int AFX = 6;
		public const int ARU = 7;
		public const int IAN = 8;
		public const int IQS = 9;
		public const int IFX = 10;
		public const int IRU = 11;
		public const int TAN = 12;
		public const int TQS = 13;
		public const int TFX = 14;
		public const int TRU = 15;
		public const int ANI = 16;
		public const int QUO = 17;
		public const int EFX = 18;
		public const int RUS = 19;
	}

	/// <summary>
	/// Indices into the inspector-assigned tex array, which must hold these 16 textures in this
	/// order.
	/// </summary>
	private static class TEX {
		public const int TIT = 0;
		public const int TOP = 1;
		public const int ARR = 2;
		public const int ARD = 3;
		public const int HOM = 4;
		public const int HOD = 5;
		public const int STA = 6;
		public const int STD = 7;
		public const int IAN = 8;
		public const int IFX = 9;
		public const int IQS = 10;
		public const int IRU = 11;
		public const int TAN = 12;
		public const int TFX = 13;
		public const int TQS = 14;
		public const int TRU = 15;
	}

	public Texture2D[] tex;
	private static Rect[] rect;

	//hide variables
	[HideInInspector]
	public Vector2 scale;
	[HideInInspector]
	public float p1, p2, p3, p4;
	
	private static float w, h;
	private static int dow = -1;
	private static int sel = -1;
	/// <summary>
	/// Rects that Popup.CheckButtons hit-tests for press feedback; it writes its result into sel
	/// and dow.
	/// </summary>
	private static int[] buttons = new int[] { REC.HOM, REC.STA, REC.ANI, REC.QUO, REC.EFX, REC.RUS };
	
	void Start() {
		rect = new Rect[20];

		HOTween.To(this, 1f, new TweenParms().Prop("scale", Vector2.one).Ease(EaseType.EaseOutElastic));

		w = Screen.width;
		h = Screen.height - Store.BannerOffset();

		rect[REC.TIT] = new Rect(w * -0.025f, (h - w * 1.201085f) * 0.5f + w * 0.05f, w * 1.05f, w * 1.05f * 0.14276315f);
		rect[REC.TOP] = new Rect(w * 0.1f, rect[REC.TIT].y + rect[REC.TIT].height, w * 0.8f, w * 0.8f * 0.15767285f);

		// Row height is a fifth of the 0.8w row width, and rows step by 1.05 of it. For example, w
		// = 1000 gives f = 160 and rows at TOP.y + 176, 344, 512 and 680, leaving 8-pixel gaps.
		float f = w * 0.8f * 0.2f;
		rect[REC.ANI] = new Rect(w * 0.1f, rect[REC.TOP].y + f * 1.1f, w * 0.8f, f);
		rect[REC.QUO] = new Rect(w * 0.1f, rect[REC.TOP].y + f * 2.15f, w * 0.8f, f);
		rect[REC.EFX] = new Rect(w * 0.1f, rect[REC.TOP].y + f * 3.2f, w * 0.8f, f);
		rect[REC.RUS] = new Rect(w * 0.1f, rect[REC.TOP].y + f * 4.25f, w * 0.8f, f);
		
		rect[REC.HOM] = new Rect(w * 0.525f, rect[REC.RUS].y + rect[REC.RUS].height * 1.15f, w * 0.35f, w * 0.35f * 0.29422718f);
		rect[REC.STA] = new Rect(w * 0.125f, rect[REC.RUS].y + rect[REC.RUS].height * 1.15f, w * 0.35f, w * 0.35f * 0.29422718f);

		f *= 0.95f;

		float f1 = f * 0.6f;
		float f2 = f1 * 1.0443038f;
		// Centres the arrow vertically in the unshrunk row height. With f = 152 after the 0.95
		// shrink, f1 = 91.2, f2 ≈ 95.2 and f3 ≈ 32.4; the text uses half of that offset.
		float f3 = (rect[REC.ANI].height - f2) * 0.5f;
		float f4 = f3 * 0.5f;
		for (int i = 0; i < 4; i++) {
			rect[REC.IAN + i] = new Rect(w * 0.1f, rect[REC.ANI + i].y, f, f);
			rect[REC.AAN + i] = new Rect(w * 0.8f, rect[REC.ANI + i].y + f3, f1, f2);
			rect[REC.TAN + i] = new Rect(w * 0.275f, rect[REC.ANI + i].y + f4, w * 0.5f, w * 0.5f * 0.23428571f);
			// Fades the rows in one after another: p1 to p4 start rising to full alpha after
			// delays of 0.25, 0.75, 1.25 and 1.75 seconds.
			HOTween.To(this, 1f, new TweenParms().Prop("p" + (i + 1).ToString(), 1f).Delay(0.25f + 0.5f * i).Ease(EaseType.EaseInExpo));
		}
	}
	
	void OnGUI() {
		// Scale is zero until the opening tween starts, so nothing is drawn or hit-tested before
		// then.
		if (this.scale.x == 0)
			return;

		Popup.CheckButtons(ref rect, ref buttons, ref sel, ref dow);

		Store.DrawBackground(scale * 0.9f);
		
		DrawTex(REC.TIT, TEX.TIT);
		DrawTex(REC.TOP, TEX.TOP);

		GUI.color = new Color(1f, 1f, 1f, this.p1);
		DrawTex(REC.IAN, TEX.IAN);
		DrawTex(REC.TAN, TEX.TAN);
		// The arrow shows its pressed texture while the pointer is held inside its row, as
		// CheckButtons reports through dow.
		DrawTex(REC.AAN, dow == REC.ANI ? TEX.ARD : TEX.ARR);

		GUI.color = new Color(1f, 1f, 1f, this.p2);
		DrawTex(REC.IQS, TEX.IQS);
		DrawTex(REC.TQS, TEX.TQS);
		DrawTex(REC.AQS, dow == REC.QUO ? TEX.ARD : TEX.ARR);
		
		GUI.color = new Color(1f, 1f, 1f, this.p3);
		DrawTex(REC.IFX, TEX.IFX);
		DrawTex(REC.TFX, TEX.TFX);
		DrawTex(REC.AFX, dow == REC.EFX ? TEX.ARD : TEX.ARR);
		
		GUI.color = new Color(1f, 1f, 1f, this.p4);
		DrawTex(REC.IRU, TEX.IRU);
		DrawTex(REC.TRU, TEX.TRU);
		DrawTex(REC.ARU, dow == REC.RUS ? TEX.ARD : TEX.ARR);

		GUI.color = Const.white;

		if (Button(REC.HOM, TEX.HOM, TEX.HOD))
			Application.LoadLevel("Title");
		
		if (Button(REC.STA, TEX.STA, TEX.STD))
			Popup.Open(Popup.RESET);
		
		AdButton(REC.ANI, Advertisement.GetUrl(0));
		AdButton(REC.QUO, Advertisement.GetUrl(1));
		AdButton(REC.EFX, Advertisement.GetUrl(4));
		AdButton(REC.RUS, Advertisement.GetUrl(3));
		
		Popup.DrawGUI();
	}

	private void AdButton(int recidx, string url) {
		if (!Popup.open && GUI.Button(rect[recidx], string.Empty, Const.no_style))
			Application.OpenURL(url);
	}

	private bool Button(int recidx, int texup, int texdown) {
		GUI.DrawTexture(rect[recidx], tex[dow == recidx ? texdown : texup]);
		return !Popup.open && GUI.Button(rect[recidx], string.Empty, Const.no_style);
	}
	
	private void DrawTex(int recidx, int texidx) {
		GUI.DrawTexture(rect[recidx], tex[texidx]);
	}
	
}
