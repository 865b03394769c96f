/*
 * Runs the coin shop popup: Load creates one persistent instance, and Start lays out the
 * rectangles, loads the textures and starts Unity IAP. DrawGUI draws the board scaled by the
 * tweened scale field. A button press sets coinidx, multiidx or skipidx and requests a purchase;
 * ProcessPurchase later grants the reward by product id through the Give methods. A timed offer
 * runs as a coroutine that counts seconds into PlayerPrefs and sets offer, which decides what the
 * offer button shows and buys. Open and Close tween scale with HOTween and need Load to have run
 * first.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using Holoville.HOTween;
using System.Collections;
using System.Collections.Generic;
using ChartboostSDK;

public class Store : MonoBehaviour, IStoreListener
{
	/// <summary>
	/// Set only in OnInitialized; until then Purchase returns without doing anything.
	/// </summary>
	private static bool ready = false;

	[HideInInspector]
	public Vector2 scale;
	public static bool restoring = false;

	private static string[] messages = new string[] {"You need coins! Want to buy more?", "Do you want to buy coins?"};
	/// <summary>
	/// Values below OFF.EANI are timed offers with a countdown; Open rerolls any value from
	/// OFF.EANI upward each time the popup opens.
	/// </summary>
	public static int offer = OFF.EANI;
	/// <summary>
	/// Indices into rect, passed by ref to Popup.CheckButtons; Button darkens the rect equal to
	/// dow, and -1 means none.
	/// </summary>
	private static int dow = -1;
	private static int sel = -1;
	/// <summary>
	/// Rect indices handed to Popup.CheckButtons for press tracking.
	/// </summary>
	private static int[] buttons = new int[] {REC.OFFE, REC.CO, REC.CO + 1, REC.CO + 2, REC.CO + 3, REC.DOUB, REC.BOAR, REC._NOC, REC.REST};

	/// <summary>
	/// Positions matter: Purchase takes an index into this array, with 0 to 3 for the coin buttons,
	/// 4 to 6 for the multipliers, 7, 11 and 12 for skips, 8, 9 and 13 for offers and 10 for no
	/// ads.
	/// </summary>
	private static string[] productIdentifiers = new string[] {"small", "medium", "large", "largest", "doubler", "tripler", "quadrupler", "skips", "intro", "quadoffer", "noads", "skips12", "skips16", "coinoffer4000"};
	/// <summary>
	/// Skips added per skipidx, so skipidx 2 adds 16.
	/// </summary>
	private static int[] skipnumbers = new int[] {4, 12, 16};
	/// <summary>
	/// Prefix of the PlayerPrefs key set by GiveMulti, giving for example "TRIPLE_COINS" for
	/// multiidx 1.
	/// </summary>
	private static string[] multis = new string[] {"DOUBLE_", "TRIPLE_", "QUADRUPLE_"};
	private static bool iap_started = false;
	
	
	/// <summary>
	/// Indices into rect; CO takes four slots, so BOAR is 6 and BABG is 15, which is why rect holds
	/// 16 entries.
	/// </summary>
	private static class REC
	{
		public const int DESC = 0;
		public const int OFFE = DESC + 1;
		public const int CO = OFFE + 1;
		public const int BOAR = CO + 4;
		public const int DOUB = BOAR + 1;
		public const int __NO = DOUB + 1;
		public const int _NOC = __NO + 1;
		public const int REST = _NOC + 1;
		public const int TIME = REST + 1;
		public const int TITL = TIME + 1;
		public const int BATO = TITL + 1;
		public const int BABO = BATO + 1;
		public const int BABG = BABO + 1;
	}

	/// <summary>
	/// Indices into tex; the order must match the Resources.Load list in Start, where NOAD at 20 is
	/// the last of 21 textures.
	/// </summary>
	private static class TEX
	{
		public const int INTR = 0;
		public const int CO = INTR + 1;
		public const int BOAR = CO + 4;
		public const int DOUB = BOAR + 1;
		public const int __NO = DOUB + 1;
		public const int REST = __NO + 1;
		public const int NODW = REST + 1;
		public const int REDW = NODW + 1;
		public const int ADAN = REDW + 1;
		public const int ADFX = ADAN + 1;
		public const int TRIP = ADFX + 1;
		public const int QUAD = TRIP + 1;
		public const int OFQU = QUAD + 1;
		public const int TITL = OFQU + 1;
		public const int BATO = TITL + 1;
		public const int OFSK = BATO + 1;
		public const int OFCO = OFSK + 1;
		public const int NOAD = OFCO + 1;
	}

	private static class MSG
	{
		public const int OUT_OF_COINS = 0;
		public const int BUY_MORE_COINS = OUT_OF_COINS + 1;
	}

	private static class MID
	{
		public const int DESC = 0;
		public const int TIME = DESC + 1;
		public const int BABO = TIME + 1;
	}

	public static Store entity;
	private static Vector2 pivot;

	private static Rect[] rect;
	private static Vector2[] midp;
	private static Texture2D[] tex;

	private static float w;
	private static float h;

	/// <summary>
	/// Coins credited per coinidx: 0 to 3 are the coin buttons, 4 is the intro offer and 5 the coin
	/// offer.
	/// </summary>
	private static int[] coin_costs;

	private static int msg_idx = MSG.BUY_MORE_COINS;

	/// <summary>
	/// These three are set before each purchase and again in ProcessPurchase, and the Give methods
	/// read them.
	/// </summary>
	private static int coinidx;
	private static int multiidx;
	private static int skipidx;

	/// <summary>
	/// Seconds elapsed in the running offer; time_left is the remaining time as mm:ss, drawn on the
	/// offer button.
	/// </summary>
	public static int offertime;
	public static string time_left;

	/// <summary>
	/// Ids in this list register as consumable; every other id registers as non-consumable.
	/// </summary>
	private static List<string> consumables = new List<string>(new string[] {"small", "medium", "large", "largest", "skips", "skips12", "skips16", "coinoffer4000"});

	private static Material mat;

	void Start()
	{
		mat = Resources.Load("Store/Back_Mat") as Material;

		// At most one offer coroutine starts: the intro runs until INTRO_TIME reaches 600, and
		// only after that is the quad, skip or coin offer tried.
		if (!PlayerPrefs.HasKey("INTRO_TIME") || PlayerPrefs.GetInt("INTRO_TIME") < 600)
		{
			StartCoroutine("TimeIntro");
		}
		else
		{
			if (SaveData.multi == 1 && (!PlayerPrefs.HasKey("QUAD_TIME") || PlayerPrefs.GetInt("QUAD_TIME") < 300))
			{
				StartCoroutine("TimeQuad");
			}
			else if (PlayerPrefs.HasKey("SKIP_TIME") && PlayerPrefs.GetInt("SKIP_TIME") < 120)
			{
				StartCoroutine("TimeSkip");
			}
			else if (PlayerPrefs.HasKey("COIN_TIME") && PlayerPrefs.GetInt("COIN_TIME") < 120)
			{
				StartCoroutine("TimeCoin");
			}
		}
		
		coin_costs = new int[] {400, 1200, 4000, 10000, 1800, 4000};

		w = Screen.width;
		// BannerOffset returns 0, so h equals the screen height.
		h = Screen.height - BannerOffset();

		pivot = new Vector2(w * 0.5f, h * 0.5f);

		rect = new Rect[16];
		midp = new Vector2[3];

		float board_width = w * 0.9f;


		// The board height is a fixed multiple of its width, so its proportions stay the same on
		// any screen.
		float board_height = board_width * 1.3345389f;


		// Rect is a value type, so board keeps the full board size while the BATO entry is shrunk
		// to a thin top strip.
		Rect board = rect[REC.BATO] = new Rect(w * 0.05f, (h - board_height) * 0.5f, board_width, board_height);
		rect[REC.BATO].height *= 0.05425936f;

		rect[REC.BABO] = rect[REC.BATO];
		// The same strip moved to the bottom edge; DrawBackground flips it around its midpoint to
		// draw the mirrored edge.
		rect[REC.BABO].y = board.y + board.height - rect[REC.BATO].height;

		midp[MID.BABO] = Fonts.GetMidpoint(ref rect[REC.BABO]);

		rect[REC.BABG] = new Rect(board.x, rect[REC.BATO].y + rect[REC.BATO].height, board.width, board.height * 0.8914813f + 2);

		rect[REC.TITL] = new Rect(board.x + board.width * 0.1f, board.y + board.height * 0.055f, board.width * 0.8f, board.width * 0.23783784f);

		// Starts at -0.2w with width 1.4w, so its centre stays at 0.5w while long text may run
		// past the board.
		rect[REC.DESC] = new Rect(w * -0.2f, board.y + board.height * 0.13f, w * 1.4f, board.height * 0.11f);
		midp[MID.DESC] = Fonts.GetMidpoint(ref rect[REC.DESC]);

		rect[REC.OFFE] = new Rect(board.x + board.width * 0.11f, board.y + board.height * 0.26f, board.width * 0.25f, board.width * 0.5109329f);
		rect[REC.CO] = new Rect(board.x + board.width * 0.38f, rect[REC.OFFE].y, board.width * 0.25f, board.width * 0.24636628f);
		rect[REC.CO + 1] = new Rect(board.x + board.width * 0.64f, rect[REC.OFFE].y, board.width * 0.25f, board.width * 0.24636628f);

		// Aligns the bottom coin row with the bottom of the tall offer button; its top is the
		// offer bottom minus one coin height.
		float mod = rect[REC.OFFE].y + rect[REC.OFFE].height - rect[REC.CO].height;
		rect[REC.CO + 2] = new Rect(board.x + board.width * 0.38f, mod, board.width * 0.25f, board.width * 0.24636628f);
		rect[REC.CO + 3] = new Rect(board.x + board.width * 0.64f, mod, board.width * 0.25f, board.width * 0.24636628f);

		rect[REC.BOAR] = new Rect(board.x + board.width * 0.11f, rect[REC.OFFE].y + board.width * 0.53f, board.width * 0.37744033f, board.width * 0.24371862f);

		rect[REC.DOUB] = rect[REC.BOAR];
		rect[REC.DOUB].x = board.x + board.width * 0.51f;

		rect[REC.__NO] = new Rect(board.x + board.width * 0.11f, board.y + board.height * 0.87f, board.width * 0.49f, board.width * 0.11576523f);
		rect[REC._NOC] = rect[REC.__NO];
		// The no button is centred on the board.
		rect[REC._NOC].x = board.x + (board.width - rect[REC.__NO].width) * 0.5f;

		float rest_width = rect[REC.__NO].width * 0.56166416f;
		// Restore keeps the no button's height and ends at 89% of the board width.
		rect[REC.REST] = new Rect(board.x + board.width * 0.89f - rest_width, rect[REC.__NO].y, rest_width, rect[REC.__NO].height);

		tex = new Texture2D[] {
			Resources.Load("Store/Offer_Intro") as Texture2D, Resources.Load("Store/400") as Texture2D,
			Resources.Load("Store/1200") as Texture2D, Resources.Load("Store/4000") as Texture2D,
			Resources.Load("Store/10000") as Texture2D, Resources.Load("Store/Board") as Texture2D,
			Resources.Load("Store/Doubler") as Texture2D, Resources.Load("Store/No") as Texture2D,
			Resources.Load("Store/Restore") as Texture2D, Resources.Load("Store/No_Down") as Texture2D,
			Resources.Load("Store/Restore_Down") as Texture2D, Resources.Load("Store/Ad_Animals") as Texture2D,
			Resources.Load("Store/Ad_FX") as Texture2D, Resources.Load("Store/Tripler") as Texture2D,
			Resources.Load("Store/Quadrupler") as Texture2D, Resources.Load("Store/Offer_Quad") as Texture2D,
			Resources.Load("Store/Title") as Texture2D, Resources.Load("Store/BackTop") as Texture2D,
			Resources.Load("Store/Offer_Skip") as Texture2D, Resources.Load("Store/Offer_4000") as Texture2D,
			Resources.Load("Store/NoAds") as Texture2D
		};

		// Runs again on every resume through OnApplicationPause.
		CallChartboost();
		InitializeUnityIAP();
	}
	
	void OnApplicationPause(bool paused)
	{
		if (paused) {return;}
		CallChartboost();
	}

	public static void DrawGUI()
	{
		// A scale of zero means closed, so nothing is drawn or clicked.
		if (entity.scale.x <= 0) {return;}

		// Updates sel and dow before any button is drawn, so press tinting uses this pass's state.
		Popup.CheckButtons(ref rect, ref buttons, ref sel, ref dow);

		// Leaves GUI.matrix scaled around the pivot, so the rest of this method draws at the
		// popup's current scale.
		DrawBackground(entity.scale);
		
		switch (offer)
		{
			case OFF.INTR:	OfferButton(TEX.INTR); break;
			case OFF.QUAD: OfferButton(TEX.OFQU); break;
			case OFF.SK16: OfferButton(TEX.OFSK); break;
			case OFF.C400: OfferButton(TEX.OFCO); break;
			case OFF.EANI: if (Button(REC.OFFE,TEX.ADAN)) { Advertisement.LoadAd(0); } break;
			case OFF.EIFX: if (Button(REC.OFFE, TEX.ADFX)) { Advertisement.LoadAd(4); } break;
			case OFF.NOAD: if (Button(REC.OFFE, TEX.NOAD)) { PurchaseNoAds(); } break;
		}

		for (int i = 0; i < 4; i++)
		{
			if (Button(REC.CO + i, TEX.CO + i))
			{
				coinidx = i;
				Purchase(GiveCoins, i);
			}
		}
		
		if (Button(REC.BOAR,TEX.BOAR)) {Application.OpenURL("http://www.amazon.com/PelmeBex-90040-Eye-Know-Edition/dp/B00J0EH1S6");}
		
		// The button shows the next multiplier up; at 4 the quadrupler is drawn greyed out with no
		// button.
		switch (SaveData.multi)
		{
			case 1: if (Button(REC.DOUB, TEX.DOUB)) { PurchaseDoubler(); } break;
			case 2: if (Button(REC.DOUB, TEX.TRIP)) { PurchaseTripler(); } break;
			case 3: if (Button(REC.DOUB, TEX.QUAD)) { PurchaseQuadrupler(); } break;
			case 4:
			{
				GUI.color = new Color(0.6f, 0.6f, 0.6f);
				GUI.DrawTexture(rect[REC.DOUB], tex[TEX.QUAD], ScaleMode.StretchToFill);
				GUI.color = Const.white;
			}
				break;
		}
		

		// Drawn by hand rather than through Button, because the pressed state swaps the texture
		// instead of tinting it.
		GUI.DrawTexture (rect [REC._NOC], tex [dow == REC._NOC ? TEX.NODW : TEX.__NO], ScaleMode.StretchToFill);
		if (GUI.Button (rect [REC._NOC], "", Const.no_style)) {Close();}

		DrawTitle(tex[TEX.TITL]);

		if (msg_idx == MSG.BUY_MORE_COINS)
		{
			// The out-of-coins message is drawn at 0.85 size.
			Fonts.Draw(ref rect[REC.DESC], ref midp[MID.DESC], Fonts.serif_center, messages[msg_idx]);
		}
		else
		{
			Fonts.DrawSize(ref rect[REC.DESC], ref midp[MID.DESC], Fonts.serif_center, messages[msg_idx], 0.85f);
		}
	}

	public static void DrawBackground(Vector2 scale)
	{
		DrawBackground(scale, rect[REC.BATO], rect[REC.BABO], rect[REC.BABG], midp[MID.BABO]);
	}

	public static void DrawBackground(Vector2 scale, Rect r1, Rect r2, Rect r3, Vector2 mid)
	{
		// Dims the whole screen, and the alpha follows the tween: a full open gives 0.8.
		GUI.color = new Color(0.22f, 0.22f, 0.22f, scale.x * 0.8f);
		GUI.DrawTexture(Const.full_rect, Const.px_tex, ScaleMode.StretchToFill);
		GUI.color = Const.white;

		GUIUtility.ScaleAroundPivot(scale, pivot);
		Graphics.DrawTexture(r1, tex[TEX.BATO],mat);

		// Flips vertically around the bottom strip's midpoint, so the top texture is drawn
		// mirrored.
		GUIUtility.ScaleAroundPivot(new Vector2(1,-1), mid);
		Graphics.DrawTexture(r2, tex[TEX.BATO], mat);
		// Resets and reapplies the popup scale before the body, which leaves GUI.matrix scaled for
		// the caller.
		GUI.matrix = Const.identity;

		GUIUtility.ScaleAroundPivot(scale, pivot);
		GUI.DrawTexture(r3, Const.px_tex, ScaleMode.StretchToFill);
	}

	public static void DrawTitle(Texture2D texture)
	{
		GUI.DrawTexture(rect[REC.TITL], texture, ScaleMode.StretchToFill);
	}

	private static void OfferButton(int texidx)
	{
		// Draws the countdown into rect[REC.TIME], which Open placed inside this button, then
		// reapplies the popup scale.
		if (Button(REC.OFFE, texidx)) { PurchaseOffer(); }
		Fonts.Draw(ref rect[REC.TIME], Fonts.serif_center, time_left);
		GUIUtility.ScaleAroundPivot(entity.scale, pivot);
	}

	private static bool Button(int recidx, int texidx)
	{
		// A pressed button is tinted grey; the tint is reset to white right after drawing.
		if (dow == recidx) {GUI.color = new Color(0.8f, 0.8f, 0.8f, 1);}

		GUI.DrawTexture (rect [recidx], tex [texidx], ScaleMode.StretchToFill);
		GUI.color = Const.white;
		// An invisible button over the texture returns true in the pass that registers the click.
		return GUI.Button(rect[recidx], "", Const.no_style);
	}

	private delegate void Func();

	/// <summary>
	/// Only requests the purchase; the reward is granted when Unity IAP calls ProcessPurchase.
	/// </summary>
	private static void Purchase(Func editorfunc, int idx)
	{
		if (!ready) {return;}

		restoring = false;
		BuyProductID (productIdentifiers [idx]);
	}
	
	public static void PurchaseDoubler()
	{
		multiidx = 0;
		Purchase (GiveMulti, 4);
	}
	
	public static void PurchaseTripler()
	{
		multiidx = 1;
		Purchase (GiveMulti, 5);
	}
	
	public static void PurchaseQuadrupler()
	{
		multiidx = 2;
		Purchase (GiveMulti, 6);
	}
	
	public static void PurchaseSkips4()
	{
		skipidx = 0;
		Purchase(GiveSkips, 7);
	}

	public static void PurchaseSkips12()
	{
		skipidx = 1;
		Purchase(GiveSkips, 11);
	}

	public static void PurchaseSkips16()
	{
		skipidx = 2;
		Purchase(GiveSkips, 12);
	}
	
	public static void PurchaseNoAds()
	{
		Purchase(RemoveAds, 10);
	}

	public static void PurchaseOffer()
	{
		// Handles only the timed offers; any other offer value does nothing here.
		switch (offer)
		{
			case OFF.INTR: Purchase(GiveIntro, 8); break;
			case OFF.QUAD: multiidx = 2; Purchase(GiveQuadOffer, 9); break;
			case OFF.SK16: skipidx = 2; Purchase(GiveSkips, 12); break;
			case OFF.C400: coinidx = 5; Purchase(GiveCoins, 13); break;
		}
	}

	private static void GiveSkips()
	{
		// The 12 and 16 packs also remove ads, and the 16 pack ends the skip offer; SKIP_TIME 120
		// stops Start from restarting it.
		if (skipidx > 0)
		{
			RemoveAds();
			if (skipidx == 2) {entity.StopCoroutine("TimeSkip"); offer = OFF.EANI; PlayerPrefs.SetInt("SKIP_TIME", 120);}
		}

		SaveData.skips += skipnumbers[skipidx];
		// Unlike the other Give methods, this one does not close the store; ProcessPurchase calls
		// Close after it.
		if (SkipStore.open) {SkipStore.Close();}
	}

	private static void GiveCoins()
	{
		// Every pack but the smallest removes ads. For example, coinidx 3 credits 10000 coins plus
		// 20 skips, and coinidx 5 credits 6000 coins plus 8 skips and ends the coin offer.
		if (coinidx > 0) {RemoveAds();}
		if (coinidx == 2) { SaveData.skips += 8; }
		else if (coinidx == 3) { SaveData.skips += 20; }
		if (coinidx == 5)
		{
			entity.StopCoroutine("TimeCoin");
			offer = OFF.EIFX;
			PlayerPrefs.SetInt("COIN_TIME", 120);
			SaveData.skips += 8;
			PlayerPrefs.Save();
		}

		SaveData.coins += coin_costs[coinidx];
		Close();
	}

	private static void GiveMulti()
	{
		// Multiplier from index: doubler 2, tripler 3, quadrupler 4. It is only raised, never
		// lowered.
		int mod = multiidx + 2;
		if (mod > SaveData.multi) {SaveData.multi = mod;}
		PlayerPrefs.SetInt(multis[multiidx] + "COINS", 1);
		PlayerPrefs.Save ();

		if (Application.loadedLevelName.Equals("Effects"))
		{
			Main.MoveOnStatic();
		}

		Close();
	}

	private static void GiveIntro()
	{
		// Ends the intro offer and sets INTRO_TIME to 600, so Start never restarts it.
		entity.StopCoroutine("TimeIntro");
		offer = OFF.EANI;
		SaveData.hasintro = true;
		PlayerPrefs.SetInt("INTRO_TIME", 600);
		SaveData.skips += 4;
		// Index 4 credits 1800 coins, removes ads and closes the store.
		coinidx = 4;
		GiveCoins();

		if (Application.loadedLevelName.Equals("Effects"))
		{
			Main.MoveOnStatic();
		}
	}

	private static void GiveQuadOffer()
	{
		// Ends the quad offer for good, then grants the quadrupler through GiveMulti.
		entity.StopCoroutine("TimeQuad");
		offer = OFF.EIFX;
		PlayerPrefs.SetInt("QUAD_TIME", 300);
		multiidx = 2;
		GiveMulti();

		if (Application.loadedLevelName.Equals("Effects"))
		{
			Main.MoveOnStatic();
		}
	}

	private static void RemoveAds()
	{
		// Returns early when ads are already off, so repeated grants skip the Effects-scene call.
		if (SaveData.noads) {return;}
		SaveData.noads = true;

		if (Application.loadedLevelName.Equals("Effects"))
		{
			Main.MoveOnStatic();
		}
	}

	public static void Load()
	{
		// Start runs before this component's first frame update, not within Load, so rect and tex
		// stay unset until then.
		entity = new GameObject().AddComponent<Store>();
		entity.name = "Store Prefab";
		
		// The store survives scene loads, so timers and purchase callbacks carry on across them.
		DontDestroyOnLoad(entity);
	}

	public static void Open(bool out_of_coins = false)
	{
		if (Application.loadedLevelName.Equals("Effects")) {Main.ClearButtonsStatic();}
		if (offer >= OFF.EANI)
		{
			// Random.Range excludes its upper bound, so with ads off this picks EANI or the next
			// value, and otherwise one of the next three.
			offer = SaveData.noads ? OFF.EANI + Random.Range(0,2) : OFF.EANI + Random.Range(0,3);
		}
		else
		{
			// Places the countdown inside the offer button, lowered by 20%, 22% or 30% of its
			// height and 10% as tall; a 100-pixel quad button gives y+20 and height 10.
			rect[REC.TIME] = rect[REC.OFFE];
			rect[REC.TIME].y += offer == OFF.QUAD ? rect[REC.TIME].height * 0.2f : offer == OFF.C400 ? rect[REC.TIME].height * 0.22f : rect[REC.TIME].height * 0.3f;
			rect[REC.TIME].height *= 0.1f;
		}

		msg_idx = out_of_coins ? MSG.OUT_OF_COINS : MSG.BUY_MORE_COINS;
		Store.KillAndPopup();
	}

	public static void KillAndPopup()
	{
		// Kills any running tween first, so a close in progress cannot fight the opening one.
		HOTween.Kill(entity);
		entity.scale = Vector2.zero;
		HOTween.To(entity, 0.6f, new TweenParms().Prop("scale", Vector2.one).Ease(EaseType.EaseOutElastic));
	}

	public static bool IsOpen()
	{
		// The threshold treats the end of a closing tween as already closed.
		return entity.scale.x > 0.1f;
	}

	public static void Close()
	{
		dow = sel = -1;
		HOTween.Kill(entity);
		// DrawGUI stops drawing once scale reaches zero.
		HOTween.To(entity, 0.5f, new TweenParms().Prop("scale", Vector2.zero).Ease(EaseType.EaseInExpo));
	}
	
	//CHARTBOOST
	void CallChartboost()
	{
		Chartboost.Create();
		Chartboost.didClickInterstitial += (CBLocation obj) => {
			// After an interstitial is clicked or closed, scene index 2 moves on to Effects.
			GoAhead ();
		};
		Chartboost.didCloseInterstitial += (CBLocation obj) => {
			GoAhead ();
		};
	}
	
	void GoAhead()
	{
		if (Application.loadedLevel == 2)
		{
			Application.LoadLevel("Effects");
		}
	}

	//TIME
	private string SecondsToReadableTime(int ticks, int total_minutes)
	{
		// Remaining seconds: with ticks 75 and total 2, 120 - 75 = 45, which formats as "00:45".
		int seconds = total_minutes * 60 - ticks;
		int minutes = seconds / 60;
		seconds -= minutes * 60;

		return minutes.ToString().PadLeft(2, '0') + ":" + seconds.ToString().PadLeft(2, '0');
	}

	private IEnumerator TimeIntro()
	{
		offer = OFF.INTR;
		// Resumes from the saved count, so the ten minutes span sessions.
		offertime = PlayerPrefs.HasKey("INTRO_TIME") ? PlayerPrefs.GetInt("INTRO_TIME") : 0;

		time_left = SecondsToReadableTime(offertime, 10);
		while (offertime < 600)
		{
			yield return new WaitForSeconds(1f);
			// The count is set every second but written to disk only every 60 seconds.
			PlayerPrefs.SetInt("INTRO_TIME", ++offertime);
			if (offertime % 60 == 0) {PlayerPrefs.Save();}

			time_left = SecondsToReadableTime(offertime, 10);
		}
		offer = OFF.EANI;
	}

	private IEnumerator TimeQuad()
	{
		offer = OFF.QUAD;
		offertime = PlayerPrefs.HasKey("QUAD_TIME") ? PlayerPrefs.GetInt("QUAD_TIME") : 0;

		time_left = SecondsToReadableTime(offertime, 5);
		while (offertime < 300)
		{
			yield return new WaitForSeconds(1f);
			// A multiplier bought any other way ends the quad offer at once and marks it done.
			if (SaveData.multi > 1) { offertime = 300; PlayerPrefs.SetInt("QUAD_TIME", 300); PlayerPrefs.Save(); break; }
			PlayerPrefs.SetInt("QUAD_TIME", ++offertime);
			if (offertime % 60 == 0) { PlayerPrefs.Save(); }

			time_left = SecondsToReadableTime(offertime, 5);
		}

		offer = OFF.EIFX;
	}

	private IEnumerator TimeSkip()
	{
		offer = OFF.SK16;
		offertime = PlayerPrefs.HasKey("SKIP_TIME") ? PlayerPrefs.GetInt("SKIP_TIME") : 0;

		time_left = SecondsToReadableTime(offertime, 2);
		while (offertime < 120)
		{
			yield return new WaitForSeconds(1f);
			PlayerPrefs.SetInt("SKIP_TIME", ++offertime);
			if (offertime % 60 == 0) {PlayerPrefs.Save();}

			time_left = SecondsToReadableTime(offertime, 2);
		}
		// Both the skip and coin offers count down two minutes and then fall back to OFF.EIFX.
		offer = OFF.EIFX;
	}

	private IEnumerator TimeCoin()
	{
		offer = OFF.C400;
		offertime = PlayerPrefs.HasKey("COIN_TIME") ? PlayerPrefs.GetInt("COIN_TIME") : 0;

		time_left = SecondsToReadableTime(offertime, 2);
		while (offertime < 120)
		{
			yield return new WaitForSeconds(1f);
			PlayerPrefs.SetInt("COIN_TIME", ++offertime);
			if (offertime % 60 == 0) {PlayerPrefs.Save();}
			
			time_left = SecondsToReadableTime(offertime, 2);
		}
		offer = OFF.EIFX;
	}
	
	public static float BannerOffset()
	{
		return 0;
	}

	void InitializeUnityIAP()
	{
		if (!iap_started)
		{
			iap_started = true;
		}

		ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

		foreach (string productIdentifier in productIdentifiers)
		{
			// Uses the text after the last dot; with no dot, LastIndexOf gives -1, so the whole id
			// is compared.
			string str = productIdentifier.Substring(productIdentifier.LastIndexOf('.') + 1);
			builder.AddProduct(productIdentifier, consumables.Contains(str) ? ProductType.Consumable : ProductType.NonConsumable);
		}
		
		UnityPurchasing.Initialize(this, builder);
	}

	static bool IsInitialized()
	{
		// Both are set only in OnInitialized.
		return m_StoreController != null && m_StoreExtensionProvider != null;
	}

	private static IStoreController m_StoreController;
	private static IExtensionProvider m_StoreExtensionProvider;

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		m_StoreController = controller;
		m_StoreExtensionProvider = extensions;

		ready = true;
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		// The reward is chosen by product id, and each case sets its own index, so grants do not
		// depend on the button that started the purchase.
		switch (args.purchasedProduct.definition.id)
		{
			case "small": coinidx = 0; GiveCoins(); break;
			case "medium": coinidx = 1; GiveCoins(); break;
			case "large": coinidx = 2; GiveCoins(); break;
			case "largest": coinidx = 3; GiveCoins(); break;
			case "doubler": multiidx = 0; GiveMulti(); break;
			case "tripler": multiidx = 1; GiveMulti(); break;
			case "quadrupler": multiidx = 2; GiveMulti(); break;
			case "skips": skipidx = 0; GiveSkips(); Close(); break;
			case "skips12": skipidx = 1; GiveSkips(); Close(); break;
			case "skips16": skipidx = 2; GiveSkips(); Close(); break;
			// The intro is granted only once.
			case "intro": if (!SaveData.hasintro) {GiveIntro();} break;
			case "quadoffer": GiveQuadOffer(); break;
			case "noads": RemoveAds(); break;
			case "coinoffer4000": coinidx = 5; GiveCoins(); break;
		}

		// Complete tells Unity IAP the purchase is finished, so it is not delivered again.
		return PurchaseProcessingResult.Complete;
	}
	
	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
	}

	public static void BuyProductID(string productId)
	{
		if (IsInitialized()) // ... look up the Product reference with the general product identifier and the Purchasing system's products collection.
		{
			Product product = m_StoreController.products.WithID(productId);
			
			// An unknown or unavailable product is silently skipped; the result otherwise arrives
			// in ProcessPurchase or OnPurchaseFailed.
			if (product != null && product.availableToPurchase)
			{
				m_StoreController.InitiatePurchase(product); // ... buy the product. Expect an asynchronous response.
			}
		}
	}

}
