// Stands in for the camera image effects Fisheye, VortexEffect and TwirlEffect. A plain stand-in:
// each only holds its values; nothing renders.
using UnityEngine;

public class Fisheye : MonoBehaviour {
  public float strengthX, strengthY;
  public Shader fishEyeShader;

  /// <summary>
  /// Reached by SendMessage("Disable") from Main.
  /// </summary>
  private void Disable() {
    enabled = false;
  }
}

public class VortexEffect : MonoBehaviour {
  public Vector2 radius;
  public float angle;
  public Shader shader;
}

public class TwirlEffect : MonoBehaviour {
  public Vector2 radius;
  public float angle;
  public Shader shader;
}
