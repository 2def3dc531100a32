// Board: a number shown on a board object (lives of a moving jelly).
using System;
using UnityEngine;

public class TextLabel : MonoBehaviour
{
    public void SetText(int value)
    {
        throw new NotImplementedException("board");
    }

    public void Disable()
    {
        gameObject.SetActive(false);
    }
}
