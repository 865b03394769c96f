/*
 * Plays the game end to end through the Play host. Each test starts a game from a settings text,
 * then drives it in one of three ways: it taps items the GUI stub recorded, sends commands such as
 * tap x y, key Escape, rclick x y or pause, or lets time pass with Wait. It then checks the
 * recorded drawing (Engine.drawn), the output log, SaveData and static game state such as Store,
 * Popup and Application.loadedLevelName. Drawn items are named as GUI.Name gives them: quoted
 * text, else a texture or background name such as style[0] or tex[5]. Plain reads private fields
 * by name through Play.Private.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// One test a job of ../shared/JOBS.md, run through the host as a player runs the game.
/// </summary>
public class JobTests {
  /// <summary>
  /// Settings that put both store offers past their end. A game with no INTRO_TIME shows 10:00, and
  /// one with 597 shows 00:03, so 600 leaves the intro offer no time. QUAD_TIME 300 matches the
  /// 05:00 shown when the quad offer starts.
  /// </summary>
  private const string NO_OFFER = "i INTRO_TIME 600\ni QUAD_TIME 300\n";
  
  /// <summary>
  /// Level(10) gives the lines i L 10, i C 400 and f V 1; the puzzle then shows as 11, one higher
  /// than the level.
  /// </summary>
  private static string Level(int level, int coins = 400) {
    return "i L " + level + "\ni C " + coins + "\nf V 1\n";
  }
  
  [Fact]
  public void TitleShowsLogoButtonsAndCoinsWithTheIntroOfferRunning() {
    using (Play p = new Play()) {
      Assert.True(p.Shows("tex[0]") && p.Shows("style[0]") && p.Shows("style[1]") && p.Shows("style[3]"));
      Assert.True(p.Shows("\"400\"") && p.Shows("\"10:00\""));
      // The alpha read before the wait must be under a half and reach exactly 1 after 1.5 seconds,
      // so tex[5] fades in.
      float faded = p.Find("tex[5]").color.a;
      p.Wait(1.5f);
      Assert.True(p.Shows("\"09:59\""));
      Assert.True(faded < 0.5f && p.Find("tex[5]").color.a == 1f);
    }
  }
  
  [Fact]
  public void CreditsGrowFromTheInfoCornerAndShrinkOnAnyTap() {
    using (Play p = new Play()) {
      // The first recorded item with an empty name, drawn with neither text nor background, is
      // tapped; within 1.5 seconds the credits image must be 439 wide.
      p.Tap(p.Find("").rect);
      p.Wait(1.5f);
      Assert.Equal(439, p.Find("tex[4]").rect.width, 0);
      // A tap anywhere shrinks the credits, and one second later tex[4] is no longer drawn.
      p.Do("tap 240 300");
      p.Wait(1);
      Assert.False(p.Shows("tex[4]"));
    }
  }
  
  [Fact]
  public void TutorialStepsThroughItsImagesAndBack() {
    using (Play p = new Play()) {
      // Taps at 240, 400 step forward from images[0] to images[3], and Escape steps back one
      // image. Leaving past either end returns to the Title scene.
      p.Tap("style[1]");
      Assert.True(p.Shows("images[0]"));
      p.Do("tap 240 400");
      Assert.True(p.Shows("images[1]"));
      p.Do("key Escape");
      Assert.True(p.Shows("images[0]"));
      p.Do("key Escape");
      Assert.Equal("Title", Application.loadedLevelName);
      p.Tap("style[1]");
      p.Do("tap 240 400", "tap 240 400", "tap 240 400");
      Assert.True(p.Shows("images[3]"));
      p.Do("tap 240 400");
      Assert.Equal("Title", Application.loadedLevelName);
    }
  }
  
  [Fact]
  public void EscapeOnTitleQuitsUnlessTheStoreIsOpen() {
    using (Play p = new Play()) {
      // The first Escape only closes the open store, so the game must not quit until a second
      // Escape on the bare title.
      p.Tap("style[3]");
      p.Wait(1);
      p.Do("key Escape");
      Assert.False(Engine.quit);
      p.Wait(1);
      Assert.False(Store.IsOpen());
      p.Do("key Escape");
      Assert.True(Engine.quit);
      Assert.Contains("Quit", p.output);
    }
  }
  
  [Fact]
  public void PlayOpensTheCurrentLevelsChallenge() {
    using (Play p = new Play(Level(10))) {
      p.Tap("style[0]");
      Assert.Equal("Effects", Application.loadedLevelName);
      Assert.True(p.Shows("\"11\"") && p.Shows("\"Attraction\""));
      Assert.Equal("Trivia/Six Flags", p.Picture());
      string bank = SaveData.current.bank;
      Assert.Equal(14, bank.Length);
      // The bank is 14 letters that must hold each letter of SIXFLAGS at least as often as the
      // answer does, so both S's must be there.
      foreach (char c in "SIXFLAGS") { Assert.True(bank.Count(b => b == c) >= "SIXFLAGS".Count(b => b == c)); }
      // Eight style[4] items are drawn for the eight-letter answer, and three of them share the
      // first item's y.
      float[] rows = Engine.drawn.Where(d => d.what == "style[4]").Select(d => d.rect.y).ToArray();
      Assert.Equal(8, rows.Length);
      Assert.Equal(3, rows.Count(y => y == rows[0]));
    }
  }
  
  [Fact]
  public void PlayPastTheLastLevelOpensTheOfferWall() {
    // A level equal to Challenge.list.Length is one past the last challenge index.
    using (Play p = new Play(Level(Challenge.list.Length))) {
      p.Tap("style[0]");
      Assert.Equal("OfferWall", Application.loadedLevelName);
    }
  }
  
  [Fact]
  public void SpellingTheAnswerWinsAndCountsTheCoinsUp() {
    using (Play p = new Play(Level(0) + NO_OFFER)) {
      p.Tap("style[0]");
      // GOOGL leaves the guess one letter short; the final E completes GOOGLE.
      p.Spell("GOOGL");
      Assert.Equal("GOOGL", Play.Guess());
      p.Spell("E");
      p.Wait(8);
      // After 8 seconds the win shows 420, the 400 coins plus 20. SaveData.coins still holds 400
      // because only Continue cashes the win.
      Assert.True(p.Shows("\"GOOGLE\"") && p.Shows("\"420\""));
      Assert.Contains(Engine.drawn, d => d.what.StartsWith("Win/Win_"));
      Assert.Equal(400, SaveData.coins);
    }
  }
  
  [Fact]
  public void HintPaysForARightLetterAndOpensTheStoreWhenShort() {
    // With 60 coins the first hint leaves 10, so a hint costs 50. The second hint tap is 40 short
    // and opens the store instead.
    using (Play p = new Play(Level(0, 60) + NO_OFFER)) {
      p.Tap("style[0]");
      p.Tap("style[2]");
      Assert.Equal(10, SaveData.coins);
      // hiIds[0] is the index the hint filled, and the guess must hold GOOGLE's letter there.
      int at = SaveData.current.hiIds[0];
      Assert.Equal("GOOGLE"[at], Play.Guess()[at]);
      Assert.True(p.Shows("style[5]"));
      Assert.Equal(3, Store.offer);
      p.Tap("style[2]");
      p.Wait(1);
      Assert.True(Store.IsOpen() && p.Shows("\"You need coins! Want to buy more?\""));
    }
  }
  
  [Fact]
  public void BombClearsTheFillersOnceAndOpensTheStoreWhenShort() {
    using (Play p = new Play(Level(0) + NO_OFFER)) {
      p.Tap("style[0]");
      p.Tap("style[3]");
      // The bomb takes 200 of the 400 coins and draws six tex[11] items. Its style[3] button is
      // then no longer drawn, so it can be used once.
      Assert.Equal(200, SaveData.coins);
      Assert.Equal(6, Engine.drawn.Count(d => d.what == "tex[11]"));
      Assert.True(p.Shows("tex[10]") && !p.Shows("style[3]"));
    }
    // With 199 coins, one short of the bomb, the tap opens the store and the coins stay unchanged.
    using (Play p = new Play(Level(0, 199) + NO_OFFER)) {
      p.Tap("style[0]");
      p.Tap("style[3]");
      p.Wait(1);
      Assert.True(Store.IsOpen() && SaveData.coins == 199);
    }
  }
  
  [Fact]
  public void RevealDropsThePrizeAndAfterFourOffersASkip() {
    using (Play p = new Play(Level(0) + NO_OFFER)) {
      p.Tap("style[0]");
      Assert.True(p.Shows("tex[6]"));
      p.Reveal();
      Assert.Equal(1, SaveData.current.step);
      Assert.True(p.Shows("tex[5]"));
      // Five reveals in all leave step at 4. The last one opens the skip popup instead of moving
      // the step further.
      p.Reveal(4);
      p.Wait(1);
      Assert.Equal(4, SaveData.current.step);
      Assert.True(Popup.open && p.Shows("Popup/Title_Skip") && p.Shows("\"4\""));
    }
    // With SKIPS 0, the fifth reveal opens the skip store and no popup.
    using (Play p = new Play(Level(0) + NO_OFFER + "i SKIPS 0\n")) {
      p.Tap("style[0]");
      p.Reveal(5);
      Assert.True(SkipStore.open && !Popup.open);
    }
  }
  
  [Theory]
  [InlineData(0)] [InlineData(1)] [InlineData(2)] [InlineData(3)] [InlineData(4)]
  [InlineData(5)] [InlineData(6)] [InlineData(7)] [InlineData(8)] [InlineData(9)]
  public void EachEffectHidesThePictureUntilTheFourthReveal(int level) {
    // Each of the first ten levels must start not plain and be plain after four reveals and a
    // three-second wait.
    using (Play p = new Play(Level(level) + NO_OFFER)) {
      p.Tap("style[0]");
      p.Wait(1);
      Assert.False(Plain());
      for (int i = 0; i < 4; i++) {
        p.Reveal();
        p.Wait(1);
      }
      p.Wait(3);
      Assert.True(Plain());
    }
  }
  
  [Fact]
  public void SkipShowsTheAnswerForNoCoinsAndTheLastStartsTheSkipOffer() {
    // With one skip, YES on the popup spends it and shows GOOGLE with the coins still at 400.
    // Store.offer then moves to 2.
    using (Play p = new Play(Level(0) + NO_OFFER + "i SKIPS 1\n")) {
      p.Tap("style[0]");
      p.Reveal(5);
      p.Wait(1);
      p.Tap("YES");
      p.Wait(8);
      Assert.Equal(0, SaveData.skips);
      Assert.True(p.Shows("\"GOOGLE\"") && p.Shows("\"400\""));
      Assert.Contains(Engine.drawn, d => d.what.StartsWith("Skip/Skip_0"));
      Assert.Equal(2, Store.offer);
    }
  }
  
  [Fact]
  public void ContinueCashesTheCoinsAndOpensTheNextPuzzle() {
    // With DOUBLE_COINS set, Continue cashes 40, twice the 20 won at level 0, giving 440. Level 1
    // is then reached through the Redirect scene.
    using (Play p = new Play(Level(0) + NO_OFFER + "i DOUBLE_COINS 1\n")) {
      p.Tap("style[0]");
      p.Win();
      p.Tap("style[6]");
      p.Wait(1);
      Assert.Equal(440, SaveData.coins);
      Assert.Equal(1, SaveData.current.level);
      Assert.Contains("Loaded scene Redirect", p.output);
      Assert.Equal("Trivia/Walmart", p.Picture());
    }
  }
  
  [Fact]
  public void WinCalloutsOfferTheDoublerTheSaleAndNoAds() {
    // Three games pick three win callouts, and style[8] sends each to billing, which logs it
    // unpaid. With both offers ended it is the doubler, with the intro offer running it is the
    // intro, and at level 1 after a reveal it is noads.
    using (Play p = new Play(Level(0) + NO_OFFER)) {
      p.Tap("style[0]");
      p.Win();
      Assert.True(p.Shows("tex[13]"));
      p.Tap("style[8]");
      Assert.Contains("Billing: doubler not paid", p.output);
    }
    using (Play p = new Play(Level(0))) {
      p.Tap("style[0]");
      p.Win();
      Assert.True(p.Shows("tex[20]"));
      p.Tap("style[8]");
      Assert.Contains("Billing: intro not paid", p.output);
    }
    using (Play p = new Play(Level(1) + NO_OFFER)) {
      p.Tap("style[0]");
      p.Reveal();
      p.Win();
      Assert.True(p.Shows("tex[24]") && !p.Shows("tex[13]"));
      p.Tap("style[8]");
      Assert.Contains("Billing: noads not paid", p.output);
    }
  }
  
  [Fact]
  public void ShareBoardOpensEachSiteWithTheLevelCategoryAndAnswer() {
    using (Play p = new Play(Level(0) + NO_OFFER)) {
      p.Tap("style[0]");
      p.Tap("style[9]");
      p.Wait(1);
      // The sites are tapped in this order. So urls[0] is Google+, the first four carry lvl=0 as
      // it stands, and Tumblr's has it encoded as lvl%3d0. The last three together contain what
      // Encryption.Calculate gives for Google.
      foreach (string site in new[] { "Google", "Facebook", "Twitter", "Pinterest", "Tumblr", "Reddit" }) {
        p.Tap("Share/" + site);
      }
      string md5 = Encryption.Calculate("Google");
      string[] urls = p.Opened().ToArray();
      Assert.Equal(6, urls.Length);
      Assert.StartsWith("Opened URL https://plus.google.com/", urls[0]);
      Assert.All(urls.Take(4), u => Assert.Contains("lvl=0", u));
      Assert.Contains("lvl%3d0", urls[4]);
      Assert.Contains(md5, urls[3] + urls[4] + urls[5]);
      Assert.Contains("category%20is%20Online", urls[5]);
      p.Tap("Store/No");
      p.Wait(1);
      Assert.False(Sharer.open || p.Shows("Share/Title"));
    }
  }
  
  [Fact]
  public void StoreShowsItsGoodsAndSendsPurchasesToBilling() {
    using (Play p = new Play()) {
      p.Tap("style[3]");
      p.Wait(1);
      foreach (string t in new[] { "Offer_Intro", "400", "1200", "4000", "10000", "Doubler", "Board", "No" }) {
        // The good's name is the assertion message when one is missing.
        Assert.True(p.Shows("Store/" + t), t);
      }
      p.Tap("Store/400");
      p.Tap("Store/Doubler");
      p.Tap("Store/Offer_Intro");
      Assert.Equal(new[] { "Billing: small not paid", "Billing: doubler not paid", "Billing: intro not paid" },
        p.output.FindAll(l => l.StartsWith("Billing")));
      // Unpaid purchases change nothing: the coins stay 400 and the multiplier stays 1.
      Assert.True(SaveData.coins == 400 && SaveData.multi == 1);
      p.Tap("Store/Board");
      Assert.Single(p.Opened());
      p.Tap("Store/No");
      p.Wait(1);
      Assert.False(Store.IsOpen());
    }
    // With QUADRUPLE_COINS set, the Quadrupler item is drawn with a red of 0.6, checked to three
    // places, and one of three ad items is drawn.
    using (Play p = new Play(NO_OFFER + "i QUADRUPLE_COINS 1\n")) {
      p.Tap("style[2]");
      p.Wait(1);
      Assert.Equal(0.6f, p.Find("Store/Quadrupler").color.r, 3);
      Assert.True(p.Shows("Store/Ad_Animals") || p.Shows("Store/Ad_FX") || p.Shows("Store/NoAds"));
    }
  }
  
  [Fact]
  public void SkipStoreSellsSkipsAndSixteenOnSale() {
    using (Play p = new Play(Level(0) + NO_OFFER + "i SKIPS 0\n")) {
      p.Tap("style[0]");
      p.Reveal(5);
      p.Wait(1);
      // Without SKIP_TIME the store offers 4 and 12 skips but not 16; with SKIP_TIME 0 the 16 pack
      // shows with its sale tag and a 01:58 timer.
      Assert.True(p.Shows("Store/Skip/BUY4") && p.Shows("Store/Skip/BUY12") && !p.Shows("Store/Skip/BUY16"));
      p.Tap("Store/Skip/BUY12");
      Assert.Contains("Billing: skips12 not paid", p.output);
      p.Tap("Store/No");
      p.Wait(1);
      Assert.False(SkipStore.open || p.Shows("Store/Skip/Text"));
    }
    using (Play p = new Play(Level(0) + NO_OFFER + "i SKIPS 0\ni SKIP_TIME 0\n")) {
      p.Tap("style[0]");
      p.Reveal(5);
      p.Wait(1);
      Assert.True(p.Shows("Store/Skip/BUY16") && p.Shows("Store/Skip/Sale") && p.Shows("\"01:58\""));
    }
  }
  
  [Fact]
  public void TheIntroOfferCountsDownAcrossRestartsThenTheQuadOfferFollows() {
    // INTRO_TIME 597 leaves three seconds. The countdown keeps its place through Restart, showing
    // 00:02 after one second, then runs out and moves to offer 4. The next start moves to offer 1
    // with the five-minute quad offer.
    using (Play p = new Play("i INTRO_TIME 597\n")) {
      Assert.True(p.Shows("\"00:03\""));
      p.Wait(1);
      p.Restart();
      Assert.True(p.Shows("\"00:02\""));
      p.Wait(3);
      Assert.Equal(4, Store.offer);
      Assert.True(p.Shows("style[2]") && !p.Shows("tex[5]"));
      p.Restart();
      Assert.Equal(1, Store.offer);
      Assert.True(p.Shows("\"05:00\""));
    }
  }
  
  [Fact]
  public void FourCleanWinsBeyondLevelTenAskForARating() {
    using (Play p = new Play(Level(11) + NO_OFFER)) {
      p.Tap("style[0]");
      for (int i = 0; i < 4; i++) {
        Assert.False(Popup.open);
        // Reveal(i % 2) alternates zero and one reveal. The rating popup must stay shut before
        // each of the four wins at level 11 and up, and open after the fourth.
        p.Reveal(i % 2);
        p.Win();
        p.Tap("style[6]");
        p.Wait(1);
      }
      Assert.True(Popup.open && p.Shows("Popup/Title_Rate"));
      // YES must set rated both in SaveData and under the RATED key, and open exactly one URL.
      p.Tap("YES");
      Assert.True(SaveData.rated && PlayerPrefs.HasKey("RATED"));
      Assert.Single(p.Opened());
    }
  }
  
  [Fact]
  public void OfferWallOpensItsAdsAndStartsOver() {
    using (Play p = new Play(Level(Challenge.list.Length))) {
      p.Tap("style[0]");
      p.Wait(3);
      // The first two recorded buttons are passed over and the rest are tapped in drawing order.
      // This must open the ad URLs of indexes 0, 1, 4 and 3, in that order.
      foreach (Engine.Drawn ad in Engine.drawn.FindAll(d => d.kind == "button").Skip(2)) { p.Tap(ad.rect); }
      Assert.Equal(new[] { 0, 1, 4, 3 }.Select(i => "Opened URL " + Advertisement.GetUrl(i)), p.Opened());
      // tex[6] and then YES start over at level 0 on the title; in the second game tex[4] alone
      // leads back to the title.
      p.Tap("tex[6]");
      p.Wait(1);
      p.Tap("YES");
      Assert.Equal("Title", Application.loadedLevelName);
      Assert.Equal(0, SaveData.current.level);
    }
    using (Play p = new Play(Level(Challenge.list.Length))) {
      p.Tap("style[0]");
      p.Wait(3);
      p.Tap("tex[4]");
      Assert.Equal("Title", Application.loadedLevelName);
    }
  }
  
  [Fact]
  public void EveryNinthLevelShowsTheAdSceneWhichOpensItsUrlAndMovesOn() {
    // Level 8 is the ninth level. With AD 4, the Download button appears only after four seconds
    // and opens the URL of ad 4, then Continue stores AD as 5 and goes on to Effects.
    using (Play p = new Play(Level(8) + NO_OFFER + "i AD 4\n")) {
      p.Tap("style[0]");
      p.Win();
      p.Tap("style[6]");
      p.Wait(1);
      Assert.Equal("Advertisement", Application.loadedLevelName);
      Assert.False(p.Shows("Ad/Download"));
      p.Wait(4);
      p.Tap("Ad/Download");
      Assert.NotEmpty(p.Opened());
      Assert.All(p.Opened(), u => Assert.Equal("Opened URL " + Advertisement.GetUrl(4), u));
      p.Tap("Continue");
      Assert.Equal(5, PlayerPrefs.GetInt("AD"));
      Assert.Equal("Effects", Application.loadedLevelName);
    }
  }
  
  [Fact]
  public void AStartedPuzzleResumesAfterARestart() {
    using (Play p = new Play(Level(0) + NO_OFFER)) {
      p.Tap("style[0]");
      p.Tap("style[2]");
      p.Tap("style[3]");
      p.Reveal();
      // After a hint (50) and the bomb (200) the 400 coins are 150. The bank and the guess must
      // come back unchanged after Restart.
      string bank = SaveData.current.bank, guess = Play.Guess();
      p.Restart();
      p.Tap("style[0]");
      Assert.True(SaveData.coins == 150 && SaveData.current.bank == bank && Play.Guess() == guess);
      Assert.True(p.Shows("style[5]") && p.Shows("tex[10]") && p.Shows("tex[5]"));
    }
    using (Play p = new Play(Level(2) + NO_OFFER)) {
      p.Tap("style[0]");
      // After four reveals at level 2 and a restart, the effect must come back already plain.
      p.Reveal(4);
      p.Restart();
      p.Tap("style[0]");
      p.Wait(3);
      Assert.True(Plain());
    }
  }
  
  [Fact]
  public void EscapeInAPuzzleClosesTheOverlayElseGoesHome() {
    using (Play p = new Play(Level(0) + NO_OFFER)) {
      p.Tap("style[0]");
      p.Tap("style[9]");
      p.Wait(1);
      p.Do("key Escape");
      Assert.False(Sharer.open);
      // The second button drawn with no name opens the store. Escape then closes it and stays in
      // Effects, and only a further Escape goes to Title.
      p.Tap(Engine.drawn.FindAll(d => d.kind == "button" && d.what == "")[1].rect);
      p.Wait(1);
      p.Do("key Escape");
      p.Wait(1);
      Assert.False(Store.IsOpen());
      Assert.Equal("Effects", Application.loadedLevelName);
      p.Do("key Escape");
      Assert.Equal("Title", Application.loadedLevelName);
    }
  }
  
  [Fact]
  public void SpyLogsFinishedLevelsWithHintsAndBombAcrossRestarts() {
    // 1000 coins pay for a hint at level 0 and the bomb at level 1. A right-click on the third
    // puzzle must show both finished levels with Hinted 1 times and Used Bomb, and show them again
    // after Restart.
    using (Play p = new Play(Level(0, 1000) + NO_OFFER)) {
      p.Tap("style[0]");
      p.Tap("style[2]");
      p.Win();
      p.Tap("style[6]");
      p.Wait(1);
      p.Tap("style[3]");
      p.Win();
      p.Tap("style[6]");
      p.Wait(1);
      p.Tap("style[0]");
      Assert.False(p.Shows("\"Used Bomb\""));
      p.Do("rclick 240 400");
      Assert.True(p.Shows("\"Hinted 1 times\"") && p.Shows("\"Used Bomb\""));
      Assert.Equal(2, Engine.drawn.Count(d => d.what.StartsWith("\"Finished ")));
      p.Restart();
      p.Do("rclick 240 400");
      Assert.True(p.Shows("\"Hinted 1 times\"") && p.Shows("\"Used Bomb\""));
    }
  }
  
  [Fact]
  public void ResumingSetsTheAdServiceUpAgain() {
    using (Play p = new Play()) {
      // Pausing and resuming must log a second Chartboost set-up on top of the one at start.
      p.Do("pause");
      Assert.Equal(2, p.output.Count(l => l == "Chartboost: set up"));
    }
  }
  
  /// <summary>
  /// Whether the effect of the level shows the picture plain.
  /// </summary>
  private static bool Plain() {
    // Takes the Main script and its private planes array, then judges plainness by the current
    // challenge's effect.
    Main main = Play.Effects();
    GameObject[] planes = Play.Private<GameObject[]>(main, "planes");
    switch (Challenge.current.fx) {
      case FX.FISHEYE:
        Fisheye f = main.GetComponent<Fisheye>();
        return !f.enabled && f.strengthX == 0 && f.strengthY == 0;
      case FX.VORTEX: return !main.GetComponent<VortexEffect>().enabled && main.GetComponent<VortexEffect>().angle == 0;
      case FX.TWIRL: return !main.GetComponent<TwirlEffect>().enabled && main.GetComponent<TwirlEffect>().angle == 0;
      // Closeup counts as plain once the plane is back at this exact scale.
      case FX.CLOSEUP: return main.plane.transform.localScale == new Vector3(1.6472392f, 1, 1);
      case FX.MAGNIFY: return main.common_v2 == Vector2.zero && main.common_v2b == Vector2.one;
      // Wiggle counts as plain when common_f7 is 0 and the plane's shader is Unlit/Texture again.
      case FX.WIGGLE: return main.common_f7 == 0 && main.plane.GetComponent<Renderer>().material.shader.name == "Unlit/Texture";
      case FX.STRIPES: return planes.All(g => g.transform.position.x == 0);
      case FX.BILLBOARD:
        Quaternion plain = Quaternion.Euler(90, 180, 0);
        // Only x and z of each rotation are compared with the plain one; y and w are not checked.
        return planes.All(g => g.transform.rotation.x == plain.x && g.transform.rotation.z == plain.z);
      default:
        Vector3[] proper = Play.Private<Vector3[]>(main, "proper_positions");
        // The Vector2 casts drop z, so only each plane's x and y must equal its proper position,
        // compared exactly.
        return Enumerable.Range(0, planes.Length).All(k => (Vector2) planes[k].transform.position == (Vector2) proper[k]);
    }
  }
}
