/*
 * Holds game-wide progress in static fields mirrored to PlayerPrefs: each setter updates its
 * cached field and writes its key, while Load fills the fields from stored keys without writing
 * them back. Load must run before the getters mean anything; Title.LoadClasses calls it after
 * Fonts and the store classes. Setting mode builds that pack's PackData on demand, makes it
 * current and points Challenge.current at its present level. Only some setters call
 * PlayerPrefs.Save; the others wait for a later save.
 */
using UnityEngine;

public class SaveData {
  /// <summary>
  /// Indexed by mode; the regular pack's empty prefix leaves its keys as bare letters such as "L".
  /// </summary>
  private static string[] pack_prefix = {
    string.Empty,
    "HA_",
    "HO_"
  };
  
  /// <summary>
  /// One slot per pack_prefix entry; Load fills only REGULAR, and the mode setter fills the others.
  /// </summary>
  public static PackData[] data = new PackData[3];
  
  private static int _mode = 0;
  
  // total lifetimes used, bombs used, x20s used
  private static int _total_hints = 0;
  private static int _total_bombs = 0;
  private static int _total_x20s = 0;
  
  private static bool _hasintro;
  public static bool hasintro {
    get { return _hasintro; }
    set {
      _hasintro = value;
      if (value) {
        // Load reads this key's presence as true.
        PlayerPrefs.SetInt("HASINTRO", 1);
        PlayerPrefs.Save();
      }
    }
  }
  
  // total lifetime hints
  public static int total_hints {
    get { return _total_hints; }
    set {
      _total_hints = value;
      PlayerPrefs.SetInt("TOTAL_HINTS", _total_hints);
    }
  }
  
  // total lifetime bombs
  public static int total_bombs {
    get { return _total_bombs; }
    set {
      _total_bombs = value;
      PlayerPrefs.SetInt("TOTAL_BOMBS", _total_bombs);
    }
  }
  
  // total lifetime x20s
  public static int total_x20s {
    get { return _total_x20s; }
    set {
      _total_x20s = value;
      PlayerPrefs.SetInt("TOTAL_X20S", _total_x20s);
    }
  }
  
  // current skips left
  private static int _skips;
  public static int skips {
    get { return _skips; }
    set {
      _skips = value;
      PlayerPrefs.SetInt("SKIPS", value);
    }
  }
  
  // have we rated?
  private static bool _rated = false;
  public static bool rated {
    get { return _rated; }
    set {
      _rated = value;
      PlayerPrefs.SetInt("RATED", 1);
    }
  }
  
  // current level pack
  public static PackData current;
  
  public static int mode {
    get { return _mode; }
    set {
      // A value outside 0..2 throws IndexOutOfRangeException; a level past the pack's last
      // challenge leaves Challenge.current unchanged.
      if (data[value] == null) { data[value] = new PackData(pack_prefix[value]); }
      current = data[value];
      if (current.level < Challenge.lists[value].Length) {
        Challenge.current = Challenge.lists[value][current.level];
      }
      _mode = value;
    }
  }
  
  // the max remaining time
  public static int max;
  
  // the multiplier
  public static int multi;
  
  // level pack deluxe?
  public static bool deluxe;
  
  // coins!
  private static int _coins;
  public static int coins {
    get { return _coins; }
    set {
      _coins = value;
      PlayerPrefs.SetInt("C", _coins);
      PlayerPrefs.Save();
    }
  }
  
  // removal of ads
  private static bool _noads = false;
  public static bool noads {
    get { return _noads; }
    set {
      _noads = value;
      PlayerPrefs.SetInt("NOADS", 1);
    }
  }
  
  public static void Load() {
    data[MODE.REGULAR] = new PackData(pack_prefix[MODE.REGULAR]);
    
    // load coins
    if (PlayerPrefs.HasKey("V")) {
      _coins = PlayerPrefs.GetInt("C");
    }
    else {
      coins = 400;
    }
    
    // Takes the highest tier present; with both TRIPLE_COINS and DOUBLE_COINS stored, multi is 3.
    multi = PlayerPrefs.HasKey("QUADRUPLE_COINS") ? 4 : PlayerPrefs.HasKey("TRIPLE_COINS") ? 3 : PlayerPrefs.HasKey("DOUBLE_COINS") ? 2 : 1;
    
    _total_hints = PlayerPrefs.HasKey("TOTAL_HINTS") ? PlayerPrefs.GetInt("TOTAL_HINTS") : 0;
    _total_bombs = PlayerPrefs.HasKey("TOTAL_BOMBS") ? PlayerPrefs.GetInt("TOTAL_BOMBS") : 0;
    _total_x20s = PlayerPrefs.HasKey("TOTAL_X20S") ? PlayerPrefs.GetInt("TOTAL_X20S") : 0;
    // The default of 4 skips is not written until the setter runs.
    _skips = PlayerPrefs.HasKey("SKIPS") ? PlayerPrefs.GetInt("SKIPS") : 4;
    _rated = PlayerPrefs.HasKey("RATED");
    _noads = PlayerPrefs.HasKey("NOADS");
    _hasintro = PlayerPrefs.HasKey("HASINTRO");
    
    PlayerPrefs.SetFloat("V", 1f);
    
    // A stored MAX of n gives (n + 1) * 60, so 2 gives 180; with no key it is 60.
    max = (PlayerPrefs.HasKey("MAX")) ? (PlayerPrefs.GetInt("MAX") + 1) * 60 : 60;
    
    deluxe = PlayerPrefs.HasKey("DX");
    
    // Load also fills the shared textures and continue button style in Const, so screens that draw
    // them need it run first.
    Const.px_tex = Resources.Load("PX") as Texture2D;
    Const.bg_tex = Resources.Load("BG") as Texture2D;
    
    Const.continue_style = new GUIStyle();
    Const.continue_style.normal.background = Resources.Load("Continue") as Texture2D;
    Const.continue_style.active.background = Resources.Load("Continue_Down") as Texture2D;
    
    // Restores the saved ad index, starting at 0.
    Advertisement.idx = (PlayerPrefs.HasKey("AD"))
      ? PlayerPrefs.GetInt("AD")
      : 0
      ;
  }
}
