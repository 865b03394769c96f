/*
 * Numbers the store offer kinds; Title compares Store.offer with EANI to choose its coin button
 * layout.
 */
using UnityEngine;

// offer
public static class OFF {
  public const int INTR = 0;
  public const int QUAD = 1;
  public const int SK16 = 2;
  public const int C400 = 3;
  public const int EANI = 4;
  public const int EIFX = 5;
  public const int NOAD = 6;
}
