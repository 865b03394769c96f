/*
 * Named integer codes 0 through 9 for ten effect kinds, so callers compare against constants
 * rather than bare numbers.
 */
using UnityEngine;

public class FX
{
    public const int FISHEYE = 0;
    public const int VORTEX = 1;
    public const int SPRITEMAP = 2;
    public const int SCATTER = 3;
    public const int CLOSEUP = 4;
    public const int STRIPES = 5;
    public const int MAGNIFY = 6;
    public const int WIGGLE = 7;
    public const int TWIRL = 8;
    public const int BILLBOARD = 9;
}
