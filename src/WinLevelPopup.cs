// Board: the popup shown when a level is won (stars, score, next).
using System;

public class WinLevelPopup : IngamePopup
{
    public static void ShowPopup(Action onClose)
    {
        throw new NotImplementedException("board");
    }
}
