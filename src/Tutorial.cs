/*
 * Shows tutorial images one at a time: a click steps forward, Escape steps back, and stepping past
 * either end loads the Title scene. The image height is the longer screen side minus the banner,
 * centered horizontally.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour {
  public Texture2D[] images;
  
  private Rect rect;
  private int idx;
  
  private void Start() {
    float h = (Screen.height > Screen.width)
      ? Screen.height
      : Screen.width;
    
    h -= Store.BannerOffset();
    
    float w = h * 0.8181818f;
    rect = new Rect((Screen.width - w) * 0.5f, 0, w, h);
    idx = 0;
  }
  
  private void Update() {
    if (Input.GetMouseButtonDown(0)) {
      if (idx == images.Length - 1) {
        Application.LoadLevel("Title");
      } else {
        ++idx;
      }
    }
    
    if (Input.GetKeyDown(KeyCode.Escape)) {
      if (idx == 0) {
        Application.LoadLevel("Title");
      } else {
        --idx;
      }
    }
  }
  
  private void OnGUI() {
    GUI.DrawTexture(rect, images[idx]);
  }
}
