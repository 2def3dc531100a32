// Board: the base of GameLogic, the state of the level being played (moves, time, score, pause, boosters).
using System;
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
    private int usedBoosters;

    internal int LeftMoves
    {
        get { return Mathf.Max(0, MoveLimit - moves); }
    }

    internal int TimeLeft
    {
        get { return Mathf.Max(0, (int)(TimeLimit - passedTime)); }
    }

    public virtual void Awake()
    {
        The.gameLogicAbstract = this;
        MoveLimit = The.levelAbstract.MoveLimit;
        TimeLimit = The.levelAbstract.TimeLimit;
        startingRubies = Wealth.Get(WealthType.RUBIES);
    }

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

    public virtual void Win()
    {
        throw new NotImplementedException("board");
    }

    protected virtual void OnBoosterUsed(SpellKind spellKind)
    {
        usedBoosters++;
    }

    public int UsedBoostersCount()
    {
        return usedBoosters;
    }

    public bool CanCastNow(SpellKind spellKind)
    {
        return GlobalLogic.GetBoosterCount(spellKind) > 0;
    }

    public void OnSpellBuy()
    {
        throw new NotImplementedException("board");
    }
}
