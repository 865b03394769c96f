/*
 * Saves one level pack's progress in PlayerPrefs under the pack prefix plus a letter: L level, B
 * bank, S step, T trashed flag, F+n filler ints and H+n "letter:answer" hint pairs. The
 * constructor reads the pack back, and setting level wipes everything else saved for it. Numbered
 * entries are read from 0 upward until the first missing key, so they must be stored with no gaps.
 */
using System.Collections.Generic;

using UnityEngine;

public class PackData {
  #region consts
  /// <summary>
  /// The letters of the numbered lists that the level setter deletes.
  /// </summary>
  private static string[] ids = { "F", "H" };
  #endregion
  
  public string bank;
  public string prefix;
  public int max;
  public bool trashed;
  
  private int _level, _step;
  private List<int> _filler, _hints, _hiIds;
  
  public PackData(string prefix) {
    _filler = new List<int>();
    _hints = new List<int>();
    _hiIds = new List<int>();
    
    this.prefix = prefix;
    string key = prefix + "L";
    if (PlayerPrefs.HasKey(key)) {
      _level = PlayerPrefs.GetInt(key);
    }
    else {
      // Goes through the setter rather than the field, so a new pack also clears leftover keys and
      // writes L.
      level = 0;
    }
    
    key = prefix + "B";
    bank = (PlayerPrefs.HasKey(key)) ? PlayerPrefs.GetString(key) : string.Empty;
    
    key = prefix + "S";
    _step = (PlayerPrefs.HasKey(key)) ? PlayerPrefs.GetInt(key) : 0;
    
    key = prefix + "T";
    // Only the key's presence counts; the stored value is never read.
    trashed = PlayerPrefs.HasKey(key);
    
    int kdx = 0;
    while (PlayerPrefs.HasKey(key = prefix + "F" + (kdx++))) {
      _filler.Add(PlayerPrefs.GetInt(key));
    }
    kdx = 0;
    while (PlayerPrefs.HasKey(key = prefix + "H" + (kdx++))) {
      string[] items = PlayerPrefs.GetString(key).Split(':');
      // int.Parse throws unless the entry holds two integers split by a colon.
      _hints.Add(int.Parse(items[0]));
      _hiIds.Add(int.Parse(items[1]));
    }
  }
  
  public int level {
    get{ return _level; }
    set {
      _level = value;
      PlayerPrefs.SetInt(prefix + "L", _level);
      PlayerPrefs.DeleteKey(prefix + "B");
      PlayerPrefs.DeleteKey(prefix + "S");
      bank = string.Empty;
      _step = 0;
      _filler.Clear();
      _hints.Clear();
      _hiIds.Clear();
      
      string key;
      int kdx = 0;
      
      key = prefix + "T";
      if (PlayerPrefs.HasKey(key)) {
        trashed = false;
        PlayerPrefs.DeleteKey(key);
      }
      
      for (int idx = 0; idx < ids.Length; idx++) {
        // kdx++ in the condition stops at the first missing index; kdx is reset for each list
        // letter.
        while (PlayerPrefs.HasKey(key = prefix + ids[idx] + (kdx++))) {
          PlayerPrefs.DeleteKey(key);
        }
        kdx = 0;
      }
      PlayerPrefs.Save();
    }
  }
  
  public int step {
    get { return _step; }
    set {
      _step = value;
      PlayerPrefs.SetInt(prefix + "S", _step);
    }
  }
  
  public List<int> filler {
    get { return _filler; }
  }
  
  public List<int> hints {
    get { return _hints; }
  }
  
  public List<int> hiIds {
    get { return _hiIds; }
  }
  
  public void SetBank(string new_bank, List<int> filler) {
    bank = new_bank;
    PlayerPrefs.SetString(prefix + "B", bank);
    // The caller's list is kept by reference, so later changes to it show here but are not written
    // to PlayerPrefs.
    for (int idx = 0; idx < filler.Count; idx++) {
      PlayerPrefs.SetInt(prefix + "F" + idx, filler[idx]);
    }
    _filler = filler;
  }
  
  public void AddHint(int letters_idx, int answer_idx) {
    // The new entry's index is the current count, so the third hint goes to H2 and the keys stay
    // gapless.
    PlayerPrefs.SetString(prefix + "H" + _hints.Count, letters_idx + ":" + answer_idx);
    _hints.Add(letters_idx);
    _hiIds.Add(answer_idx);
  }
  
  public void Trashed() {
    trashed = true;
    // The 0 is arbitrary; Load-time code only checks that the key exists.
    PlayerPrefs.SetInt(prefix + "T", 0);
  }
}
