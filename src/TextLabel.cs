// A number shown on a board object (lives of a moving jelly or a bomb).
using UnityEngine;

public class TextLabel : MonoBehaviour
{
    public string text;

    public void SetText(int value)
    {
        text = value.ToString();
    }

    public void Disable()
    {
        // Hides the whole GameObject, not just the text.
        gameObject.SetActive(false);
    }
}
