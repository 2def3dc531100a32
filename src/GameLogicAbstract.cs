// The base of GameLogic, the state of the level being played (moves, time, score, pause, boosters).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class GameLogicAbstract : MonoBehaviour
{
    public bool dev;
    public bool test;
    internal bool gameStarted;
    internal bool gameEnded;
    internal bool gameFinished;
    internal pint score;
    internal int moves;
    internal pint MoveLimit;
    internal pfloat TimeLimit;
    internal pfloat passedTime;
    internal int startingRubies;
    /// <summary>
    /// Counts of each booster used this level, sent with a campaign win report.
    /// </summary>
    private readonly Dictionary<SpellKind, int> usedBoosters = new Dictionary<SpellKind, int>();

    internal int LeftMoves
    {
        // Clamped at zero: with MoveLimit 20 and 23 moves made it gives 0, not -3.
        get { return Mathf.Max(0, MoveLimit - moves); }
    }

    internal int TimeLeft
    {
        // Truncated to whole seconds and clamped at zero: TimeLimit 60 with 12.7 passed gives 47.
        get { return Mathf.Max(0, (int)(TimeLimit - passedTime)); }
    }

    public virtual void Awake()
    {
        // Registers this as the current level logic, which the static Pause and Unpause go
        // through.
        The.gameLogicAbstract = this;
        MoveLimit = The.levelAbstract.GetMoveLimit();
        TimeLimit = The.levelAbstract.GetTimeLimit();
        // Rubies held when the level starts.
        startingRubies = Wealth.Get(WealthType.RUBIES);
    }

    /// <summary>
    /// Does nothing when no level logic is registered; Unpause works the same way.
    /// </summary>
    public static void Pause()
    {
        if (The.gameLogicAbstract != null)
        {
            The.gameLogicAbstract.PauseThis();
        }
    }

    public static void Unpause()
    {
        if (The.gameLogicAbstract != null)
        {
            The.gameLogicAbstract.UnpauseThis();
        }
    }

    public abstract bool CanPopupsPauseGame();

    public abstract void CastBooster(SpellKind spellKind);

    public abstract void Lose(LostCondition lostCondition, Action closeButtonAction = null);

    public abstract void PauseThis();

    public abstract void UnpauseThis();

    /// <summary>
    /// Only campaign games report a win; other game kinds do nothing here.
    /// </summary>
    public virtual void Win()
    {
        if (The.gameKind == GameKind.Campaign)
        {
            LevelConfigAbstract level = The.levelAbstract;
            LevelParameters parameters = level.levelParameters;
            // The failure count sent is one more than TimesFailed.
            Server.ReportLevelWin(parameters.campaign, parameters.index, level.version, level.patchVersion, score,
                ProgressLogic.GetStars(parameters.campaign, parameters.index, score), LeftMoves,
                ProgressLogic.GetLevelProgress(parameters.campaign, parameters.index).TimesFailed + 1, usedBoosters);
        }
    }

    protected virtual void OnBoosterUsed(SpellKind spellKind)
    {
        // A booster not seen yet reads as 0 from TryGetValue, so its first use stores 1.
        int count;
        usedBoosters.TryGetValue(spellKind, out count);
        usedBoosters[spellKind] = count + 1;
    }

    public int UsedBoostersCount()
    {
        // Sums every use, so casting one booster twice counts 2.
        return usedBoosters.Values.Sum();
    }

    public bool CanCastNow(SpellKind spellKind)
    {
        // Allowed only while the player holds at least one of that booster.
        return GlobalLogic.GetBoosterCount(spellKind) > 0;
    }

    public void OnSpellBuy()
    {
        SoundUtils.PlaySound(SoundFxManager.instance.SpellBought);
    }
}
