// The scores given for board events and the actions of a scoring streak.
using System;
using System.Collections.Generic;

public static class ScoresSetup
{
    public class ScoreAction
    {
        public int NeededScores;
        public Action action;
    }

    /// <summary>
    /// These are mutable statics shared game-wide, so changing one affects every later score for
    /// that event.
    /// </summary>
    public static int candy = 20;
    public static int jelly = 100;
    public static int creme = 50;
    public static int chocolate = 50;
    public static int cake = 500;
    public static int gold = 1000;
    public static int harvest = 1000;
    public static int movingJellyKill = 500;
    public static List<ScoreAction> ScoreActions = new List<ScoreAction>();
}
