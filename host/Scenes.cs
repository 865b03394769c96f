using UnityEngine;

/// <summary>
/// The game's six scenes in build order, each with its objects and inspector fields; the
/// inspector's textures are blank ones named by field and index.
/// </summary>
public static class Scenes {
  public static void Register() {
    Engine.AddScene("Title", Title);
    Engine.AddScene("Effects", Effects);
    Engine.AddScene("Redirect", Redirect);
    Engine.AddScene("Tutorial", Tutorial);
    Engine.AddScene("OfferWall", OfferWall);
    Engine.AddScene("Advertisement", Advertisement);
  }
  
  private static void Title() {
    Title title = new GameObject("Title").AddComponent<Title>();
    title.tex = Textures("tex", 6);
    title.style = Styles(4);
  }
  
  private static void Effects() {
    GameObject plane = new GameObject("Plane");
    plane.AddComponent<MeshRenderer>();
    plane.transform.localScale = new Vector3(1.6472392f, 1, 1);
    
    GameObject camera = new GameObject("Effects Camera");
    camera.AddComponent<Camera>();
    Main main = camera.AddComponent<Main>();
    main.plane = plane;
    main.rt = new RenderTexture { name = "rt" };
    main.style = Styles(11);
    main.tex = Textures("tex", 25);
  }
  
  private static void Redirect() {
    new GameObject("Redirect").AddComponent<KickToNextPuzzle>();
  }
  
  private static void Tutorial() {
    new GameObject("Tutorial").AddComponent<Tutorial>().images = Textures("images", 4);
  }
  
  private static void OfferWall() {
    new GameObject("OfferWall").AddComponent<OfferWall>().tex = Textures("tex", 16);
  }
  
  private static void Advertisement() {
    new GameObject("Advertisement").AddComponent<Advertisement>();
  }
  
  private static Texture2D[] Textures(string field, int count) {
    Texture2D[] tex = new Texture2D[count];
    for (int i = 0; i < count; i++) {
      tex[i] = new Texture2D { name = field + "[" + i + "]" };
    }
    return tex;
  }
  
  private static GUIStyle[] Styles(int count) {
    GUIStyle[] style = new GUIStyle[count];
    for (int i = 0; i < count; i++) {
      style[i] = new GUIStyle();
      style[i].normal.background = new Texture2D { name = "style[" + i + "]" };
      style[i].active.background = new Texture2D { name = "style[" + i + "].active" };
    }
    return style;
  }
}
