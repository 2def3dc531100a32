// Board: a candy or other item standing in a cell; the base of every candy kind.
using System;
using UnityEngine;

public class CandyObject : MonoBehaviour
{
    [Flags]
    public enum MovementKind
    {
        None = 0,
        Falldown = 1,
        Fly = 2,
    }

    internal bool killed;
    internal Changeling changeling;
    private int locks;

    public Cell Cell { get; set; }

    public bool Ready { get; set; }

    public void SetReadyFalse()
    {
        Ready = false;
    }

    public void Lock()
    {
        locks++;
    }

    public void Unlock()
    {
        locks--;
    }

    public bool IsLocked()
    {
        return locks > 0;
    }

    public virtual ItemKind GetKind()
    {
        throw new NotImplementedException("board");
    }

    public virtual bool CanMove()
    {
        throw new NotImplementedException("board");
    }

    public virtual bool CanMoveUser()
    {
        throw new NotImplementedException("board");
    }

    public virtual bool CanCombo(CandyObject other, bool checkReady)
    {
        throw new NotImplementedException("board");
    }

    public virtual bool CanExplode()
    {
        throw new NotImplementedException("board");
    }

    public virtual bool CanFallDown()
    {
        throw new NotImplementedException("board");
    }

    public virtual bool CanFallDiagonal()
    {
        throw new NotImplementedException("board");
    }

    public virtual bool CanPossiblyFallDown()
    {
        throw new NotImplementedException("board");
    }

    public virtual bool ReplaceOnShuffle()
    {
        throw new NotImplementedException("board");
    }

    public virtual bool SuitableForMovingJelly()
    {
        throw new NotImplementedException("board");
    }

    public virtual bool Fit(ItemCount itemCount)
    {
        throw new NotImplementedException("board");
    }

    public virtual bool FitOnStart(ItemCount itemCount)
    {
        throw new NotImplementedException("board");
    }

    public virtual bool CanFit(ItemCount itemCount)
    {
        throw new NotImplementedException("board");
    }

    public virtual int GetEstimatedScore()
    {
        throw new NotImplementedException("board");
    }

    public virtual int GetSwapEstimation(CandyObject other)
    {
        throw new NotImplementedException("board");
    }

    public virtual bool ActvateOnSwap(CandyObject other)
    {
        throw new NotImplementedException("board");
    }

    public virtual void CheckBurn(bool afterSwap = false)
    {
        throw new NotImplementedException("board");
    }

    public virtual void BurnCoroutine(bool a, bool b, int comboId)
    {
        throw new NotImplementedException("board");
    }

    public virtual void Kill(bool a)
    {
        throw new NotImplementedException("board");
    }

    public virtual void KillSilent(bool a)
    {
        throw new NotImplementedException("board");
    }

    public virtual void AfterMove()
    {
        throw new NotImplementedException("board");
    }

    public virtual void OnWaterFlood()
    {
        throw new NotImplementedException("board");
    }

    public void SetCell(Cell cell, Action onFinish = null, MovementKind movementKind = MovementKind.None)
    {
        throw new NotImplementedException("board");
    }

    public void ClearCell()
    {
        throw new NotImplementedException("board");
    }

    public void NormalizePosition(Action onFinish, MovementKind movementKind)
    {
        throw new NotImplementedException("board");
    }

    public bool IsUnlockedAndReadyInProgress()
    {
        throw new NotImplementedException("board");
    }

    public void CheckFallDown()
    {
        throw new NotImplementedException("board");
    }

    public void CheckFallDiagonal()
    {
        throw new NotImplementedException("board");
    }

    public void TriggerAnimation(string trigger)
    {
        throw new NotImplementedException("board");
    }

    public void AnimateIn(float delay)
    {
        throw new NotImplementedException("board");
    }

    public void StopAnimating()
    {
        throw new NotImplementedException("board");
    }
}
