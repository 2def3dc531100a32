// Board: the popup to use or buy a booster.
using System;

public class SpellPopup : IngamePopup
{
    public static void ShowPopup(SpellKind spellKind, Action onClose, bool a, bool b, bool c, bool onlyUse = false, bool showFinger = false, bool buySpell = false)
    {
        throw new NotImplementedException("board");
    }
}
