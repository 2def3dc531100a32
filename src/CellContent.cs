// What lies in a cell under the candy (jelly, moving jelly).
using System;
using UnityEngine;

public abstract class CellContent : MonoBehaviour
{
    internal Cell cell;

    /// <summary>
    /// Stores the owning cell. Cell.PostInitialize calls this right after adding a Jelly, before
    /// anything else uses it.
    /// </summary>
    public virtual void ManualStart(Cell cell)
    {
        this.cell = cell;
    }

    public abstract bool CanMove();

    public abstract void ClearContent();

    public abstract CellKind GetCellKind();

    public abstract int GetEstimatedScore();

    public abstract int GetNeighbourEstimatedScore();

    public abstract void Kill();

    public abstract void OnCandyKilled();

    public abstract void OnNeighbourKilled(int comboId);
}
