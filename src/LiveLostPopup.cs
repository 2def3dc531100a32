// Board: the popup shown when a level is lost (a life lost, retry).
using System;

public class LiveLostPopup : IngamePopup
{
    public static void ShowPopup(LostCondition lostCondition, Action closeButtonAction)
    {
        throw new NotImplementedException("board");
    }
}
