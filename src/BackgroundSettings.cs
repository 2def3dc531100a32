/*
 * Scene singleton that shows one background object and hides the rest. The static instance is
 * whichever object ran Awake last, and it is null before any has.
 */
using System.Collections.Generic;
using UnityEngine;

public class BackgroundSettings : MonoBehaviour
{
    static BackgroundSettings instance;

    public List<GameObject> backgrounds = new List<GameObject>();

    public static BackgroundSettings GetInstance()
    {
        return instance;
    }

    void Awake()
    {
        instance = this;
    }

    public void SetBackground(BackgroundKind kind)
    {
        for (int i = 0; i < backgrounds.Count; i++)
        {
            if (backgrounds[i] != null)
            {
                // Only the slot whose index equals the kind's number stays active; Default (0)
                // shows backgrounds[0]. Null slots are skipped.
                backgrounds[i].SetActive(i == (int)kind);
            }
        }
    }
}
