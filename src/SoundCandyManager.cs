// Board: the sounds of particular candy kinds and colours.
using System;
using UnityEngine;

public class SoundCandyManager : MonoBehaviour
{
    public static SoundCandyManager instance;

    void Awake()
    {
        instance = this;
    }

    public bool PlayOnKill(ItemKind itemKind, ColorKind colorKind)
    {
        throw new NotImplementedException("board");
    }

    public void PlayOnChange(ItemKind itemKind, ColorKind colorKind)
    {
        throw new NotImplementedException("board");
    }
}
