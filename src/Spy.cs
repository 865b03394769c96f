/*
 * Keeps a log of play statistics for each finished level in PlayerPrefs and can show it as a list
 * of text lines. Start reloads every stored record into events, and OnLevelWasLoaded appends a new
 * record when play moves from the Effects scene to Redirect. DrawGUI shows the list after a right
 * click outside Effects has toggled it on.
 */
using UnityEngine;
using System.Collections.Generic;

public class Spy : MonoBehaviour
{
    public static Spy		entity;

    /// <summary>
    /// TrackScene reads these values; step becomes the multiplier 5 - step, so step 2 is logged as
    /// x3.
    /// </summary>
    public static float		hints_used;
    public static int		step;
    public static bool		trash_used;

    private static Rect		view_rect;
    private static Rect		label_rect;
    private static Vector2	scroll;
    private static List<string> events;
    private static float	time_in_scene;
    private static int		spy_idx;
    private static bool		print_ready;
    private static bool		in_game;
    void Start()
    {
        view_rect		= new Rect(0, 0, Screen.width, Screen.height * 0.025f);
        label_rect		= new Rect(Screen.width * 0.025f, Screen.height * 0.025f, Screen.width * 0.95f, Screen.height * 0.05f);
        scroll			= Vector2.zero;
        events			= new List<string>();

        time_in_scene	= 0f;
        spy_idx			= step			= 0;
        print_ready		= false;
        in_game			= Application.loadedLevelName.Equals("Effects");

        string key;
        // Records live under SPY_0, SPY_1 and so on; reading stops at the first missing index,
        // leaving spy_idx as the next free index for TrackScene.
        while (PlayerPrefs.HasKey(key = "SPY_" + spy_idx))
        {
            // Fields are level, time, hint count, bomb flag as "True"/"False", and multiplier, in
            // the order TrackScene writes them.
            string[] args = PlayerPrefs.GetString(key).Split(':');
            events.Add("Finished " + args[0] + " in " + args[1] + " at x" + args[4]);
            if (args[2] != "0")
            {
                events.Add("Hinted " + args[2] + " times");
            }
            if (args[3] != "False")
            {
                events.Add("Used Bomb");
            }
            ++spy_idx;
        }

        view_rect.height += label_rect.height * events.Count;
    }
    void Update()
    {
        if (!in_game && Input.GetMouseButtonDown(1))
        {
            print_ready = !print_ready;
        }
        time_in_scene += Time.deltaTime;
    }

    void OnLevelWasLoaded()
    {
        bool was_ingame = in_game;
        in_game = Application.loadedLevelName.Equals("Effects");

        // time_in_scene still holds the time since Effects loaded, so the record must be written
        // before the reset below.
        if (was_ingame && !in_game && Application.loadedLevelName.Equals("Redirect"))
        {
            TrackScene();
        }
        time_in_scene = 0f;
    }
    private static void TrackScene()
    {
        view_rect.height += label_rect.height;
        events.Add("Finished " + SaveData.current.level + " in " + time_in_scene + " at x" + (5 - step));
        if (hints_used > 0f)
        {
            events.Add("Hinted " + hints_used + " times");
        }
        if (trash_used)
        {
            events.Add("Used Bomb");
        }
        PlayerPrefs.SetString("SPY_" + spy_idx++, SaveData.current.level + ":" + time_in_scene + ":" + hints_used + ":" + trash_used + ":" + (5 - step));
    }

    public static void DrawGUI()
    {
        if (!print_ready)
        {
            return;
        }
        GUI.DrawTexture(Const.full_rect, Const.px_tex);
        // Lists longer than 20 lines go inside a scroll view whose content height is view_rect,
        // which grows as lines are added.
        if (events.Count > 20f)
        {
            scroll = GUI.BeginScrollView(Const.full_rect, scroll, view_rect, false, true);
        }
        Rect r = label_rect;
        for (int i = 0; i < events.Count; i++)
        {
            Fonts.Draw(ref r, Fonts.serif, events[i]);
            r.y += r.height;
        }
        if (events.Count > 20f)
        {
            GUI.EndScrollView();
        }
    }

    public static void Load()
    {
        entity = new GameObject().AddComponent<Spy>();
        entity.name = "Spy Prefab";
        DontDestroyOnLoad(entity);
    }
}
