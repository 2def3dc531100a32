// Board: the scores given for board events and the actions of a scoring streak.
using System;
using System.Collections.Generic;

public static class ScoresSetup
{
    public class ScoreAction
    {
        public int NeededScores;
        public Action action;
    }

    public static int movingJellyKill = 500;
    public static List<ScoreAction> ScoreActions = new List<ScoreAction>();
}
