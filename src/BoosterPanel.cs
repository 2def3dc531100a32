// Board: the panel of booster buttons in a level.
using System;
using UnityEngine;

public class BoosterPanel : MonoBehaviour
{
    public static void UpdateBoosterButtons()
    {
        throw new NotImplementedException("board");
    }

    public static void UpdateBoosterButton(SpellKind spellKind)
    {
        throw new NotImplementedException("board");
    }

    public static void EnableAllButtons()
    {
        throw new NotImplementedException("board");
    }

    public static void DisableAllButtons()
    {
        throw new NotImplementedException("board");
    }

    public static void ClearHighlightForAllButtons()
    {
        throw new NotImplementedException("board");
    }

    public static void SetBoosterActiveState(SpellKind spellKind, bool active)
    {
        throw new NotImplementedException("board");
    }
}
