// Board: the popup telling the mission of a level before it starts.
using System;

public class MissionPopup : IngamePopup
{
    public static void ShowPopup(LevelConfig level, Action onClose)
    {
        throw new NotImplementedException("board");
    }
}
