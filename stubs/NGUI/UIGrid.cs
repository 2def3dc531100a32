// Stand-in for NGUI's UIGrid (NGUI plug-in), for running the game's scripts outside Unity.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public delegate void OnReposition();

    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public int maxPerLine;
    public bool repositionNow;
    public OnReposition onReposition;

    void Update()
    {
        if (repositionNow)
        {
            repositionNow = false;
            Reposition();
        }
    }

    public void ForceReposition()
    {
        Reposition();
    }

    /// <summary>
    /// This stub lays children out in rows only, in child order; NGUI's UIGrid can also arrange
    /// them vertically and sort them first.
    /// </summary>
    public void Reposition()
    {
        int i = 0;
        for (int c = 0; c < transform.childCount; c++)
        {
            Transform t = transform.GetChild(c);
            if (t.gameObject.activeSelf)
            {
                int x = maxPerLine > 0 ? i % maxPerLine : i;
                int y = maxPerLine > 0 ? i / maxPerLine : 0;
                t.localPosition = new Vector3(x * cellWidth, -y * cellHeight, t.localPosition.z);
                i++;
            }
        }
        if (onReposition != null)
        {
            onReposition();
        }
    }
}
