// Stands in for the Chartboost ad SDK. A plain stand-in: it shows no ad, it only prints what it
// would do and closes a shown interstitial at once. The SDK's enums stay in src/ChartboostSDK.
using System;
using System.Collections.Generic;

using UnityEngine;

namespace ChartboostSDK {
  public class CBLocation {
    public static readonly CBLocation LevelComplete = new CBLocation("Level Complete");

    private string name;

    private CBLocation(string name) {
      this.name = name;
    }

    public override string ToString() {
      return name;
    }
  }

  public static class Chartboost {
    // Never raised: nobody clicks the stand-in's ads.
#pragma warning disable CS0067
    public static event Action<CBLocation> didClickInterstitial;
#pragma warning restore CS0067
    public static event Action<CBLocation> didCloseInterstitial;

    /// <summary>
    /// Locations with an interstitial ready to show.
    /// </summary>
    private static HashSet<CBLocation> cached = new HashSet<CBLocation>();

    public static void Create() {
      Debug.Log("Chartboost: set up");
    }

    public static void cacheInterstitial(CBLocation location) {
      cached.Add(location);
      Debug.Log("Chartboost: interstitial ready for " + location);
    }

    public static bool hasInterstitial(CBLocation location) {
      return cached.Contains(location);
    }

    /// <summary>
    /// Uses up the ready interstitial and closes it at once.
    /// </summary>
    public static void showInterstitial(CBLocation location) {
      cached.Remove(location);
      Debug.Log("Chartboost: interstitial shown for " + location);
      didCloseInterstitial?.Invoke(location);
    }
  }
}
