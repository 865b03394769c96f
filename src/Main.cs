/*
 * Runs one puzzle screen. Start loads the challenge picture, hides it behind one distortion effect
 * chosen by Challenge.current.fx, builds or restores a 14-tile letter bank, and lays out every
 * on-screen rectangle; Update turns presses and releases into tile placements, and OnGUI draws the
 * board, clears letters swiped in the answer row and plays the win sequence. Each effect installs
 * conf, run on the first three reveals, and fin, run on the fourth reveal and on a win; some also
 * install every_x, a periodic step driven by the EveryX coroutine. The guess string, the Letter
 * array and letters_in must stay in step, so every placement, removal, hint or bomb updates all
 * three. Win animation progress lives in the public common_* fields, which HOTween tweens by name
 * and OnGUI reads each frame; the effects use the same fields before a win.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Holoville.HOTween;

public class Main : MonoBehaviour 
{

	/// <summary>
	/// Indexes into the static rect array. The 14 letter tiles take QUES00 through QUES00 + 13,
	/// that is 31 to 44, which is why rect is allocated with 45 slots.
	/// </summary>
	private class REC { // rect
		public const int IMG = 0, TOP = 1, HOME = 2, COIN = 3, HINT = 4, BOMB = 5, ANSW = 6, EYE = 7, FRM = 8, RVL = 9,
						 CAT = 10, MUL = 11, MULD = 12, WIN = 13, MES = 14, CONT = 15, WMU = 16, BACK = 17, ANSW_AREA = 18, 
						 QUES_AREA = 19, SWIPE = 20, BAT = 21, CALLOUT = 22, CONTN = 23, BUYNOW = 24, SHARE = 25, COIL = 26, 
						 COIT = 27, CAMU = 28, CANU = 29, TIME = 30, QUES00 = 31;
	}
	/// <summary>
	/// Indexes into midp, the cached text midpoints. The tile midpoints run from QUES00 (8) to 21,
	/// matching the 22 slots allocated in Start.
	/// </summary>
	private class MID { // mid
		public const int CAT = 0, COIN = 1, WIN = 2, CONT = 3, MES = 4, EYE = 5, COIL = 6, COIT = 7, QUES00 = 8;
	}
	/// <summary>
	/// Indexes into the public style array assigned in the inspector.
	/// </summary>
	private class STY { // styles
		public const int HOME = 0, COIN = 1, HINT = 2, BOMB = 3, ANSW = 4, HNTD = 5, CONT = 6, ERROR = 7, 
						 BUYNOW = 8, SHARE = 9, COIL = 10; 
	}
	/// <summary>
	/// Indexes into the public tex array. Some slots are reached by arithmetic rather than by name:
	/// MUL + (4 - step), DOU + multi and 16 + multi in OnGUI.
	/// </summary>
	private class TEX { // textures
		public const int EYE = 0, FRM = 1, MUL = 2, RVL = 7, RVD = 8, COI = 9, BGR = 10, QUE = 11, QUD = 12, DOU = 13, _X2 = 14,
						 FOR = 17, INT = 20, QUA = 21, S16 = 22, C40 = 23, REM = 24;
	}
	/// <summary>
	/// One tile of the letter bank. filler marks tiles that are not part of the answer, hint marks
	/// tiles placed by Hint, and trash marks tiles removed by Bomb. used is the answer slot the
	/// tile currently fills, or -1 while it sits in the bank.
	/// </summary>
	private class Letter {
		public char c;
		public bool filler, hint, trash;
		public int used = -1;
		public Letter(char c, bool filler = true) {
			this.c = c;
			this.filler = filler;
		}
	}
	private Texture2D challenge_tex;

	/// <summary>
	/// Grid size for the Spritemap and Scatter effects (10 x 10 = 100 pieces); Stripes and
	/// Billboard use COLS * 2 = 20 strips.
	/// </summary>
	private const int ROWS = 10, COLS = 10;

	public GameObject plane;

	/// <summary>
	/// Periodic step for EveryX: returns the seconds to wait before the next call, and
	/// float.MinValue ends the coroutine.
	/// </summary>
	private delegate float Func();
	private delegate void Func_Void();

	/// <summary>
	/// Set by the effect's Start_* method. every_x stays null unless the effect is Spritemap,
	/// Scatter or Billboard, and Start only launches EveryX when it is set.
	/// </summary>
	private Func every_x;
	private Func_Void conf, fin;

	public static int ID;

	private float result;

	private Fisheye 	  fisheye;
	private VortexEffect  vortex;
	private TwirlEffect   twirl;

	/// <summary>
	/// For Spritemap and Scatter, curr_idx counts how far pieces have been settled into their
	/// proper places; random pieces are only drawn from above it. array_size is the number of
	/// planes the current effect created.
	/// </summary>
	private int curr_idx, swap_idx, array_size;
	/// <summary>
	/// For Spritemap, random_frames[k] is the proper-position index where plane k currently sits,
	/// and every swap exchanges entries so the array follows the planes. For Scatter it is a
	/// shuffled order in which planes get returned.
	/// </summary>
	private int[] random_frames;
	private GameObject[] planes;
	private bool[] flipped;
	private Vector3[] proper_positions;

	/// <summary>
	/// Scratch values driven by HOTween through their names, so they must stay public fields.
	/// Effects use them while the puzzle runs, and the success setter resets and reuses them for
	/// the win animation.
	/// </summary>
	[HideInInspector] public Vector3 common_v3;
	[HideInInspector] public Vector2 common_v2, common_v2b;
	[HideInInspector] public float common_f, common_f2, common_f3, common_f4, common_f5, common_f6, common_f7;

	private Tweener sharetween;

	private readonly Color32 blue_bar = new Color32(29, 171, 228, 255);

	private string entry;
	private Letter[] letters;
	private List<int> hints_used;

	private Vector2 mouse;

	private bool inansw, chkansw, inques, chkques;
	private string tit_cap;
	private string _guess;
	private string compare;
	private int entry_idx, letters_in, trash_left;
	/// <summary>
	/// btn_down is the rect index currently pressed, btn_sel the button a press started on,
	/// btn_over the letter tile under the finger. has_error is the number of leading answer slots
	/// drawn in the error style, and -1 means none.
	/// </summary>
	private int btn_down = -1, btn_sel = -1, btn_over = -1, first_gap = -1, has_error = -1;
	/// <summary>
	/// Assigning guess also refreshes first_gap, the first empty slot: for "SU DOG" it is 2, and
	/// for a gapless "SUN" it is the length, 3. OnGUI draws the drag preview letter there.
	/// </summary>
	private string guess {
		get {
			return _guess;
		}
		set {
			_guess = value;
			first_gap = _guess.IndexOf(' ');
			if(first_gap == -1) {
				first_gap = _guess.Length;
			}
		}
	}
	/// <summary>
	/// Retry limits for EveryX_Billboard, indexed by rvlcount (0 to 3), so the search for an
	/// unflipped strip gets shorter after each reveal.
	/// </summary>
	private int[] lessthans = new int[] {8, 4, 2, 1};

	/// <summary>
	/// Width-to-height ratio used for the image rect, the camera aspect and the horizontal scale of
	/// the piece planes.
	/// </summary>
	private const float IMAGE_HEIGHT_RATIO = 1.6472392f;

	public RenderTexture rt;
	public GUIStyle[] style;
	public Texture2D[] tex;

	/// <summary>
	/// Static so the layout is computed only by the first Start in the process; later loads of the
	/// scene reuse it, based on the w and h measured at that time.
	/// </summary>
	private static Rect[] rect;
	private static Vector2[] midp;
	private static Vector2 first_word_ratio;
	private static float w, h;

	private string readable_level;
	private int answer_length;

	/// <summary>
	/// break_idx is the character index in entry where the answer wraps to a second line.
	/// second_line_offset corrects the count OnGUI uses to centre that line.
	/// </summary>
	private int break_idx, word_count, second_line_offset, oldmulti;
	private string[] words;

	/// <summary>
	/// Which callout the win screen shows. At most one is chosen, and only when the win message
	/// fits on one line.
	/// </summary>
	private bool doublerad, salecallout, noadcallout;

	public const float COIN_SPACING = .2f;

	/// <summary>
	/// cashed becomes true once NextChallenge has added the reward, so the coin counter stops
	/// adding coins_animated and the continue button turns inert.
	/// </summary>
	private bool _success, cashed;

	private Texture2D win_tex;
	private int coins_earned, coins_animated, win_message_longest_word;
	private string win_message;
	private bool skip;

	/// <summary>
	/// Setting true ends the puzzle. It kills running tweens, except for Spritemap and Scatter,
	/// whose piece tweens keep running. It then runs the effect's fin, records stats, formats the
	/// answer as the win message, picks the reward and a win picture, schedules the win tweens and
	/// chooses a callout. Setting false only clears the flag.
	/// </summary>
	public bool success {
		set {
			if(value) {
				if(Challenge.current.fx != FX.SPRITEMAP && Challenge.current.fx != FX.SCATTER) {
					HOTween.Kill();
				}
				fin();
				_success 					  = true;
				// A skipped puzzle is forced to step 5, so the reward comes from the last
				// COINS_PER_STEP entry read here.
				if(skip)
					SaveData.current.step     =  5;
				Spy.hints_used 				  = SaveData.current.hints.Count;
				Spy.trash_used 				  = SaveData.current.trashed;
				Spy.step 					  = SaveData.current.step;

				Challenge c = Challenge.current;
				// The detailed answer is preferred when present, with the same character
				// substitutions Start applies to entry.
				win_message = (c.detailed.IsEmpty() ? c.answer : c.detailed).ToUpper();
				win_message = win_message.Replace("+", string.Empty).Replace('*', '/').Replace('ä', 'Ä').Replace('é', 'É');
				// Picks the line breaks for the message. win_message_longest_word later selects
				// the font size in OnGUI. Messages of more than four words match no case and keep
				// the previous value.
				string[] splits = win_message.Split(' ');
				switch(splits.Length) {
					case 1:
						win_message_longest_word = win_message.Length;
					break;
					case 2:
						if(win_message.Length > 10) {
							win_message = win_message.Replace(' ', '\n');
							win_message_longest_word = Mathf.Max(splits[0].Length, splits[1].Length);
						} else {
							win_message_longest_word = win_message.Length;
						}
					break;
					// Three words: if the first word is longer than the last, it gets its own
					// line; otherwise the last does. The value stored is the length of the joined
					// line, so "RED HOT CHILI" (3, 3, 5) becomes "RED HOT\nCHILI" with 7.
					case 3:
						if(splits[0].Length > splits[2].Length) {
							win_message_longest_word = splits[1].Length + 1 + splits[2].Length;
							win_message = splits[0] + '\n' + splits[1] + ' ' + splits[2];
						} else {
							win_message_longest_word = splits[0].Length + 1 + splits[1].Length;
							win_message = splits[0] + ' ' + splits[1] + '\n' + splits[2];
						}
					break;
					// Four words always split two and two; the stored value is the longer pair's
					// letter count plus one for its space.
					case 4:
						win_message = splits[0] + ' ' + splits[1] + '\n' + splits[2] + ' ' + splits[3];
						win_message_longest_word = 1 + Mathf.Max(splits[0].Length + splits[1].Length, splits[2].Length + splits[3].Length);
					break;
				}

				coins_earned 				 = Const.COINS_PER_STEP[SaveData.current.step];
				// Unity's integer Random.Range excludes its maximum, so skip pictures are numbered
				// 00 to 07 and win pictures 00 to 23, zero-padded to two digits.
				if(skip) {
					int r 					 = UnityEngine.Random.Range(0, 8);
					win_tex 				 = Resources.Load("Skip/Skip_" + "0" + r) as Texture2D;
				} else {
					int r 					 = UnityEngine.Random.Range(0, 24);
					win_tex 				 = Resources.Load("Win/Win_" + (r < 10 ? "0" : string.Empty) + r) as Texture2D;
				}
				// Reset before tweening so OnGUI sees each stage start from zero, whatever the
				// effect left in these fields.
				common_f 		= 
				common_f2 		= 
				common_f3       = 
				common_f4 		= 
				common_f5 		= 0;
				common_v2		=
				common_v3 		= Vector3.zero;
				// Staggered stages: the dark overlay fades in (common_f), the image slides down
				// (common_f2), the win picture pops in (common_v2) and the message fades in
				// (common_f3). A skip then goes straight to the continue button (common_v3).
				HOTween.To(this, .5f, new TweenParms().Prop("common_f", 1f));
				HOTween.To(this, .5f, new TweenParms().Prop("common_f2", 1f).Delay(1.5f));
				HOTween.To(this, 1f, new TweenParms().Prop("common_v2", Vector2.one).Ease(EaseType.EaseOutElastic).Delay(1.75f));
				HOTween.To(this, .75f, new TweenParms().Prop("common_f3", 1f).Delay(2));
				if(skip) {
					HOTween.To(this, .75f, new TweenParms().Prop("common_v3", Vector3.one).
									  Ease(EaseType.EaseOutElastic).Delay(2.5f));
				} else {
					// Coin stages scale with the reward. With coins_earned = 20 and step 1,
					// common_f4 runs for 1 s from 2.25 s, common_f5 for 1.75 s from 3.34 s, and
					// the continue button pops at 5.09 s.
					HOTween.To(this, coins_earned / 20f, new TweenParms().Prop("common_f4", 1f).
						  	  								   Ease(EaseType.EaseInSine).Delay(2.25f));
					HOTween.To(this, .75f + coins_earned / 20f, new TweenParms().Prop("common_f5", 1f).
									  	  								 Ease(EaseType.EaseInSine).Delay(2.25f + SaveData.current.step * .09f + coins_earned/ 20f));
					HOTween.To(this, .75f, new TweenParms().Prop("common_v3", Vector3.one).
									  Ease(EaseType.EaseOutElastic).Delay(3f + SaveData.current.step * .09f + coins_earned / 20f + coins_earned / 20f));
				}

				// run counts consecutive wins reached with at most one reveal; Start reads it to
				// decide on the rate prompt.
				if(SaveData.current.step <= 1) {
					run++;
				} else {
					run = 0;
				}

				// A sale callout wins on every fourth level while an offer is active. Otherwise
				// the doubler callout appears for a 20-coin reward below multiplier 4, remembering
				// the current multiplier so OnGUI hides it once a purchase changes it. Otherwise
				// the no-ads callout appears on levels where level % 3 == 1.
				if(!win_message.Contains('\n')) {
					salecallout = Store.offer < OFF.EANI && SaveData.current.level % 4 == 0;
					if(!salecallout) {
						doublerad = coins_earned == 20 && SaveData.multi < 4;
						if(!doublerad) {
							if(!SaveData.noads) {
								noadcallout = SaveData.current.level % 3 == 1;
							}
						} else {
							oldmulti = SaveData.multi;
						}
					}
				}
			} else {
				_success = false;
			}
		}
		get {
			return _success;
		}
	}

	/// <summary>
	/// Static, so the count survives scene reloads between puzzles.
	/// </summary>
	private static int run = 0;

	/// <summary>
	/// Runs the setup in order: the rate prompt, then screen size, answer and texture, then the
	/// effect, then the letter bank (new or restored, and a restore may replay reveals and even end
	/// the puzzle), then the static layout, answer-row geometry and camera placement.
	/// </summary>
	void Start () {
		// mentioned is static, so the rate prompt opens at most once per process.
		if(run >= 4 && !SaveData.rated && !mentioned && SaveData.current.level > 10 && SaveData.mode == MODE.REGULAR) {
			mentioned = true;
			Popup.Open(Popup.RATE);
		}

		// The usable height excludes the ad banner reported by Store.
		w = Screen.width;
		h = Screen.height - Store.BannerOffset();

		// entry is the displayed answer: '+' dropped, '*' shown as '/', and two lowercase accented
		// letters raised to upper case. The texture is loaded by the raw answer with the mode's
		// prefix.
		entry = Challenge.current.answer.Replace("+", string.Empty).Replace('*', '/').Replace('ä', 'Ä').Replace('é', 'É');
		ID = Challenge.current.fx;

		plane.GetComponent<Renderer>().material.mainTextureScale = Vector2.one;
		plane.GetComponent<Renderer>().material.mainTexture = challenge_tex = Resources.Load(MODE.prefix[SaveData.mode] + Challenge.current.answer) as Texture2D;

		switch(ID) {
			case FX.FISHEYE:
				Start_Fisheye();
			break;
			case FX.VORTEX:
				Start_Vortex();
			break;
			case FX.SPRITEMAP:
				Start_Spritemap();
			break;
			case FX.SCATTER:
				Start_Scatter();
			break;
			case FX.CLOSEUP:
				Start_Closeup();
			break;
			case FX.STRIPES:
				Start_Stripes();
			break;
			case FX.MAGNIFY:
				Start_Magnify();
			break;
			case FX.WIGGLE:
				Start_Wiggle();
			break;
			case FX.TWIRL:
				Start_Twirl();
			break;
			case FX.BILLBOARD:
				Start_Billboard();
			break;
		}
		// Only Spritemap, Scatter and Billboard set every_x, so only they get the periodic
		// coroutine.
		if(every_x != null) {
			StartEveryX();
		}

		mouse 			= Vector2.zero;
		answer_length 	= entry.Length;
		guess 			= string.Empty;
		letters_in 		= 0;
		tit_cap 		= entry.ToUpper();
		compare 		= tit_cap.Replace(" ", string.Empty);
		hints_used 	    = new List<int>();
		// Always 14 tiles. The answer letters, without spaces, take the first slots, and the rest
		// become random fillers.
		letters    		= new Letter[14];

		int i = 0;
		// An empty saved bank means a fresh puzzle; otherwise the saved bank, fillers, bomb and
		// hints are rebuilt so a resumed puzzle looks as it was left.
		if(SaveData.current.bank.Equals(string.Empty)) {
			foreach(char c in compare) {
				letters[i++] = new Letter(c, false);
			}
			// Every filler is removable once by Bomb. A 9-letter answer leaves 5 fillers.
			trash_left = letters.Length - compare.Length;
			if(i < letters.Length) {
				while(i < letters.Length) {
					// Random.Range(0, 26) + 65 yields the codes of 'A' to 'Z'.
					letters[i++] = new Letter((char) (UnityEngine.Random.Range(0, 26) + 65));
				}
			}	
			// Shuffled before the bank string and the filler indices are built, so the saved data
			// describes the shuffled order that the tile rects show.
			letters = new List<Letter>(letters.Shuffle()).ToArray();
			string bank = string.Empty;
			foreach(Letter c in letters) {
				bank += c.c;
			}
			List<int> fill = new List<int>();
			for(int j = 0;j < letters.Length;j++) {
				if(letters[j].filler) {
					fill.Add(j);
				}
			}
			SaveData.current.SetBank(bank, fill);
		} else {
			// Restored tiles start as non-fillers, and the saved filler indices then mark the
			// fillers.
			foreach(char c in SaveData.current.bank) {
				letters[i++] = new Letter(c, false);
			}
			foreach(int j in SaveData.current.filler) {
				letters[j].filler = true;
			}
			trash_left = letters.Length - compare.Length;
			// A bomb removes every filler at once, so a trashed save marks all of them and leaves
			// none to trash.
			if(SaveData.current.trashed) {
				trash_left = 0;
				foreach(int j in SaveData.current.filler) {
					letters[j].trash = true;
				}
			}
			// Replays saved hints: hints holds the tile index, and hiIds the answer slot. Slots
			// past the current end are padded with spaces, so a hint 'K' at slot 3 on an empty
			// guess gives "   K".
			for(int j = 0;j < SaveData.current.hiIds.Count;j++) {
				int idx   = SaveData.current.hints[j];
				int id 	  = SaveData.current.hiIds[j];
				letters_in++;
				letters[idx].hint = true;
				letters[idx].used = id;
				char c = letters[idx].c;
				hints_used.Add(id);
				if(id >= guess.Length) {
					for(int k = guess.Length;k < id;k++) {
						guess += ' ';
					}
					guess += c;
				} else {
					guess = guess.Substring(0, id) + c + guess.Substring(id + 1);
				}
			}
			// Replays the saved reveals through conf and fin without raising step again. A save at
			// step 5 makes the fifth call reach Skip(false), which ends the puzzle.
			for(int j = 0;j < SaveData.current.step;j++) {	
				Reveal(false);
			}
			if(compare.Equals(guess)) {
				success = true;
			}
		}

		readable_level 				  = (SaveData.current.level + 1).ToString();
		// Pixel layout from w and h. The multipliers are fixed proportions and several rects are
		// copies of others that are then shifted.
		if(rect == null) {
			rect   = new Rect[45];
			midp   = new Vector2[22];
			rect[REC.IMG] = new Rect(w * 0.08f, h * 0.105f, w * 0.84f, w * .84f / IMAGE_HEIGHT_RATIO);
			Rect top  = rect[REC.TOP] = new Rect(0, 0, w, h * 0.08f);
			rect[REC.HOME] = new Rect(top.width * 0.02f, top.height * 0.1f, top.height * 0.8f * 2.516129f, top.height * 0.8f);
			float top_h = top.height * 0.6f;
			float top_w = top_h * 3.3695652f;
			rect[REC.COIN] = new Rect(w * .98f - top_w, top.height * COIN_SPACING, top_w, top_h);
			midp[MID.COIN] = Fonts.GetMidpoint(ref rect[REC.COIN]);
			top_h = h * 0.048f;
			top_w = top_h * 3.3695652f;
			// This overwrites the coin rect set just above with a height based on the screen
			// instead of the top bar. COIL widens it to the left and COIT is its right-hand text
			// area.
			rect[REC.COIL]       = rect[REC.COIN] = new Rect(w * .98f - top_w, h * .016f, top_w, top_h);
			midp[MID.COIN] = Fonts.GetMidpoint(ref rect[REC.COIN]);
			rect[REC.COIL].x    -= rect[REC.COIL].width * 0.24107143f;
			rect[REC.COIL].width*= 1.2410715f;
			midp[MID.COIL] = Fonts.GetMidpoint(ref rect[REC.COIL]);
			rect[REC.COIT]       = rect[REC.COIN];
			rect[REC.COIT].x    += rect[REC.COIT].width * .475f;
			rect[REC.COIT].width*= 0.6f;
			midp[MID.COIT] = Fonts.GetMidpoint(ref rect[REC.COIT]);

			top_w 		   = w * .88f; top_h = top_w * .74506281f;
			rect[REC.FRM]  = new Rect(w * .06f, h * .09f, top_w, top_h);
			top_h 		   = h * .0575f;
			float total    = top_h * 8.44403f; 
			// Hint, bomb and share share a size and start at the same point; bomb and share then
			// shift right by 1.05 and 2.1 button widths.
			rect[REC.SHARE]	   = rect[REC.BOMB] = rect[REC.HINT] = new Rect((w - total) * .5f, rect[REC.FRM].y + rect[REC.FRM].height * 1.025f, top_h * 2.7238805f, top_h);
			rect[REC.BOMB].x += rect[REC.HINT].width * 1.05f;
			rect[REC.SHARE].x 	   += rect[REC.HINT].width * 2.1f;

			top_h = rect[REC.TOP].height;
			top_w = top_h * 1.825f;
			rect[REC.EYE]  = new Rect((w - top_w) * .5f, 0, top_w, top_h);
			midp[MID.EYE]  = Fonts.GetMidpoint(ref rect[REC.EYE]);
			top_w 		   = w * .28f;
			top_h 		   = top_w / 3.0333333f;
			rect[REC.RVL]  = new Rect(w * .64f, rect[REC.IMG].y + rect[REC.IMG].height + rect[REC.FRM].height * .02f, top_w, top_h);
			rect[REC.CAT] = new Rect(w * .1f, rect[REC.RVL].y, top_w * 1.75f, top_h);
			midp[MID.CAT]  = Fonts.GetMidpoint(ref rect[REC.CAT]);
			rect[REC.MUL] = rect[REC.RVL];
			rect[REC.MUL].x += w * .045f;
			rect[REC.MULD] = rect[REC.MUL];
			rect[REC.MULD].y += h * .005f;
			// A square the size of the full screen height, centred horizontally, for the
			// background.
			rect[REC.BACK] = new Rect((w - Screen.height) * .5f, 0, Screen.height, Screen.height);
			top_w = w * .6f; top_h = top_w * .5f;
			rect[REC.WIN] = new Rect(w * .2f, h * .05f, top_w, top_h);
			midp[MID.WIN] = Fonts.GetMidpoint(ref rect[REC.WIN]);
			rect[REC.MES]  = new Rect(w * -.2f, rect[REC.IMG].y + rect[REC.IMG].height + h * .05f, w * 1.4f, h * .35f);
			midp[MID.MES]  = Fonts.GetMidpoint(ref rect[REC.MES]);
			top_w = w * .35f;
			// CONTN keeps the centred copy of the continue button before CONT moves to the right
			// edge. OnGUI uses the centred one (index 23) when no callout is shown.
			rect[REC.CONT] = new Rect(w * .325f, h * .8f, top_w, top_w * .42913386f);
			midp[MID.CONT]  = new Vector2(w * .5f, h * .9f);
			rect[REC.CONT].y= h * .98f - rect[REC.CONT].height;
			rect[REC.CONTN]	   = rect[REC.CONT];
			rect[REC.CONT].x= w * .975f - rect[REC.CONT].width;
			top_w 		   = rect[REC.CONT].width * .8f;
			top_h 		   = top_w * .41902313f;
			rect[REC.BUYNOW]	   = new Rect(w * .3f, h - top_h * 1.4f, top_w, top_h);
			top_w		   = w * .575f;
			top_h 		   = top_w * .5340254f;
			rect[REC.CALLOUT]	   = new Rect(w * .025f, h - top_h * 1.1f, top_w, top_h);
			rect[REC.CANU]	   = new Rect(w * .45f, h - top_h * 1.025f, rect[REC.CONT].width * .21453287f, rect[REC.CONT].width * .1384083f);
			rect[REC.CAMU]	   = new Rect(w * .15f, h - top_h * 0.8f, rect[REC.CONT].width * .3200692f, rect[REC.CONT].width * .21107267f);
			rect[REC.TIME]	   = rect[REC.BUYNOW];
			rect[REC.TIME].x    += rect[REC.TIME].width * .2f;
			rect[REC.TIME].width*= .8f;
			rect[REC.TIME].y    -= rect[REC.TIME].height * .8f;
			top_w 		   = w * .12f;
			rect[REC.WMU]= new Rect(w * .85f, h * .75f, top_w, top_w * .5208333f);
			// Tiles shrink 5% when seven of them would be wider than the screen.
			top_h = h * .0825f;
			if(top_h * 7 > w) 
				top_h 	  *= .95f;
			rect[REC.QUES_AREA]= new Rect(0, h * .82f, w, h * .18f);
			top_w 		   = top_h * 0.9302326f;
			// Centres a row of seven tiles spaced one tile height apart: the row spans 6 * top_h +
			// top_w, and x is half of what remains.
			rect[REC.QUES00]	   = new Rect((w - top_h * 7f + top_h - top_w) * .5f, h * .82f, top_w, top_h);
			midp[MID.QUES00]= Fonts.GetMidpoint(ref rect[REC.QUES00]);
			// Each tile copies the previous one and moves right by one tile height. The eighth
			// tile (k = 7) wraps to a second row 1.1 heights lower, giving two rows of seven.
			for(int k = 1;k < letters.Length;k++) {
				rect[REC.QUES00 + k] = rect[REC.QUES00 + k - 1];
				rect[REC.QUES00 + k].x 	 += rect[REC.QUES00].height;
				if(k == 7) {
					rect[REC.QUES00 + k].x = rect[REC.QUES00].x;
					rect[REC.QUES00 + k].y += rect[REC.QUES00].height * 1.1f;
				}
				midp[MID.QUES00 + k] = Fonts.GetMidpoint(ref rect[REC.QUES00 + k]);
			}
		}
		// Works out where the answer row breaks and how wide its lines are. first_length is the
		// slot count of the first line and max_length the longer line, both used to size and
		// centre the boxes.
		words 			 = entry.Split(' ');
		word_count 		 = words.Length;
		int max_length;
		int first_length;
		// Four words break after the second word, at the second space.
		if(word_count == 4) {
			break_idx 			= entry.IndexOf(' ', entry.IndexOf(' ') + 1);
			first_length = words[0].Length + words[1].Length + 1;
			second_line_offset  = 2;
			max_length 			= Mathf.Max(words[0].Length + words[1].Length, words[2].Length + words[3].Length);
		} else if(word_count == 3) {
			break_idx 			= words[0].Length + (words[0].Length <= words[2].Length ? words[1].Length + 1 : 0);
			first_length = words[0].Length == break_idx ? break_idx : words[0].Length + words[1].Length + 1;
			second_line_offset  	   = words[0].Length == break_idx ? 2 : 1;
			max_length 		    = Mathf.Max(Mathf.Min(words[0].Length + words[1].Length, words[1].Length + words[2].Length), Mathf.Max(words[0].Length, words[2].Length));
		} else if(word_count == 2){
			max_length = Mathf.Max(words[0].Length, words[1].Length);
			first_length = words[0].Length;
			second_line_offset = 1;
			break_idx 			= entry.IndexOf(' ');
		} else {
			max_length = first_length = answer_length;
		}

		// The answer boxes fill the space between the hint buttons and the two tile rows. Height
		// is 40% or 50% of that space and is capped so at least max_length + 2 boxes, and never
		// fewer than 10, fit across.
		float space = rect[REC.HINT].y + rect[REC.HINT].height + h * .01f;
		float usable = h * .98f - space - rect[REC.QUES00].height * 2.1f;
		float height 		  = usable * (max_length > 7 ? .4f : .5f);
		float width_cond 	  = w / (max_length > 9 ? max_length + 2 : 10);
		if(height > width_cond) {
			height = width_cond;
		}
		float width = height * .92105263f;
		float x 			  = (w - height * first_length) * .5f;
		// max_length equals answer_length only for a single line, which sits 30% down the space;
		// two lines (2.1 heights) are centred vertically.
		float y 			  = max_length == answer_length ? usable * 0.3f : (usable - height * 2.1f)*.5f;
		rect[REC.ANSW]  	  = new Rect(x, space + y, width, height);
		rect[REC.ANSW_AREA]   = new Rect(0, rect[REC.ANSW].y, w, height);
		// The answer hit area covers both lines when the answer has a space.
		if(Ext.In(' ', entry))
			rect[REC.ANSW_AREA].height *= 2.1f;
		// The swipe area reaches above and below the answer row, so a press near it still counts
		// as an answer drag rather than a button press.
		rect[REC.SWIPE]   = new Rect(0, rect[REC.ANSW_AREA].y - height * 1.25f, w, height * 4.25f);
		float ratio = rect[REC.ANSW].height / (h * .0775f) * Fonts.ratio.x;
		first_word_ratio = new Vector2(ratio, ratio);

		chkansw = chkques = inansw = inques = false;

		GetComponent<Camera>().aspect     		     = IMAGE_HEIGHT_RATIO;
		// Effects built from separate planes move the camera back to z = -100; the image-effect
		// components run with the camera at the origin.
		if(new int[] {FX.SPRITEMAP, FX.SCATTER, FX.STRIPES, FX.CLOSEUP, FX.BILLBOARD, FX.MAGNIFY, FX.WIGGLE}.Contains(ID)) {
			transform.position 		 = new Vector3(0, 0, -100);
			transform.rotation 		 = Quaternion.Euler(0, 0, 0);
		} else if(new int[] {FX.TWIRL, FX.FISHEYE, FX.VORTEX}.Contains(ID)) {
			transform.position 		 = new Vector3(0, 0, 0);
			transform.rotation 		 = Quaternion.Euler(0, 0, 0);
		}
	}

	/// <summary>
	/// Escape closes the top overlay first and leaves to the title screen only when none is open;
	/// it is ignored after a win. A release places the hovered tile. A press is then classified
	/// into the tile area or the answer area, and a held touch keeps tracking which tile or button
	/// is under the finger.
	/// </summary>
	void Update () {
		if(!success && Input.GetKeyDown(KeyCode.Escape)) {
			if(Store.IsOpen()) {
				Store.Close();
			} else if(Popup.open) {
				Popup.Close();
			} else if(Sharer.open) {
				Sharer.Close();
			} else if(SkipStore.open) {
				SkipStore.Close();
			} else {
				Application.LoadLevel("Title");
			}
		}

		// btn_over is deliberately not cleared here, so the next block can still see which tile
		// the finger was released on.
		if(Input.GetMouseButtonUp(0)) { btn_sel = btn_down = -1; chkansw = chkques = inansw = inques = false; }
		if(Input.GetMouseButtonUp(0) && btn_over >= REC.QUES00) {
			bool filled = false;
			Letter l = letters[btn_over - REC.QUES00];
			// A tile fills the first empty slot in guess, or is appended when there is no gap;
			// used records the slot so a swipe can return it.
			if(l.used == -1 && !l.trash) {
				for(int i = 0;i < guess.Length;i++) {
					if(guess[i].Equals(' ')) {
						l.used = i;
						guess = guess.Substring(0, i) + l.c + (guess.Length > i + 1 ? guess.Substring(i + 1) : string.Empty);
						filled = true;
						break;
					}
				}

				if(!filled) {
					l.used = guess.Length;
					guess += l.c;
				}
				// When every slot is filled, a wrong guess sets has_error to the full length so
				// every box turns red.
				if((++letters_in) == compare.Length) {
					if(compare.Equals(guess)) {
						success = true;
					} else {
						has_error = compare.Length;
					}
				} else if(word_count >= 2) {
					// g_len is the contiguous filled prefix. Once it covers a whole word, that
					// word is compared, and has_error becomes the slot count through that word.
					// For "SUNDOG" with guess "SAN", "SAN" differs from "SUN", so slots 0 to 2
					// turn red.
					int g_len		   = guess.IndexOf(' ');
					if(g_len == -1) {
						g_len = guess.Length;
					}
					string first_word  = compare.Substring(0, words[0].Length);
					if(g_len < first_word.Length) {
						has_error = -1;
					} else if(word_count == 2) {
						has_error = first_word.Equals(guess.Substring(0, first_word.Length)) ? -1 : first_word.Length;
					} else if(word_count == 3) {
						string second_word = compare.Substring(first_word.Length, words[1].Length);
						// For three words the second word is checked once the prefix reaches it,
						// otherwise the first; a correct word sets has_error to -1.
						has_error = g_len < (first_word.Length + second_word.Length) ? (first_word.Equals(guess.Substring(0, first_word.Length)) ? -1 : first_word.Length) : (second_word.Equals(guess.Substring(first_word.Length, second_word.Length)) ? -1 : first_word.Length + second_word.Length);
					} else if(word_count == 4) {
						string second_word = compare.Substring(first_word.Length, words[1].Length);
						string third_word = compare.Substring(first_word.Length + second_word.Length, words[2].Length);
						// For four words the check picks the last whole word the prefix has
						// reached, among the first three.
						has_error = g_len < (first_word.Length + second_word.Length + third_word.Length) ? (g_len < first_word.Length + second_word.Length ? (first_word.Equals(guess.Substring(0, first_word.Length)) ? -1 : first_word.Length) : (second_word.Equals(guess.Substring(first_word.Length, second_word.Length)) ? -1 : first_word.Length + second_word.Length)) : (third_word.Equals(guess.Substring(first_word.Length + second_word.Length, third_word.Length)) ? -1 : first_word.Length + second_word.Length + third_word.Length);
					}
				}
			}
			btn_over = -1;
		}
		// Input below is ignored while a store, popup, sharer or skip store is open.
		if(NotInFocus()) {
			return;
		}
		// Touches drive input; mousePosition is flipped to GUI coordinates, whose y runs downward.
		if(Input.touchCount == 0) {
			return;
		}
		mouse = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);

		bool md = Input.GetMouseButtonDown(0);
		if(md) {
			// A press is owned by the tile area or the answer swipe area, never both. inansw and
			// inques then follow the finger while chkansw or chkques stays set, until release.
			chkques   					  	= inques = rect[REC.QUES_AREA].Contains(mouse);
			chkansw 					  	= inansw = !chkques && rect[REC.SWIPE].Contains(mouse);
		} else if(chkansw){
			inansw 							= rect[REC.ANSW_AREA].Contains(mouse);
		} else if(chkques){
			inques 						    = rect[REC.QUES_AREA].Contains(mouse);
		}

		if(md) {
			btn_sel = btn_down = btn_over = -1;
			// Tiles can only be picked while slots remain empty.
			if(inques && letters_in < compare.Length) {
				for(int i = REC.QUES00;i < REC.QUES00 + 14;i++) {
					if(rect[i].Contains(mouse)) {
						btn_over = i;
						break;
					}
				}
			} else if(!chkansw) {
				// Outside both areas, a press selects the first listed button that contains it.
				for(int i = 0;i < buttons.Length;i++) {
					if(rect[buttons[i]].Contains(mouse)) {
						btn_sel = btn_down = buttons[i];
						break;
					}
				}
			}
		} else {
			// Dragging back onto the button where a press started presses it again. A hovered tile
			// is dropped when the answer fills or the finger leaves it.
			if(!chkques && !chkansw && btn_sel != -1 && btn_down == -1) {
				if(rect[btn_sel].Contains(mouse)) {
					btn_down = btn_sel;
				}
			} else if(btn_over != -1) {
				if(letters_in >= compare.Length || !rect[btn_over].Contains(mouse)) {
					btn_down = btn_over = -1;
				}
			}
			if(inques && letters_in < compare.Length) {
				for(int i = REC.QUES00;i < REC.QUES00 +14;i++) {
					if(rect[i].Contains(mouse)) {
						btn_over = i;
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Draws the board until the win overlay is fully opaque (common_f reaches 1), then the win
	/// screen, the coin counter and the picture, with the overlays last. IMGUI calls this for
	/// several events; drawing happens only on Repaint, while buttons and the answer-swipe removal
	/// run on the other events.
	/// </summary>
	private void OnGUI() {
		bool draw = Event.current.type.Equals(EventType.Repaint);
		if(!success || common_f < 1) {
			if(draw) {
				GUI.DrawTexture(rect[REC.BACK], Const.bg_tex, ScaleMode.StretchToFill);
				GUI.color = blue_bar;
				GUI.DrawTexture(rect[REC.TOP], Const.px_tex, ScaleMode.StretchToFill);
				GUI.color = Const.white;
				GUI.DrawTexture(rect[REC.FRM], tex[TEX.FRM], ScaleMode.StretchToFill);
				GUI.DrawTexture(rect[REC.RVL], tex[btn_down == REC.FRM ? TEX.RVD : TEX.RVL], ScaleMode.ScaleToFit);
				// The reveal-count picture is chosen by 4 - step, so each reveal moves to the
				// preceding tex slot.
				GUI.DrawTexture(rect[btn_down == REC.FRM ? REC.MULD : REC.MUL], tex[TEX.MUL + (4 - SaveData.current.step)], ScaleMode.ScaleToFit);
				Fonts.Draw(ref rect[REC.CAT], ref midp[MID.CAT], Fonts.serif_center, Challenge.current.category);
			}
			// The picture frame itself is the reveal button, drawn with no style.
			if(InGameButton(ref rect[REC.FRM], Const.no_style)) {
				Reveal();
			}
			if(NotInFocus()) {
				GUI.DrawTexture(rect[REC.HOME], style[STY.HOME].normal.background, ScaleMode.StretchToFill);
			} else if(InGameButton(ref rect[REC.HOME], style[STY.HOME])) {
				Application.LoadLevel("Title");
			}
			if(InGameButton(ref rect[REC.HINT], style[STY.HINT])) {
				Hint();
			}
			// With no fillers left, the bomb button is replaced by a plain texture and cannot be
			// pressed.
			if(trash_left == 0) {
				GUI.DrawTexture(rect[REC.BOMB], tex[TEX.BGR], ScaleMode.StretchToFill);
			} else if(InGameButton(ref rect[REC.BOMB], style[STY.BOMB])) {
				Bomb();
			}
			if(InGameButton(ref rect[REC.SHARE], style[STY.SHARE])) {
				Sharer.Open();
			}
			if(draw) {
				GUI.DrawTexture(rect[REC.EYE], tex[TEX.EYE], ScaleMode.ScaleToFit);
				Fonts.Draw(ref rect[REC.EYE], ref midp[MID.EYE], Fonts.serif_center_white, readable_level);
			}
			// Tiles that are trashed or placed in the answer are hidden. A pressed tile's letter
			// shifts down slightly.
			for(int i = 0;i < letters.Length;i++) {
				int k     = REC.QUES00 + i;
				Letter l  = letters[i];
				if(!l.trash && l.used == -1) {
					GUI.DrawTexture(rect[k], tex[btn_over == k ? TEX.QUD : TEX.QUE], ScaleMode.StretchToFill);
				}
				if(draw && !l.trash && l.used == -1) {
					Rect r = rect[k];
					if(btn_down == k) {
						r.y += rect[REC.QUES00].height * .06f;
					}
					Fonts.Draw(ref r, ref midp[MID.QUES00 + i], Fonts.sans, new string(letters[i].c, 1));
				}
			}
			// Walks the displayed answer, moving one box height per character. Letters advance
			// entry_idx, the slot index into guess, while spaces only move the box or wrap the
			// line.
			int c = entry_idx = 0;
			Rect others = rect[REC.ANSW];
			foreach(char l in tit_cap) {
				if(l != ' ') {
					if(!draw) {
						// Swiping over a filled slot returns its tile to the bank, except a hinted
						// one. Only one slot is handled per event, because the outer loop ends
						// once the finger is over a box.
						if(inansw && others.Contains(mouse)) {
							foreach(Letter ll in letters) {
								if(ll.used == entry_idx) {
									if(ll.hint) {
										break;
									}
									guess = guess.Substring(0, entry_idx) + " " + (guess.Length > entry_idx + 1 ? guess.Substring(entry_idx + 1) : string.Empty);
									ll.used = -1;
									letters_in--;
									has_error = -1;
									break;
								}
							}
							break;
						}
					} else {
						// Hinted slots use their own style; other slots are drawn in the error
						// style when below has_error.
						if(hints_used.Contains(entry_idx)) {
							GUI.Box(others, string.Empty, style[STY.HNTD]);
						} else {
							GUI.Box(others, string.Empty, has_error > entry_idx ? style[STY.ERROR] : style[STY.ANSW]);
						}
						if(guess.Length > entry_idx) {
							GUIUtility.ScaleAroundPivot(first_word_ratio, Fonts.GetMidpoint(ref others));
							GUI.Label(Fonts.AdjustRect(ref others, ref first_word_ratio), new string(guess[entry_idx], 1), Fonts.sans_white);
							GUI.matrix = Const.identity;
						}
						// While a tile is hovered, a faint copy of its letter previews where it
						// will land: the first empty slot.
						if(first_gap == entry_idx && btn_over >= REC.QUES00) {
							int q = btn_over - REC.QUES00;
							if(letters[q].used == -1) {
								if(!SaveData.current.trashed || !letters[q].trash) {
									GUI.color = new Color(1, 1, 1, .2f);
									GUIUtility.ScaleAroundPivot(first_word_ratio, Fonts.GetMidpoint(ref others));
									GUI.Label(Fonts.AdjustRect(ref others, ref first_word_ratio), new string(letters[q].c, 1), Fonts.sans_white);
									GUI.matrix = Const.identity;
									GUI.color = Const.white;
								}
							}
						}
					}
					entry_idx++;
					others.x += others.height;
				} else if(c == break_idx) {
					// The second line is centred on its own width: remaining characters minus
					// letters already drawn, less word_count plus second_line_offset. For "RED HOT
					// CHILI" the break comes at entry_idx 6, giving 13 - 6 - 3 + 1 = 5 boxes.
					others.x = (w - others.height * (entry.Length - entry_idx - word_count + second_line_offset)) * .5f;
					others.y += others.height * 1.1f;
				} else {
					others.x += others.height;
				}
				c++;
			}
		}
		// The win screen is drawn once common_v3 starts growing; callouts and buttons scale around
		// the continue-button midpoint.
		if(success) {
			if(draw) {
				GUI.color = new Color(.22f, .22f, .22f, common_f);
				GUI.DrawTexture(Const.full_rect, Const.px_tex, ScaleMode.StretchToFill);
				GUI.color = Const.white;
			}
			if(common_v3.x > 0) {
				GUIUtility.ScaleAroundPivot(common_v3, midp[MID.CONT]);
				// The doubler callout disappears as soon as the multiplier differs from the value
				// remembered at the win. The button buys the next multiplier.
				if(doublerad && oldmulti == SaveData.multi) {
					GUI.DrawTexture(rect[REC.CALLOUT], tex[TEX.DOU], ScaleMode.StretchToFill);
					GUI.DrawTexture(rect[REC.CAMU], tex[TEX.DOU + SaveData.multi], ScaleMode.StretchToFill);
					GUI.DrawTexture(rect[REC.CANU], tex[16 + SaveData.multi], ScaleMode.StretchToFill);
					if(Store.IsOpen()) {
						GUI.Box(rect[REC.BUYNOW], string.Empty, style[STY.BUYNOW]);
					} else if(GUI.Button(rect[REC.BUYNOW], string.Empty, style[STY.BUYNOW])) {
						switch(SaveData.multi) {
							case 1:
								Store.PurchaseDoubler();
							break;
							case 2:
								Store.PurchaseTripler();
							break;
							case 3:
								Store.PurchaseQuadrupler();
							break;
						}
					}
				} else if(salecallout) {
					switch(Store.offer) {
						case OFF.INTR:
							GUI.DrawTexture(rect[REC.CALLOUT], tex[TEX.INT], ScaleMode.StretchToFill);
						break;
						case OFF.QUAD:
							GUI.DrawTexture(rect[REC.CALLOUT], tex[TEX.QUA], ScaleMode.StretchToFill);
						break;
						case OFF.SK16:
							GUI.DrawTexture(rect[REC.CALLOUT], tex[TEX.S16], ScaleMode.StretchToFill);
						break;
						case OFF.C400:
							GUI.DrawTexture(rect[REC.CALLOUT], tex[TEX.C40], ScaleMode.StretchToFill); 
						break;
					}
					// The offer timer and buy button only show while an offer is still running.
					if(Store.offer < OFF.EANI) {
						Fonts.Draw(ref rect[REC.TIME], Fonts.serif_center, Store.time_left);
						GUI.matrix = Const.identity;
						GUIUtility.ScaleAroundPivot(common_v3, midp[MID.CONT]);
						if(Store.IsOpen()) {
							GUI.Box(rect[REC.BUYNOW], string.Empty, style[STY.BUYNOW]);
						} else if(GUI.Button(rect[REC.BUYNOW], string.Empty, style[STY.BUYNOW])) {
							Store.PurchaseOffer();
						}
					}
				} else if(noadcallout) {
					GUI.DrawTexture(rect[REC.CALLOUT], tex[TEX.REM], ScaleMode.StretchToFill); 
					if(Store.IsOpen()) {
						GUI.Box(rect[REC.BUYNOW], string.Empty, style[STY.BUYNOW]);
					} else if(GUI.Button(rect[REC.BUYNOW], string.Empty, style[STY.BUYNOW])) {
						Store.PurchaseNoAds();
					}
				}

				if(Store.IsOpen() || cashed) {
					// Index 23 is CONTN, the centred continue button used when no callout is
					// shown. The button is inert while the store is open or after the reward is
					// paid.
					GUI.Box(rect[(doublerad || salecallout || noadcallout) ? REC.CONT : 23], string.Empty, style[STY.CONT]);
				} else if(GUI.Button (rect[(doublerad || salecallout || noadcallout) ? REC.CONT : 23], string.Empty, style[STY.CONT])) {
					NextChallenge();
				}
				GUI.matrix = Const.identity;
			}
			if(draw && common_f3 > 0) {
				if(common_f3 < 1) {
					GUI.color = new Color(1, 1, 1, common_f3);
				}
				// Font scale falls as the longest line grows: 0.75 up to 10 characters, 0.6 up to
				// 12, then 0.45.
				Fonts.DrawSize(ref rect[REC.MES], ref midp[MID.MES], Fonts.sans_white_middle, win_message, win_message_longest_word > 12 ? .45f : (win_message_longest_word > 10 ? .6f : .75f));
				GUI.color = Const.white;
			}
		}
		// While an offer is running, the coin counter uses the wider COIL layout with the offer
		// countdown in COIT; otherwise the plain COIN counter is shown.
		if(Store.offer < OFF.EANI) {
			if(GUI.Button(rect[REC.COIL], string.Empty, Const.no_style) && !Popup.open && !Sharer.open && !SkipStore.open) {
				Store.Open(false);
			}
			if(draw) {
				GUI.DrawTexture(rect[REC.COIL], btn_down == REC.COIN || btn_down == REC.COIL ? style[STY.COIL].active.background : style[STY.COIL].normal.background, ScaleMode.StretchToFill);
				// Coins already flown to the counter are added on top of the saved total until
				// NextChallenge pays them in.
				Fonts.Draw(ref rect[REC.COIL], ref midp[MID.COIL], btn_down == REC.COIN || btn_down == REC.COIL ? Fonts.coil_d : Fonts.coil, (SaveData.coins + (cashed ? 0 : coins_animated)).ToString());
				GUIUtility.ScaleAroundPivot(new Vector2(.7f, .7f), midp[MID.COIT]);
				Fonts.Draw(ref rect[REC.COIT], ref midp[MID.COIT], btn_down == REC.COIN || btn_down == REC.COIL ? Fonts.coit_d : Fonts.coit, Store.time_left);
			}
		} else {
			if(GUI.Button(rect[REC.COIN], string.Empty, Const.no_style) && !Popup.open && !Sharer.open && !SkipStore.open) {
				Store.Open(false);
			}
			if(draw) {
				GUI.DrawTexture(rect[REC.COIN], btn_down == REC.COIN ? style[STY.COIN].active.background : style[STY.COIN].normal.background, ScaleMode.StretchToFill);
				Fonts.Draw(ref rect[REC.COIN], ref midp[MID.COIN], btn_down == REC.COIN ? Fonts.coin_d : Fonts.coin, (SaveData.coins + (cashed ? 0 : coins_animated)).ToString());
			}
		}
		if(draw) {
			Rect r = rect[REC.IMG];
			// The rendered effect image slides down by up to 15% of the height during the win.
			if(success && common_f2 > 0) {
				r.y += common_f2 * h * .15f;
			}
			GUI.DrawTexture(r, rt, ScaleMode.StretchToFill);
			if(success && common_v2.x > 0) {
				GUIUtility.ScaleAroundPivot(common_v2, midp[MID.WIN]);
				GUI.DrawTexture(rect[REC.WIN], win_tex, ScaleMode.StretchToFill); 
				GUI.matrix = Const.identity;
			}
			if(success) {
				if(common_f4 > 0) {
					// Coin flight. common_f4 sets how many coins exist and common_f5 moves them
					// toward the counter. Each coin's progress rat2 trails the next by
					// COIN_SPACING.
					int idx = coins_earned - 1;
					coins_animated = 0;
					float y = rect[REC.CONT].y;
					float wid = w * .08f;
					float gap = wid * .35f;
					float x   = (w - (wid * .5f + gap * coins_earned)) * .5f;
					float x2  = midp[MID.COIN].x - rect[REC.COIN].width * .5f;
					float y2  = midp[MID.COIN].y - y;
					// rat is scaled so the first coin also reaches 1. With 10 coins, rat = f5 *
					// 1.05 * 2.8 and coin 0 trails by 1.8, so at f5 = 1 coin 0 sits at 1.14 and
					// every coin has arrived.
					float rat = common_f5 * 1.05f * (1 + COIN_SPACING * idx);
					for(int i = (int) (coins_earned * common_f4), j = 0;j < i;j++) {
						float rat2 = rat - (idx - j) * COIN_SPACING;
						// The four newest coins fade in.
						if(i - j < 5) {
							GUI.color = new Color(1, 1, 1, Mathf.Min((i - j)/ 4f + common_f4, 1));
						}
						// Coins in flight move linearly from their row position to the counter,
						// with one extra offset copy per multiplier level. Coins not yet started
						// (rat2 <= 0) wait near the row and lift as they fade in.
						if(rat2 < 1) {
							if(rat2 > 0) {
								if(SaveData.multi == 4) {
									GUI.DrawTexture(new Rect(x - 20 + rat2 * (20 + x2 - x), y - 40 + rat2 * (y2 + 40), wid, wid), tex[TEX.COI], ScaleMode.StretchToFill);
								}
								if(SaveData.multi >= 2) {
									GUI.DrawTexture(new Rect(x - 10 + rat2 * (10 + x2 - x), y - 20 + rat2 * (y2 + 20), wid, wid), tex[TEX.COI], ScaleMode.StretchToFill);
								}
								if(SaveData.multi >= 3) {
									GUI.DrawTexture(new Rect(x + 10 + rat2 * (-10 + x2 - x), y + 20 + rat2 * (y2 - 20), wid, wid), tex[TEX.COI], ScaleMode.StretchToFill);
								}
								GUI.DrawTexture(new Rect(x + rat2 * (x2-x), y + rat2 * y2, wid, wid), tex[TEX.COI], ScaleMode.StretchToFill);
							} else {
								if(SaveData.multi == 4) {
									GUI.DrawTexture(new Rect(x - 20, y - 60 + GUI.color.a * 20, wid, wid), tex[TEX.COI], ScaleMode.StretchToFill);
								}
								if(SaveData.multi >= 2) {
									GUI.DrawTexture(new Rect(x - 10, y - 40 + GUI.color.a * 20, wid, wid), tex[TEX.COI], ScaleMode.StretchToFill);
								}
								if(SaveData.multi >= 3) {
									GUI.DrawTexture(new Rect(x + 10, y + GUI.color.a * 20, wid, wid), tex[TEX.COI], ScaleMode.StretchToFill);
								}
								GUI.DrawTexture(new Rect(x, y - 20 + GUI.color.a * 20, wid, wid), tex[TEX.COI], ScaleMode.StretchToFill);
							}
						} else {
							// Arrived coins are no longer drawn; each adds the multiplier to the
							// running total shown on the counter.
							coins_animated += SaveData.multi;
						}
						x += gap;
					}
				}
				// The fade to dark before loading the next puzzle, driven by NextChallenge.
				if(common_f6 > 0) {
					GUI.color = new Color(.22f, .22f, .22f, common_f6);
					GUI.DrawTexture(Const.full_rect, Const.px_tex);
				}
			}
		}
		// Overlays draw last so they sit above the game screen.
		Sharer.DrawGUI();
		Popup.DrawGUI();
		Store.DrawGUI();
		SkipStore.DrawGUI();
	}

	/// <summary>
	/// Open when none of the store, popup, sharer or skip store is showing; NotInFocus is the
	/// reverse check.
	/// </summary>
	private bool InFocus() {
		return !(Store.IsOpen() || Popup.open || Sharer.open || SkipStore.open);
	}
	private bool NotInFocus() {
		return Store.IsOpen() || Popup.open || Sharer.open || SkipStore.open;
	}

	/// <summary>
	/// Calls every_x repeatedly, waiting the returned seconds between calls. It is started and
	/// stopped by name, which Unity only supports for coroutines started with a string.
	/// </summary>
	IEnumerator EveryX() {		
		while(true) {
			result = every_x();
			if(result == float.MinValue) {
				break;
			}
			yield return new WaitForSeconds(result);
		}
	}

	/// <summary>
	/// Adds a fisheye image effect to this camera and keeps its strengths swinging with an endless
	/// yo-yo tween.
	/// </summary>
	void Start_Fisheye() {
		conf = Continue_Fisheye;
		fin  = Finish_Fisheye;
		fisheye   = gameObject.AddComponent<Fisheye>();
		fisheye.fishEyeShader = Shader.Find("Hidden/FisheyeShader");
		common_v2 					  = new Vector2(4f, 1.5f);
		fisheye.strengthX 			  = common_v2.x;
		fisheye.strengthY 			  = common_v2.y;
		HOTween.To(fisheye, 1, new TweenParms().Prop("strengthY", 5f).Prop("strengthX", 1.75f).Loops(-1, LoopType.Yoyo).Ease(EaseType.EaseInOutQuad));
	}
	/// <summary>
	/// Eases both strengths up, then common_v2 shrinks by 1.5 before the tween finishes, so
	/// AfterRewind_Fisheye uses the smaller x. From (4, 1.5) the first reveal tweens to (4.4,
	/// 1.875), then swings toward x 2.67.
	/// </summary>
	void Continue_Fisheye() {
		HOTween.Kill();
		HOTween.To(fisheye, 1, new TweenParms().Prop("strengthY", common_v2.y * 1.25f).Prop("strengthX", common_v2.x * 1.1f).Ease(EaseType.EaseInOutQuad).
																	  OnComplete(AfterRewind_Fisheye));
		common_v2 /= 1.5f;
	}
	/// <summary>
	/// The y target is 8 / step, so it drops with each reveal: 8, 4, then about 2.7.
	/// </summary>
	void AfterRewind_Fisheye() {
		HOTween.To(fisheye, 1, new TweenParms().Prop("strengthY", 8f / SaveData.current.step).Prop("strengthX", common_v2.x).
									   		   Loops(-1, LoopType.Yoyo).Ease(EaseType.EaseInOutQuad));
	}


	/// <summary>
	/// Relaxes both strengths to zero and then sends Disable to this object's components.
	/// </summary>
	void Finish_Fisheye() {
		HOTween.To(fisheye, 2, new TweenParms().Prop("strengthX", 0f).Prop("strengthY", 0f).Ease(EaseType.EaseInOutElastic).OnComplete(Disable_Fisheye));
	}
	void Disable_Fisheye() {
		SendMessage("Disable");
	}

	/// <summary>
	/// Adds a vortex image effect starting at 400 degrees, swinging to 700. common_f keeps the base
	/// angle for later reveals.
	/// </summary>
	void Start_Vortex() {
		conf = Continue_Vortex;
		fin  = Finish_Vortex;
		vortex   = gameObject.AddComponent<VortexEffect>();
		vortex.radius 				  = new Vector2(.5f, .5f);
		vortex.angle 				  = 400; common_f = vortex.angle;
		vortex.shader = Shader.Find("Hidden/Twist Effect");
		HOTween.To(vortex, 1, new TweenParms().Prop("angle", common_f * 1.75f).Loops(-1, LoopType.Yoyo).Ease(EaseType.EaseInOutQuad));
	}
	/// <summary>
	/// Drops to base / step / 2, then swings toward base / step * 2. Step 1 gives 200 then 800, and
	/// step 2 gives 100 then 400.
	/// </summary>
	void Continue_Vortex() {
		HOTween.Kill();
		HOTween.To(vortex, 1, new TweenParms().Prop("angle", common_f / SaveData.current.step / 2).Ease(EaseType.EaseInOutQuad).
															   OnComplete(AfterRewind_Vortex));
	}
	void AfterRewind_Vortex() {
		HOTween.To(vortex, 1, new TweenParms().Prop("angle", common_f / SaveData.current.step * 2).
							  Loops(-1, LoopType.Yoyo).Ease(EaseType.EaseInOutQuad));
	}
	void Finish_Vortex() {
		HOTween.To(vortex, 2, new TweenParms().Prop("angle", 0f).Ease(EaseType.EaseInOutElastic).OnComplete(Disable_Vortex));
	}
	void Disable_Vortex() {
		vortex.enabled = false;
	}

	/// <summary>
	/// Cuts the picture into a 10 x 10 grid of planes, each showing its own texture tile, and
	/// places them at shuffled grid positions. conf and fin then move pieces home in index order,
	/// while every_x keeps swapping pieces that are not yet settled.
	/// </summary>
	private void Start_Spritemap() {
		every_x 						  = EveryX_Spritemap;
		conf 							  = Continue_Spritemap;
		fin 								 = Finish_Spritemap;
		plane.active 						 = false;
		float x 					 = 1f/ROWS;
		float scale_x 					 = 1f/ROWS * IMAGE_HEIGHT_RATIO;

		float scale_y = 1f/COLS;

		array_size 						  = ROWS * COLS;
		proper_positions 				  = new Vector3[array_size];
		planes = new GameObject[array_size];

		Quaternion rot				  = Quaternion.Euler(90, 180, 0);
		// The prefab scale makes one plane one cell. common_v2 centres the grid: with 9 steps of
		// 10 * scale_x, x runs from -45 * scale_x to +45 * scale_x.
		GameObject rep				  = GetReplicatePlane(ref scale_x, ref scale_y); 
		Vector2 cur 				  = new Vector2(rep.transform.localScale.x * ROWS, rep.transform.localScale.z * COLS);
		common_v2 					  = new Vector2(5 * scale_x * (ROWS - 1), 5 * scale_y * (COLS - 1));
		// Proper position k = j * ROWS + i is column i, row j, matching plane k's texture offset
		// below, so plane k is home at proper_positions[k].
		for(int i = 0;i < COLS;i++) {
			for(int j = 0;j < ROWS;j++) {
				proper_positions[j * ROWS + i] = new Vector3(i * cur.x - common_v2.x, j * cur.y - common_v2.y, 0);
			}
		}
		random_frames 					  = Enumerable.Range(0, array_size).Shuffle().ToArray();
		// A disabled, textured template from which each piece is cloned; each clone gets its own
		// material instance, so the texture offsets stay separate.
		GameObject set 					  = GetMatSetPlane(rep);
		for(int j = 0;j < COLS;j++) {
			for(int i = 0;i < ROWS;i++) {
				int k 						 = j * ROWS + i;
				Vector3 pos    				 = proper_positions[random_frames[k]];
				GameObject plane 			 = (GameObject) Instantiate(set, pos, rot);
				plane.SetActive(true);
				Material mat				 = plane.GetComponent<MeshRenderer>().material;
				mat.SetTextureOffset("_MainTex", new Vector2(i * x, j * scale_y));
				mat.mainTextureScale 		 = new Vector2(x, scale_y);
				planes[k] 				 	 = plane;
			}
		}
		// Settling starts from -1. swap_idx is found again at each step of the settling loops.
		curr_idx = -1; swap_idx = random_frames.Index(curr_idx);
	}

	/// <summary>
	/// Swaps two distinct random pieces above curr_idx that are not already moving, tweening each
	/// to the other's position and exchanging their random_frames entries. Settled pieces are never
	/// touched. It runs every 0.25 s.
	/// </summary>
	float EveryX_Spritemap() {
		int start = curr_idx + 1;
		int idx   = UnityEngine.Random.Range(start, planes.Length);
		int idx1  = UnityEngine.Random.Range(start, planes.Length);
		while(HOTween.IsTweening(planes[idx].transform)) {
			idx   = UnityEngine.Random.Range(start, planes.Length);
		}
		while(idx == idx1 || HOTween.IsTweening(planes[idx1].transform)) {
			idx1  = UnityEngine.Random.Range(start, planes.Length);
		}
		if(HOTween.IsTweening(planes[idx].transform)) {
			HOTween.Kill(planes[idx].transform);
		}
		if(HOTween.IsTweening(planes[idx1].transform)) {
			HOTween.Kill(planes[idx1].transform);
		}
		// Moving pieces are shifted in depth by an amount that grows with curr_idx, separating
		// them from the other pieces while they cross.
		Vector3 back 									= GetFurtherBackZ();
		planes[idx].transform.position 				   += back;
		planes[idx1].transform.position 				+= back;
		HOTween.To(planes[idx].transform, 0.6f, new TweenParms().
				Prop("position", proper_positions[random_frames[idx1]] + back));
		HOTween.To(planes[idx1].transform, .6f, new TweenParms().
				Prop("position", proper_positions[random_frames[idx]] + back));
		int frame 							   			= random_frames[idx];
		random_frames[idx]						   		= random_frames[idx1];
		random_frames[idx1] 							= frame;
		return .25f;
	}

	/// <summary>
	/// Pauses the shuffling, settles the next run of indices and resumes the shuffling after 0.75
	/// s.
	/// </summary>
	void Continue_Spritemap() {
		StopCoroutine("EveryX");
		CancelInvoke("StartEveryX");
		if(SaveData.current.step > 1) {
			swap_idx = random_frames.Index(curr_idx += 1);
		}
		// Each reveal settles ROWS * 2 = 20 indices. On the first reveal curr_idx is still -1 and
		// the first pass handles that index, so reps starts at -1 to allow the extra pass. The
		// passes then cover 0 to 19, and a second reveal covers 20 to 39.
		int reps = SaveData.current.step == 1 ? -1 : 0;
		int max  = ROWS * 2;
		while(Swap_Spritemap() && ++reps < max) {
			swap_idx = random_frames.Index(curr_idx += 1);
		}
		Invoke("StartEveryX", .75f);
	}

	/// <summary>
	/// Stops the shuffling for good and keeps settling until Swap_Spritemap reports that swap_idx
	/// is -1.
	/// </summary>
	private void Finish_Spritemap() {
		StopCoroutine("EveryX");
		CancelInvoke("StartEveryX");
		swap_idx = random_frames.Index(curr_idx += 1);
		while(Swap_Spritemap()) {
			swap_idx = random_frames.Index(curr_idx += 1);
		}
	}

	/// <summary>
	/// Returns false only when swap_idx is -1, which ends the settling loops. A piece already in
	/// place returns true without moving. Otherwise plane curr_idx goes home and plane swap_idx
	/// takes curr_idx's old spot, with random_frames swapped to match.
	/// </summary>
	private bool Swap_Spritemap() {
		if(curr_idx == swap_idx)
			return true;
		if(swap_idx == -1)
			return false;
		if(HOTween.IsTweening(planes[curr_idx].transform)) {
			HOTween.Kill(planes[curr_idx].transform);
		}
		if(HOTween.IsTweening(planes[swap_idx].transform)) {
			HOTween.Kill(planes[swap_idx].transform);
		}
		Vector3 back 	= GetFurtherBackZ();
		planes[curr_idx].transform.position  += back;
		planes[swap_idx].transform.position  += back;
		HOTween.To(planes[curr_idx].transform, 0.6f, new TweenParms().Prop("position", proper_positions[curr_idx] + back).Delay(UnityEngine.Random.Range(0f, .25f)));
		HOTween.To(planes[swap_idx].transform, .6f, new TweenParms().Prop("position", proper_positions[random_frames[curr_idx]] + back).Delay(UnityEngine.Random.Range(0f, .25f)));
		int frame 		= random_frames[curr_idx];
		random_frames[curr_idx] = random_frames[swap_idx];
		random_frames[swap_idx] = frame;
		return true;
	}

	/// <summary>
	/// Cuts the picture into 100 planes scattered at random, each on its own depth k / 100. Each
	/// reveal sends the next 20 planes from the shuffled order back home, and every_x keeps
	/// drifting the planes that remain.
	/// </summary>
	private void Start_Scatter() {
		every_x 						  = EveryX_Scatter;
		conf							  = Continue_Scatter;
		fin								  = Finish_Scatter;
		plane.active    				  = false;
		float x 					 = 1f/ROWS;
		float scale_x = 1f/ROWS * IMAGE_HEIGHT_RATIO;
		float scale_y = 1f/COLS;

		array_size 						  = ROWS * COLS;
		proper_positions 				  = new Vector3[array_size];
		planes = new GameObject[array_size];

		Quaternion rot				  = Quaternion.Euler(90, 180, 0);
		GameObject rep				  = GetReplicatePlane(ref scale_x, ref scale_y);
		// common_v2 centres the grid as in Spritemap, and common_v3 sets the half-extent of the
		// random scatter area used by RandomPositionInRange.
		Vector2 top_left			  = new Vector2(scale_x * ROWS, scale_y * ROWS);
		common_v2 					  = new Vector2(5 * scale_x * ROWS - top_left.x*.5f, 5 * scale_y * COLS - top_left.y*.5f);
		for(int j = 0;j < COLS;j++) {
			for(int i = 0;i < ROWS;i++) {
				int k 						 = j * ROWS + i;
				proper_positions[k] 		 = new Vector3(i * top_left.x - common_v2.x, j * top_left.y - common_v2.y, (float) k /array_size);
			}
		}
		common_v3 						  = new Vector3(-top_left.x * ROWS* .5f, -top_left.y * ROWS * .5f);
		random_frames 					  = Enumerable.Range(0, array_size).Shuffle().ToArray();
		GameObject set 					  = GetMatSetPlane(rep);
		for(int j = 0;j < COLS;j++) {
			for(int i = 0;i < ROWS;i++) {
				int k 						 = j * ROWS + i;

				GameObject plane 			 = (GameObject) Instantiate(set, RandomPositionInRange(proper_positions[k].z), rot);
				Material mat 				 = plane.GetComponent<MeshRenderer>().material;
				plane.SetActive(true);
				mat.SetTextureOffset("_MainTex", new Vector2(i * x, j * scale_y));
				mat.mainTextureScale 		 = new Vector2(x, scale_y);
				planes[k] 				     = plane;
			}
		}
	}
	/// <summary>
	/// Sends one random unsettled plane on a 0.7 to 2.5 s drift to a new random point at its own
	/// depth, every 0.25 s.
	/// </summary>
	float EveryX_Scatter() {
		GameObject plane 							 = planes[random_frames[UnityEngine.Random.Range(curr_idx + 1, array_size)]];
		if(HOTween.IsTweening(plane.transform)) {
			HOTween.Kill(plane.transform);
		}
		HOTween.To(plane.transform, UnityEngine.Random.Range(.7f, 2.5f), new TweenParms().Prop("position", RandomPositionInRange(plane.transform.position.z)));
		return .25f;
	}
	/// <summary>
	/// End index step * 20, so the second reveal returns order positions 20 to 39.
	/// </summary>
	void Continue_Scatter() {
		ReturnToProper_Scatter(SaveData.current.step * ROWS * 2);
	}
	void Finish_Scatter() {
		StopCoroutine("EveryX");
		ReturnToProper_Scatter(array_size);
	}
	/// <summary>
	/// Walks the shuffled order from curr_idx, tweening each plane to its proper position. It stops
	/// once all 100 planes have been sent home.
	/// </summary>
	void ReturnToProper_Scatter(int end) {
		if(curr_idx >= random_frames.Length) {
			return;
		}
		for(int i = (SaveData.current.step - 1) * ROWS * 2;i < end;i++) {
			int idx				  						 	 = random_frames[curr_idx];
			if(HOTween.IsTweening(planes[idx].transform)) {
				HOTween.Kill(planes[idx].transform);
			}
			HOTween.To(planes[idx].transform, UnityEngine.Random.Range(1f, 2f), new TweenParms().Prop("position", proper_positions[idx]));
			if((++curr_idx) >= planes.Length) {
				return;
			}
		}
	}

	/// <summary>
	/// Starts zoomed in at 20 times the plane scale and breathes between that and 5 times the
	/// original scale, kept in common_v3.
	/// </summary>
	private void Start_Closeup() {
		conf 							  		  = Continue_Closeup;
		fin 									  = Finish_Closeup;
		common_v3 							  	  = plane.transform.localScale;
		plane.transform.localScale 				 *= 20;
		common_f 							   	  = 1;
		HOTween.To(plane.transform, 5f, new TweenParms().Prop("localScale", common_v3 * 5 * common_f).Ease(EaseType.EaseOutQuad).Loops(-1, LoopType.Yoyo));
	}
	/// <summary>
	/// Zooms out to original * (5 - step) / 1.5, then breathes toward original * (5 - step). Step 1
	/// gives 2.67 times, then 4 times.
	/// </summary>
	private void Continue_Closeup() {
		HOTween.Kill();
		HOTween.To(plane.transform, 3f, new TweenParms().Prop("localScale", common_v3 * (5 - SaveData.current.step) / 1.5f * common_f).Ease(EaseType.EaseOutQuad).OnComplete(AfterRewind_Closeup));
	}
	private void AfterRewind_Closeup() {
		HOTween.To(plane.transform, 2f, new TweenParms().Prop("localScale", common_v3 * (5 - SaveData.current.step) * common_f).
													   Ease(EaseType.EaseInOutQuad).Loops(-1, LoopType.Yoyo));
	}
	/// <summary>
	/// Settles the plane at the image aspect (IMAGE_HEIGHT_RATIO, 1, 1), which Finish does not
	/// derive from common_v3.
	/// </summary>
	private void Finish_Closeup() {
		HOTween.To(plane.transform, 2f, new TweenParms().Prop("localScale", new Vector3(IMAGE_HEIGHT_RATIO, 1, 1)).
														   Ease(EaseType.EaseOutQuad));
	}

	/// <summary>
	/// Cuts the picture into 20 horizontal strips, each shifted sideways by a random amount up to
	/// the screen width. They loop back and forth through x = 0, each with its own start delay.
	/// </summary>
	private void Start_Stripes() {
		conf 					 = Continue_Stripes;
		fin 					 = Finish_Stripes;
		plane.active 			 = false;
		float scale_x 				 = IMAGE_HEIGHT_RATIO;
		float scale_y 				 = .05f;
		array_size 				 = COLS * 2;
		planes = new GameObject[array_size];

		Quaternion rot	 = Quaternion.Euler(90, 180, 0);

		GameObject rep	 = GetReplicatePlane(ref scale_x, ref scale_y);

		float start		 = (array_size * .5f) * scale_y * 10 - scale_y * 5;
		GameObject set   = GetMatSetPlane(rep);

		for(int i = 0;i < array_size;i++) {
			GameObject plane = (GameObject) Instantiate(set, new Vector3(UnityEngine.Random.Range(-1f, 1f) * w, i * scale_y * 10 - start, 0), rot);
			plane.SetActive(true);
			Material mat 	 = plane.GetComponent<MeshRenderer>().material;
			mat.SetTextureOffset("_MainTex", new Vector2(0, i * scale_y));
			mat.mainTextureScale = new Vector2(1, scale_y);
			planes[i] 			 = plane;
			HOTween.To(plane.transform, 1f, new TweenParms().Prop("position", new Vector3(0, plane.transform.position.y, 0)).Delay(UnityEngine.Random.Range(0f, 2f)).Loops(-1, LoopType.Yoyo).Ease(EaseType.EaseInOutQuad));
		}
	}

	/// <summary>
	/// Restarts the strip loops with durations of 1 + 0.25 * step seconds, so the strips move more
	/// slowly after each reveal.
	/// </summary>
	private void Continue_Stripes() {
		HOTween.Kill();
		for(int i = 0;i < array_size;i++) {
			HOTween.To(planes[i].transform, 1 + .25f * SaveData.current.step,
											 new TweenParms().Prop("position", new Vector3(0, planes[i].transform.position.y, 0)).
											 Delay(UnityEngine.Random.Range(0f, 2f)).
											 Loops(-1, LoopType.Yoyo).
											 Ease(EaseType.EaseInOutQuad));
		}
	}

	/// <summary>
	/// One final tween per strip to x = 0, with no loop, staggered by up to 1 s.
	/// </summary>
	private void Finish_Stripes() {
		for(int i = 0;i < array_size;i++) {
			HOTween.To(planes[i].transform, 1, new TweenParms().
										  Prop("position", new Vector3(0, planes[i].transform.position.y, 0)).
										  Delay(UnityEngine.Random.Range(0f, 1f)).Ease(EaseType.EaseInOutQuad));
		}
	}

	/// <summary>
	/// Cuts the picture into 20 vertical strips. About nine in ten start rotated 180 degrees,
	/// recorded in flipped.
	/// </summary>
	private void Start_Billboard() {
		every_x 				 = EveryX_Billboard;
		conf 					 = Continue_Billboard;
		fin 					 = Finish_Billboard;
		plane.active 			 = false;
		float scale_y 				 = 1;
		float scale_x 				 = .08236196f;
		array_size = COLS * 2;
		planes = new GameObject[array_size];
		flipped				 = new bool[array_size];

		Quaternion rot	 = Quaternion.Euler(90, 180, 0);

		GameObject rep	 = GetReplicatePlane(ref scale_x, ref scale_y);

		float start		 = (array_size * .5f) * scale_x * COLS - scale_x * ROWS * .5f;
		GameObject set   = GetMatSetPlane(rep);

		for(int i = 0;i < array_size;i++) {
			GameObject plane = (GameObject) Instantiate(set, new Vector3(i * scale_x * COLS - start, 0, 0), rot);
			plane.SetActive(true);
			Material mat 	 = plane.GetComponent<MeshRenderer>().material;
			mat.SetTextureOffset("_MainTex", new Vector2(i * scale_x/IMAGE_HEIGHT_RATIO, 0));
			mat.mainTextureScale = new Vector2(scale_x/IMAGE_HEIGHT_RATIO, 1);
			if(UnityEngine.Random.Range(0, 10) < 9) {
				flipped[i] 			 = true;
				plane.transform.Rotate(0, 0, 180);
			} else {
				flipped[i] 			 = false;
			}
			planes[i] 			 = plane;
		}
	}
	/// <summary>
	/// Flips one strip, chosen at random among those not already moving. While the pick is flipped
	/// it retries, up to lessthans[rvlcount] + 1 picks in all: 9 before any reveal, 2 after three.
	/// The chosen strip is then toggled.
	/// </summary>
	float EveryX_Billboard() {
		int tries = 0;
		int idx;
		do {
			do {
				idx   = UnityEngine.Random.Range(0, array_size);
			} while(HOTween.IsTweening(planes[idx].transform));
		} while(tries++ < lessthans[rvlcount] && flipped[idx]);
		Vector3 euler = planes[idx].transform.eulerAngles;
		// Rounding keeps the angle on whole degrees, so repeated flips stay at 0 or 180.
		euler.z 	  = Mathf.Round(euler.z + 180) % 360;
		HOTween.To(planes[idx].transform, UnityEngine.Random.Range(1.4f, 2f), new TweenParms().Prop("rotation", Quaternion.Euler(euler)).Ease(flipped[idx] ? EaseType.EaseOutElastic : EaseType.EaseInExpo));
		flipped[idx] 	= !flipped[idx];
		return UnityEngine.Random.Range(.6f, 1.2f);
	}

	/// <summary>
	/// Turns three flipped, idle strips upright on each reveal.
	/// </summary>
	void Continue_Billboard() {
		for(int i = 0;i < 3;i++) {
			int idx;
			do { idx = UnityEngine.Random.Range(0, array_size); } while(HOTween.IsTweening(planes[idx].transform) || !flipped[idx]);
			HOTween.To(planes[idx].transform, UnityEngine.Random.Range(1.4f, 2f), new TweenParms().Prop("rotation", Quaternion.Euler(90, 180, 0)).Ease(EaseType.EaseOutElastic));
			flipped[idx]  = false;
		}
	}

	/// <summary>
	/// Stops the flipping and turns every strip upright, replacing any running tween.
	/// </summary>
	void Finish_Billboard() {
		StopCoroutine("EveryX");
		for(int i = 0;i < array_size;i++) {
			if(HOTween.IsTweening(planes[i].transform)) {
				HOTween.Kill(planes[i].transform);
			}
			HOTween.To(planes[i].transform, UnityEngine.Random.Range(1.4f, 2f), new TweenParms().Prop("rotation", Quaternion.Euler(90, 180, 0)).Ease(EaseType.EaseOutElastic));
		}

	}

	/// <summary>
	/// Shows a 5% window of the picture at a random offset that keeps drifting; each reveal doubles
	/// the window (0.05, 0.1, 0.2, 0.4) and Finish opens it to the whole picture.
	/// </summary>
	void Start_Magnify() {
		conf 					 = Continue_Magnify;
		fin 					 = Finish_Magnify;
		Material mat 			 = plane.GetComponent<Renderer>().material;
		mat.SetTextureOffset("_MainTex", new Vector2(UnityEngine.Random.Range(0f, 1f), UnityEngine.Random.Range(0f, 1f)));
		common_v2 				 =	Vector2.zero;
		mat.mainTextureScale 	 = common_v2b = new Vector2(common_f = .05f, .05f);
		GoToPosition_Magnify();
	}
	void Continue_Magnify() {
		HOTween.Kill();
		common_f *= 2f;
		GoToPosition_Magnify();
		HOTween.To(this, 1, new TweenParms().Prop("common_v2b", new Vector2(common_f, common_f)).
							 		 		  OnUpdate(SetTextureScale));
	}
	void Finish_Magnify() {
		HOTween.To(this, 1, new TweenParms().
			               Prop("common_v2", Vector2.zero).
			               OnUpdate(SetTextureOffset));
		HOTween.To(this, 1, new TweenParms().
			               Prop("common_v2b", Vector2.one).
			               OnUpdate(SetTextureScale));
	}
	/// <summary>
	/// Chains itself through OnComplete, always choosing an offset that keeps the window inside the
	/// texture (0 to 1 - common_f).
	/// </summary>
	void GoToPosition_Magnify() {
		HOTween.To(this, 1, new TweenParms().Prop("common_v2", new Vector2(UnityEngine.Random.Range(0f, 1 - common_f),
														 				   UnityEngine.Random.Range(0f, 1 - common_f))).
										   OnUpdate(SetTextureOffset).OnComplete(GoToPosition_Magnify));
	}
	/// <summary>
	/// Swaps the plane to the Wiggle shader at strength 0.2; reveals lower it to 0.1, 0.05, then
	/// 0.025.
	/// </summary>
	void Start_Wiggle() {
		conf 							   = Continue_Wiggle;

		fin								   = Finish_Wiggle;
		plane.GetComponent<Renderer>().material.shader     = Shader.Find("Wiggle");
		plane.GetComponent<Renderer>().material.SetTexture("_WiggleTex", Resources.Load("Wiggle_Ref") as Texture);
		plane.GetComponent<Renderer>().material.SetFloat("_WiggleStrength", common_f7 = .2f);
	}

	void Continue_Wiggle() {
		HOTween.Kill();
		float next;
		switch(SaveData.current.step) {
		case 1:
			next = .1f;
			break;
		case 2:
			next = .05f;
			break;
		default:
			next = .025f;
			break;
		}
		HOTween.To(this, .5f, new TweenParms().Prop("common_f7", next).
							 		 		    OnUpdate(SetWiggleStrength));
	}
	/// <summary>
	/// Bounces the strength to zero, then restores the plain unlit texture shader.
	/// </summary>
	void Finish_Wiggle() {
		HOTween.Kill();
		HOTween.To(this, 1, new TweenParms().Prop("common_f7", 0f).OnUpdate(SetWiggleStrength).Ease(EaseType.EaseOutBounce).OnComplete(ReturnToProper_Wiggle));
	}
	void ReturnToProper_Wiggle() {
		plane.GetComponent<Renderer>().material.shader = Shader.Find("Unlit/Texture");
	}

	void SetWiggleStrength() {
		plane.GetComponent<Renderer>().material.SetFloat("_WiggleStrength", common_f7);
	}

	/// <summary>
	/// Adds a twirl image effect at 150 degrees swinging to 165. Reveals drop it to 150 / step /
	/// 1.1, then swing toward 150 / step * 1.1.
	/// </summary>
	void Start_Twirl() {
		conf 						  = Continue_Twirl;
		fin  						  = Finish_Twirl;
		twirl    					  = gameObject.AddComponent<TwirlEffect>();
		twirl.radius 				  = new Vector2(.8f, .8f);
		twirl.angle 				  = 150; common_f = twirl.angle;
		twirl.shader 				  = Shader.Find("Hidden/Twirt Effect Shader");
		HOTween.To(twirl, 1, new TweenParms().Prop("angle", common_f * 1.1f).Loops(-1, LoopType.Yoyo).Ease(EaseType.EaseInOutQuad));
	}
	void Continue_Twirl() {
		HOTween.Kill();
		HOTween.To(twirl, 1, new TweenParms().Prop("angle", common_f / SaveData.current.step / 1.1f).Ease(EaseType.EaseInOutQuad).
															   OnComplete(AfterRewind_Twirl));
	}
	void AfterRewind_Twirl() {
		HOTween.To(twirl, 1, new TweenParms().Prop("angle", common_f / SaveData.current.step * 1.1f).
							  Loops(-1, LoopType.Yoyo).Ease(EaseType.EaseInOutQuad));
	}
	void Finish_Twirl() {
		HOTween.To(twirl, 2, new TweenParms().Prop("angle", 0f).Ease(EaseType.EaseInOutElastic).OnComplete(Disable_Twirl));
	}
	void Disable_Twirl() {
		twirl.enabled = false;
	}

	private void StopRevealing() {
		StopAllCoroutines();
	}

	/// <summary>
	/// Random point within plus or minus common_v3 on x and y; the overload keeps a given depth
	/// instead of common_v3.z.
	/// </summary>
	private Vector3 RandomPositionInRange() {
		return new Vector3(UnityEngine.Random.Range(-common_v3.x, common_v3.x), UnityEngine.Random.Range(-common_v3.y, common_v3.y), common_v3.z);
	}
	private Vector3 RandomPositionInRange(float z) {
		return new Vector3(UnityEngine.Random.Range(-common_v3.x, common_v3.x), UnityEngine.Random.Range(-common_v3.y, common_v3.y), z);
	}

	/// <summary>
	/// OnUpdate callbacks that copy the tweened common_v2 offset and common_v2b scale into the
	/// plane's material.
	/// </summary>
	void SetTextureOffset() {
		plane.GetComponent<Renderer>().material.SetTextureOffset("_MainTex", common_v2);
	}
	void SetTextureScale() {
		plane.GetComponent<Renderer>().material.SetTextureScale("_MainTex", common_v2b);
	}

	void TryAnotherPosition() {
		HOTween.To(this, 1, new TweenParms().Prop("common_v2", new Vector2(UnityEngine.Random.Range(0f, 1f), UnityEngine.Random.Range(0f, 1f))).
							 		 		   OnUpdate(SetTextureOffset).OnComplete(TryAnotherPosition));
	}

	/// <summary>
	/// Depth shift for Spritemap moves: -curr_idx / 10 - 0.05, so 0.05 at curr_idx -1 and -1.95 at
	/// 19.
	/// </summary>
	private Vector3 GetFurtherBackZ() {
		return new Vector3(0, 0, -curr_idx/10f - .05f);
	}
	/// <summary>
	/// Sets the scale on the loaded prefab object itself, so clones made from it afterwards take
	/// that scale.
	/// </summary>
	private GameObject GetReplicatePlane(ref float x_scale, ref float y_scale) {
		GameObject rep 	        = Resources.Load("ReplicatePlane") as GameObject;
		rep.transform.localScale = new Vector3(x_scale, 1, y_scale);
		return rep;
	}
	private void StartEveryX() {
		StartCoroutine("EveryX");
	}
	/// <summary>
	/// Layer 8 and the challenge texture are set once on the template; it stays inactive and each
	/// clone is activated after creation.
	/// </summary>
	private GameObject GetMatSetPlane(GameObject src) {
		GameObject rtn	= Instantiate(src) as GameObject;
		rtn.GetComponent<Renderer>().material.mainTexture = challenge_tex;
		rtn.layer 		= 8;
		rtn.active 		= false;
		return rtn;
	}

	/// <summary>
	/// Returns the integers from start up to, but not including, end; for (3, 6) that is {3, 4, 5}.
	/// </summary>
	private int[] GetRandomRange(int start, int end) {
		int[] arr = new int[end - start];
		int k     = 0;
		for(int i = start;i < end;i++) {
			arr[k++] = i;
		}
		return arr;
	}

	/// <summary>
	/// Spends HINT_COST to place one correct letter in a random empty slot, opening the store when
	/// coins are short. If no unused answer tile matches that slot's letter, it retries with offset
	/// + 1; the length guard stops the retries after compare.Length - letters_in attempts.
	/// </summary>
	private bool Hint(int offset = 0) {
		if(SaveData.coins < Const.HINT_COST) {
			Store.Open(true);
			return false;
		}
		if(letters_in + offset >= compare.Length) {
			return false;
		}
		int start;
		// Picks a slot past the end of guess or holding a space, so filled slots are never
		// overwritten.
		do {
			start = UnityEngine.Random.Range(0, compare.Length);
		} while(guess.Length > start && guess[start] != ' ');
		char c = compare[start];
		int i = 0;
		bool gotten = false;
		foreach(Letter l in letters) {
			if(!l.filler && l.used == -1 && l.c == c) {
				l.hint = gotten = true;
				l.used = start;
				break;
			}
			i++;
		}
		if(!gotten) {
			return Hint(offset + 1);
		}
		// Saves the tile index and slot so Start can replay the hint on resume.
		SaveData.current.AddHint(i, start);
		hints_used.Add(start);
		if(start >= guess.Length) {
			for(int i2 = guess.Length;i2 < start;i2++) {
				guess += ' ';
			}
			guess += c;
		} else {
			guess = guess.Substring(0, start) + c + guess.Substring(start + 1);
		}
		if((++letters_in) == compare.Length) {
			if(compare.Equals(guess)) {
				success = true;
			} else {
				has_error = compare.Length;
			}
		}
		SaveData.total_hints++;
		SaveData.coins  -= Const.HINT_COST;
		// When coins drop below a hint's cost and no offer is running, the coin timer restarts
		// from a cleared saved time.
		if(SaveData.coins < Const.HINT_COST && Store.offer >= OFF.EANI) {
			if(PlayerPrefs.HasKey("COIN_TIME")) {
				PlayerPrefs.DeleteKey("COIN_TIME");
			}
			Store.entity.StartCoroutine("TimeCoin");
		}
		return true;
	}
	/// <summary>
	/// Spends BOMB_COST to trash every remaining filler at once. A filler already placed in the
	/// answer is first pulled out of guess, leaving a space there.
	/// </summary>
	private bool Bomb() {
		if(SaveData.coins < Const.BOMB_COST) {
			Store.Open(true);
			return false;
		}
		if(trash_left == 0) {
			return false;
		}
		// Picks random untrashed fillers until trash_left reaches zero. Entering requires
		// trash_left above zero, so the loop ends.
		do {
			int filler;
			do {
				filler = UnityEngine.Random.Range(0, letters.Length);
			} while(!letters[filler].filler || letters[filler].trash);
			if(letters[filler].used != -1) {
				guess = guess.Substring(0, letters[filler].used) + " " + (guess.Length > letters[filler].used + 1 ? guess.Substring(letters[filler].used + 1) : string.Empty);
				letters_in--;
				letters[filler].used = -1;
			}
			letters[filler].trash = true;
		} while((--trash_left) != 0);
		SaveData.total_bombs++;
		SaveData.current.Trashed();
		SaveData.coins  -= Const.BOMB_COST;
		if(SaveData.coins < Const.HINT_COST && Store.offer >= OFF.EANI) {
			if(PlayerPrefs.HasKey("COIN_TIME")) {
				PlayerPrefs.DeleteKey("COIN_TIME");
			}
			Store.entity.StartCoroutine("TimeCoin");
		}
		return true;
	}

	/// <summary>
	/// Reveals performed in this scene, including those replayed by Start. The first three call
	/// conf, the fourth calls fin.
	/// </summary>
	private int rvlcount;
	private void Reveal(bool increment = true) {
		// After four reveals, another tap offers a skip: the popup if skips remain, otherwise the
		// skip store. A replayed fifth reveal skips directly without spending a skip.
		if(rvlcount >= 4) {
			if(increment) {
				if(SaveData.skips > 0) {
					Popup.Open(Popup.SKIP);
				} else {
					SkipStore.Open();
				}
			} else {
				Skip(false);
			}
			return;
		}
		if(increment) {
			SaveData.current.step++;
		}
		// On the fourth reveal the effect finishes; all tweens are killed first, except for
		// Spritemap and Scatter.
		if((++rvlcount) == 4) {
			if(ID != FX.SCATTER && ID != FX.SPRITEMAP) {
				HOTween.Kill();
			}
			fin();
		} else {
			conf();
		}
	}

	/// <summary>
	/// Drawn as an inert box after a win or while any overlay is open, so taps cannot fall through
	/// to the board.
	/// </summary>
	private bool InGameButton(ref Rect rec, GUIStyle sty) {
		if(success || Store.IsOpen() || Popup.open || Sharer.open || SkipStore.open) {
			GUI.Box(rec, string.Empty, sty);
			return false;
		}
		return GUI.Button(rec, string.Empty, sty);
	}

	void LoadNextChallenge() {
		Application.LoadLevel("Redirect");
	}

	/// <summary>
	/// Pays coins_earned times the multiplier, advances the level and selects the next challenge
	/// when the list has one. It then fades out and loads the Redirect scene on completion.
	/// </summary>
	void NextChallenge() {
		SaveData.current.level++;
		SaveData.coins  		+= coins_earned * SaveData.multi;
		if(coins_earned == 20) {
			SaveData.total_x20s++;
		}
		if(SaveData.current.level < Challenge.lists[SaveData.mode].Length) {
			Challenge.current   = Challenge.lists[SaveData.mode][SaveData.current.level];
		}
		cashed    = true;
		common_f6 = 0;
		HOTween.To(this, .45f, new TweenParms().Prop("common_f6", 1f).Ease(EaseType.EaseInExpo).OnComplete(LoadNextChallenge));
	}

	/// <summary>
	/// Static, so the rate prompt is offered once per process.
	/// </summary>
	private static bool mentioned = false;

	/// <summary>
	/// Buttons that can be pressed outside the tile and answer areas, checked in this order.
	/// </summary>
	static int[] buttons = new int[] {REC.FRM, REC.HINT, REC.BOMB, REC.COIN, REC.COIL, REC.CALLOUT};
	/// <summary>
	/// Finds the GameObject named Effects Camera and calls the same operation on its Main
	/// component; the next two helpers do the same.
	/// </summary>
	public static void SkipStatic() {
		GameObject.Find("Effects Camera").GetComponent<Main>().Skip();
	}
	public static void MoveOnStatic() {
		GameObject.Find("Effects Camera").GetComponent<Main>().MoveOn();
	}
	public static void ClearButtonsStatic() {
		GameObject.Find("Effects Camera").GetComponent<Main>().ClearButtons();
	}
	/// <summary>
	/// Spends a skip unless subtract is false. When the last skip is used and no offer is running,
	/// the skip timer restarts.
	/// </summary>
	public void Skip(bool subtract = true) {
		if(subtract && (--SaveData.skips) == 0 && Store.offer >= OFF.EANI) {
			if(PlayerPrefs.HasKey("SKIP_TIME")) {
				PlayerPrefs.DeleteKey("SKIP_TIME");
			}
			Store.entity.StartCoroutine("TimeSkip");
		}
		// Assignment runs right to left, so skip is already true when the success setter reads it.
		success = skip 		= true;
	}
	/// <summary>
	/// Continues to the next puzzle only after a win.
	/// </summary>
	public void MoveOn() {
		if(success) {
			NextChallenge();
		}
	}
	/// <summary>
	/// Clears every press and hover state.
	/// </summary>
	public void ClearButtons() {
		btn_sel = btn_over = btn_down = -1;
	}
}
