// Stand-in for NGUI's UIProgressBar, UIScrollBar and UIToggle (NGUI plug-in), for running the game's scripts outside Unity.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
    public static UIProgressBar current;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    float val = 1f;

    public float value
    {
        get { return val; }
        set
        {
            float v = Math.Clamp(value, 0f, 1f);
            if (v != val)
            {
                val = v;
                UIProgressBar prev = current;
                current = this;
                EventDelegate.Execute(onChange);
                current = prev;
            }
        }
    }
}

public class UIScrollBar : UIProgressBar
{
    public float barSize = 1f;
}

public class UIToggle : MonoBehaviour
{
    public static UIToggle current;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    bool val;

    public bool value
    {
        get { return val; }
        set
        {
            // Each toggle flips alone here; NGUI's UIToggle with a group also turns off the
            // group's other toggles.
            if (value != val)
            {
                val = value;
                UIToggle prev = current;
                current = this;
                EventDelegate.Execute(onChange);
                current = prev;
            }
        }
    }

    void OnClick()
    {
        if (enabled)
        {
            value = !value;
        }
    }
}
