// Stand-in for NGUI, which no registry serves: the widgets, button and progress bar that the game's
// scripts use, holding their values with nothing drawn, and NGUITools.AddChild, which clones a
// prefab under a parent.
using UnityEngine;

public static class NGUITools
{
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        var child = PlayerLoop.Clone(prefab);
        child.transform.parent = parent.transform;
        return child;
    }
}

public class UIWidget : MonoBehaviour
{
    public float alpha = 1f;
    public int width = 100;
    public int height = 100;
    public Color color = Color.white;
}

public class UIBasicSprite : UIWidget
{
    public enum Flip
    {
        Nothing,
        Horizontally
    }

    public Flip flip;
}

public class UISprite : UIBasicSprite
{
    public string spriteName;
}

public class UILabel : UIWidget
{
    public string text = string.Empty;
}

public class UIButton : MonoBehaviour
{
    public bool isEnabled = true;
}

public class UIProgressBar : MonoBehaviour
{
    public float value = 1f;
}
