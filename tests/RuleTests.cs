/*
 * Each test starts a fresh Play from a prefs text, acts through its taps and commands or by
 * calling the game directly, then asserts on static state (SaveData, Store, PlayerPrefs) or on
 * what the last repaint drew. Disposing the Play also fails the test if the run logged an error or
 * a warning. Persistence is checked either by reading the same prefix again or by a Play restart.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// The rules the jobs rest on: saved progress, answer checking, coins, routing, purchases and
/// timed offers.
/// </summary>
public class RuleTests {
  /// <summary>
  /// Timer prefs added to most runs so that the timed-offer state is preset rather than left to the
  /// defaults.
  /// </summary>
  private const string NO_OFFER = "i INTRO_TIME 600\ni QUAD_TIME 300\n";
  
  [Fact]
  public void PackDataKeepsItsKeysAndClearsThemWhenTheLevelChanges() {
    using (new Play()) {
      PackData pack = new PackData("HA_");
      Assert.True(PlayerPrefs.HasKey("HA_L"));
      // Two filler indices are saved, which is why the F0 and F1 keys are checked below.
      pack.SetBank("ABCD", new List<int> { 1, 3 });
      pack.step = 2;
      pack.AddHint(0, 2);
      pack.AddHint(2, 0);
      pack.Trashed();
      
      // A second PackData on the same prefix must read back everything the first one wrote.
      PackData again = new PackData("HA_");
      Assert.Equal("ABCD", again.bank);
      Assert.Equal(new[] { 1, 3 }, again.filler);
      Assert.Equal(2, again.step);
      Assert.Equal(new[] { 0, 2 }, again.hints);
      Assert.Equal(new[] { 2, 0 }, again.hiIds);
      Assert.True(again.trashed);
      
      // Assigning level clears every per-level key, so a later read of the prefix starts empty at
      // that level.
      again.level = 1;
      foreach (string key in new[] { "B", "S", "T", "F0", "F1", "H0", "H1" }) { Assert.False(PlayerPrefs.HasKey("HA_" + key), key); }
      PackData next = new PackData("HA_");
      Assert.True(next.level == 1 && next.bank == string.Empty && next.step == 0 && !next.trashed);
      Assert.Empty(next.hints);
    }
  }
  
  [Fact]
  public void SaveDataLoadsDefaultsAndTheHighestMultiplierBought() {
    // Without the V float the saved C of 55 is ignored and coins start at 400. With it, C is used,
    // and both multipliers bought give 3.
    using (new Play("i C 55\n")) {
      Assert.True(SaveData.coins == 400 && SaveData.skips == 4 && SaveData.multi == 1 && SaveData.max == 60);
      Assert.False(SaveData.noads || SaveData.rated || SaveData.hasintro);
    }
    using (new Play("i C 55\nf V 1\ni DOUBLE_COINS 1\ni TRIPLE_COINS 1\ni SKIPS 2\ni NOADS 1\ni RATED 1\ni MAX 2\ni AD 3\n")) {
      // MAX 2 raises max from the default 60 to 180.
      Assert.True(SaveData.coins == 55 && SaveData.skips == 2 && SaveData.multi == 3 && SaveData.max == 180);
      Assert.True(SaveData.noads && SaveData.rated && Advertisement.idx == 3);
    }
  }
  
  [Theory]
  [InlineData("Six Flags", "XIS", 3)]
  [InlineData("Six Flags", "SIX", 0)]
  [InlineData("The Home Depot", "THEEMOH", 7)]
  [InlineData("Fruit of the Loom", "FRUITOFEHT", 10)]
  [InlineData("Google", "ELGOOG", 6)]
  public void AWrongWordIsMarkedUntilALetterIsTakenBack(string answer, string letters, int marked) {
    // The saved level is the answer's index in Challenge.list, so each row opens that answer's
    // puzzle.
    int level = Array.FindIndex(Challenge.list, c => c.answer == answer);
    using (Play p = new Play("i L " + level + "\n" + NO_OFFER)) {
      p.Tap("style[0]");
      p.Spell(letters);
      // For "Six Flags", spelling XIS marks 3 slots while SIX marks none.
      Assert.Equal(marked, Engine.drawn.Count(d => d.what == "style[7]"));
      int bank = Engine.drawn.Count(d => d.what == "tex[11]");
      // Taking back one marked or filled slot clears every mark and puts exactly one tile back in
      // the bank.
      p.Tap(Engine.drawn.Find(d => d.what == "style[7]" || d.what == "style[4]").rect);
      Assert.Equal(0, Engine.drawn.Count(d => d.what == "style[7]"));
      Assert.Equal(bank + 1, Engine.drawn.Count(d => d.what == "tex[11]"));
    }
  }
  
  [Theory]
  [InlineData(0, 20)] [InlineData(1, 10)] [InlineData(2, 5)] [InlineData(3, 3)] [InlineData(4, 1)]
  public void AWinEarnsCoinsByRevealsUsedTimesTheMultiplier(int step, int coins) {
    // With TRIPLE_COINS, step 2 earns 5 × 3 = 15, shown as a label and kept after tapping
    // style[6].
    using (Play p = new Play("i L 0\ni S " + step + "\ni C 0\nf V 1\ni TRIPLE_COINS 1\n" + NO_OFFER)) {
      p.Tap("style[0]");
      p.Win();
      Assert.True(p.Shows("\"" + coins * 3 + "\""));
      p.Tap("style[6]");
      Assert.Equal(coins * 3, SaveData.coins);
    }
  }
  
  [Fact]
  public void RedirectRoutesToTheAdSceneAnInterstitialTheNextPuzzleOrTheOfferWall() {
    // Level 9 goes to the ad scene unless AD 5 or NOADS is saved. Past the last challenge it goes
    // to the offer wall.
    Assert.Equal("Advertisement", Redirect("i L 9\n"));
    Assert.Equal("Effects", Redirect("i L 9\ni AD 5\n"));
    Assert.Equal("Effects", Redirect("i L 9\ni NOADS 1\n"));
    Assert.Equal("OfferWall", Redirect("i L " + Challenge.list.Length + "\n"));
    using (Play p = new Play("i L 3\n" + NO_OFFER)) {
      p.Tap("style[0]");
      // The first Redirect from a started game shows no interstitial, and the second shows one yet
      // still lands on Effects.
      Application.LoadLevel("Redirect");
      p.Wait(0.1f);
      Assert.DoesNotContain(p.output, l => l.StartsWith("Chartboost: interstitial shown"));
      Application.LoadLevel("Redirect");
      p.Wait(0.1f);
      Assert.Contains(p.output, l => l.StartsWith("Chartboost: interstitial shown"));
      Assert.Equal("Effects", Application.loadedLevelName);
    }
  }
  
  // The scene that Redirect moves on to from the saved level.
  private static string Redirect(string saved) {
    using (Play p = new Play(saved + NO_OFFER)) {
      // Mode is set before loading so the route depends only on the saved prefs.
      SaveData.mode = MODE.REGULAR;
      Application.LoadLevel("Redirect");
      p.Wait(0.1f);
      return Application.loadedLevelName;
    }
  }
  
  [Fact]
  public void ApprovedPurchasesGrantTheirGoodsAndKeepThem() {
    using (Play p = new Play(NO_OFFER)) {
      Buy("small", 400, 0);
      Assert.False(SaveData.noads);
      Buy("medium", 1200, 0);
      Assert.True(SaveData.noads);
      Buy("large", 4000, 8);
      Buy("largest", 10000, 20);
      Buy("coinoffer4000", 4000, 8);
      Buy("skips", 0, 4);
      Buy("skips12", 0, 12);
      Buy("skips16", 0, 16);
      Buy("intro", 1800, 4);
      // A second intro purchase grants nothing.
      Buy("intro", 0, 0);
      Buy("doubler", 0, 0);
      Assert.Equal(2, SaveData.multi);
      Buy("quadoffer", 0, 0);
      Assert.Equal(4, SaveData.multi);
      // The multiplier keeps the highest bought: tripler after quadoffer leaves it at 4.
      Buy("tripler", 0, 0);
      Assert.Equal(4, SaveData.multi);
      int coins = SaveData.coins, skips = SaveData.skips;
      // The restart proves that the goods were written to prefs and not just held in statics.
      p.Restart();
      Assert.True(SaveData.coins == coins && SaveData.skips == skips && SaveData.multi == 4);
      Assert.True(SaveData.noads && SaveData.hasintro);
    }
  }
  
  private static void Buy(string id, int coins, int skips) {
    int had_coins = SaveData.coins, had_skips = SaveData.skips;
    // Every id is sent as a consumable, and the coin and skip deltas are checked against what the
    // store grants.
    Store.entity.ProcessPurchase(new PurchaseEventArgs(new Product(new ProductDefinition(id, ProductType.Consumable))));
    Assert.Equal(had_coins + coins, SaveData.coins);
    Assert.Equal(had_skips + skips, SaveData.skips);
  }
  
  [Fact]
  public void TimedOffersEndAtZeroOrWhenTheirGoodsAreBought() {
    // A SKIP_TIME of 118 gives offer 2. After 2.5 seconds the offer moves to 5 and SKIP_TIME is
    // back at 120.
    using (Play p = new Play("i INTRO_TIME 600\ni SKIP_TIME 118\n" + "i QUAD_TIME 300\n")) {
      Assert.Equal(2, Store.offer);
      p.Wait(2.5f);
      Assert.Equal(5, Store.offer);
      Assert.Equal(120, PlayerPrefs.GetInt("SKIP_TIME"));
    }
    using (Play p = new Play("i INTRO_TIME 600\n")) {
      // With only INTRO_TIME saved the offer is 1, and its countdown shows 04:59 after 1.5
      // seconds.
      Assert.Equal(1, Store.offer);
      p.Wait(1.5f);
      Assert.True(p.Shows("\"04:59\""));
      // Buying the doubler ends that offer: it moves to 5 and QUAD_TIME resets to 300.
      Store.entity.ProcessPurchase(new PurchaseEventArgs(new Product(new ProductDefinition("doubler", ProductType.NonConsumable))));
      p.Wait(1.5f);
      Assert.Equal(5, Store.offer);
      Assert.Equal(300, PlayerPrefs.GetInt("QUAD_TIME"));
    }
  }
}
