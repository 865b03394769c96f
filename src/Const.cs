/*
 * Holds shared GUI values, costs and tables as static fields and constants.
 */
using UnityEngine;

public class Const
{
	public readonly static GUIStyle no_style = GUIStyle.none;

	public readonly static Matrix4x4 identity = Matrix4x4.identity;

	/// <summary>
	/// Fixed from the screen size once, when the class is first used, so a later resolution change
	/// does not update it.
	/// </summary>
	public readonly static Rect full_rect = new Rect(0,0,Screen.width,Screen.height);
	public readonly static Color32 white = new Color32(255,255,255,255);

	public static Texture2D px_tex;
	public static Texture2D bg_tex;

	public static GUIStyle continue_style;

	public const string BLANK = "";

	public const int HINT_COST = 50;
	public const int BOMB_COST = 200;

	public readonly static int[] COINS_PER_STEP = {20,10,5,3, 1, 0};
	public const int LEVELS_PER_UNLOCK = 60;
}
