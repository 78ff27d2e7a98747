using UnityEngine.UI;

/// <summary>
/// Plain holder of a star's index, image and two sprites.
/// </summary>
public class Star : UnityEngine.MonoBehaviour {
    public int Index;
    public Image StarImage;
    public UnityEngine.Sprite EmptyStar;
    public UnityEngine.Sprite FullStar;
}
