/// <summary>
/// Names mode index 0 and pairs each mode index with a path prefix string.
/// </summary>
public class MODE {
  #region consts
  public const int REGULAR = 0;
  #endregion
  
  public static readonly string[] prefix = {
    "Trivia/"
  };
}
