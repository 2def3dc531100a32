// Stand-in for NGUI's widgets UILabel, UISprite, UITexture and UITooltip (NGUI plug-in), for running the game's scripts outside Unity.
using UnityEngine;

public class UILabel : MonoBehaviour
{
    public string text = "";
}

public class UISprite : MonoBehaviour
{
    public string spriteName;
    public Color color = Color.white;

    public void MakePixelPerfect()
    {
        // No atlas here: a sprite has no pixel size to take.
    }
}

public class UITexture : MonoBehaviour
{
    public Texture mainTexture;
}

public static class UITooltip
{
    public static string shown;

    public static void Show(string text)
    {
        shown = text;
    }
}
