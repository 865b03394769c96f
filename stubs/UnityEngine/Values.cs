// A plain stand-in for Unity's engine (UnityEngine): its value types, with the members the
// game's scripts call, each doing its work for real.
using System;

namespace UnityEngine {
  public struct Vector2 {
    public float x, y;
    
    public Vector2(float x, float y) { this.x = x; this.y = y; }
    
    public static Vector2 zero { get { return new Vector2(0, 0); } }
    public static Vector2 one { get { return new Vector2(1, 1); } }
    
    public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
    public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
    public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
    public static Vector2 operator *(float d, Vector2 a) { return a * d; }
    public static Vector2 operator /(Vector2 a, float d) { return new Vector2(a.x / d, a.y / d); }
    /// <summary>
    /// An exact float comparison in this stub, unlike Unity, whose vector == treats nearly equal
    /// vectors as equal; Vector3's == below differs in the same way.
    /// </summary>
    public static bool operator ==(Vector2 a, Vector2 b) { return a.x == b.x && a.y == b.y; }
    public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }
    public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
    public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
    
    public override bool Equals(object other) { return other is Vector2 && this == (Vector2) other; }
    public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2); }
    /// <summary>
    /// Prints the floats in their default format, unlike Unity, which rounds each one to a fixed
    /// number of decimals.
    /// </summary>
    public override string ToString() { return "(" + x + ", " + y + ")"; }
  }
  
  public struct Vector3 {
    public float x, y, z;
    
    public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
    
    public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
    public static Vector3 one { get { return new Vector3(1, 1, 1); } }
    
    public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
    public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
    public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
    public static Vector3 operator *(float d, Vector3 a) { return a * d; }
    public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
    public static bool operator ==(Vector3 a, Vector3 b) { return a.x == b.x && a.y == b.y && a.z == b.z; }
    public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
    
    public override bool Equals(object other) { return other is Vector3 && this == (Vector3) other; }
    public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2); }
    public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
  }
  
  /// <summary>
  /// A rotation. Euler angles are in degrees and apply as Unity's do: z first, then x, then y.
  /// </summary>
  public struct Quaternion {
    public float x, y, z, w;
    
    public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    
    public static Quaternion Euler(float x, float y, float z) {
      return Axis(0, 1, 0, y) * Axis(1, 0, 0, x) * Axis(0, 0, 1, z);
    }
    
    public static Quaternion Euler(Vector3 euler) { return Euler(euler.x, euler.y, euler.z); }
    
    public static Quaternion operator *(Quaternion a, Quaternion b) {
      return new Quaternion(
        a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
        a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
        a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
        a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
    }
    
    public Vector3 eulerAngles {
      get {
        // Read off the rotation matrix; at x = +-90 degrees only y - z is known, so z is 0.
        float m12 = 2 * (y * z - w * x);
        float ax = (float) Math.Asin(Math.Max(-1f, Math.Min(1f, -m12)));
        float ay, az;
        if (Math.Abs(m12) < 0.9999f) {
          ay = (float) Math.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y));
          az = (float) Math.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z));
        }
        else {
          ay = (float) Math.Atan2(-2 * (x * z - w * y), 1 - 2 * (y * y + z * z));
          az = 0;
        }
        return new Vector3(Degrees(ax), Degrees(ay), Degrees(az));
      }
    }
    
    private static Quaternion Axis(float ax, float ay, float az, float degrees) {
      double half = degrees * Math.PI / 360.0;
      float s = (float) Math.Sin(half);
      return new Quaternion(ax * s, ay * s, az * s, (float) Math.Cos(half));
    }
    
    private static float Degrees(float radians) {
      float d = (float) (radians * 180.0 / Math.PI) % 360f;
      return d < 0 ? d + 360f : d;
    }
  }
  
  /// <summary>
  /// The GUI matrix: a 2D affine map kept in Unity's 4x4 shape (z and w pass through).
  /// </summary>
  public struct Matrix4x4 {
    public float m00, m01, m03, m10, m11, m13;
    
    public static Matrix4x4 identity { get { return new Matrix4x4 { m00 = 1, m11 = 1 }; } }
    
    public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b) {
      return new Matrix4x4 {
        m00 = a.m00 * b.m00 + a.m01 * b.m10, m01 = a.m00 * b.m01 + a.m01 * b.m11,
        m03 = a.m00 * b.m03 + a.m01 * b.m13 + a.m03,
        m10 = a.m10 * b.m00 + a.m11 * b.m10, m11 = a.m10 * b.m01 + a.m11 * b.m11,
        m13 = a.m10 * b.m03 + a.m11 * b.m13 + a.m13
      };
    }
    
    public Vector3 MultiplyPoint(Vector3 p) {
      return new Vector3(m00 * p.x + m01 * p.y + m03, m10 * p.x + m11 * p.y + m13, p.z);
    }
  }
  
  public struct Rect {
    public float x, y, width, height;
    
    public Rect(float x, float y, float width, float height) {
      this.x = x; this.y = y; this.width = width; this.height = height;
    }
    
    public bool Contains(Vector2 point) {
      return point.x >= x && point.x < x + width && point.y >= y && point.y < y + height;
    }
    
    public override string ToString() {
      // Prints whole numbers without labels, unlike Unity, which prints x:, y:, width: and height:
      // with two decimals.
      return string.Format("({0:0}, {1:0}, {2:0}, {3:0})", x, y, width, height);
    }
  }
  
  public struct Color {
    public float r, g, b, a;
    
    public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
    
    public override string ToString() { return string.Format("({0:0.00}, {1:0.00}, {2:0.00}, {3:0.00})", r, g, b, a); }
  }
  
  public struct Color32 {
    public byte r, g, b, a;
    
    public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    
    public static implicit operator Color(Color32 c) { return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }
  }
  
  public struct Mathf {
    public static int Max(int a, int b) { return Math.Max(a, b); }
    public static int Min(int a, int b) { return Math.Min(a, b); }
    public static float Min(float a, float b) { return Math.Min(a, b); }
    public static float Round(float f) { return (float) Math.Round(f, MidpointRounding.ToEven); }
  }
  
  public static class Random {
    private static System.Random generator = new System.Random();
    
    /// <summary>max is left out.</summary>
    public static int Range(int min, int max) { return max <= min ? min : generator.Next(min, max); }
    
    /// <summary>max is included.</summary>
    public static float Range(float min, float max) { return min + generator.Next(0, (1 << 24) + 1) / (float) (1 << 24) * (max - min); }
  }
  
  public class RectOffset {
    public int left, right, top, bottom;
    
    public RectOffset() { }
    public RectOffset(int left, int right, int top, int bottom) {
      this.left = left; this.right = right; this.top = top; this.bottom = bottom;
    }
  }
  
  public enum TextAnchor { UpperLeft, UpperCenter, MiddleLeft, MiddleCenter, MiddleRight }
  
  public enum ScaleMode { StretchToFill, ScaleToFit }
  
  public enum KeyCode { None = 0, Escape = 27 }
  
  public enum EventType { MouseDown, MouseUp, KeyDown, Repaint, Layout, Used }
}
