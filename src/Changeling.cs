// The changeling mark on a candy, which changes the candy after a move.
using UnityEngine;

public class Changeling : MonoBehaviour
{
    public CandyObject candy;

    /// <summary>
    /// Acts only once the mark holds a candy and has been detached from its parent. A live candy in
    /// a cell is silently killed and replaced by a generated item. The mark then moves to whatever
    /// live candy the cell now holds, or is destroyed. Unlock runs on every pass that gets past the
    /// first check.
    /// </summary>
    void Update()
    {
        if (candy == null || transform.parent != null)
        {
            return;
        }
        CandyObject old = candy;
        candy = null;
        GameLogic logic = The.gameLogic;
        Cell cell = old.Cell;
        if (!old.killed && cell != null)
        {
            CandyWeight weight = logic.GenerateNewChangelingObject();
            old.changeling = null;
            old.KillSilent(true);
            cell.FillCandy(startItem: weight.candy, startColor: weight.color);
            if (SoundCandyManager.instance != null)
            {
                SoundCandyManager.instance.PlayOnChange(weight.candy, weight.color);
            }
        }
        if (cell != null && cell.candy != null && !cell.candy.killed)
        {
            logic.SetChangeling(cell.candy, this);
            transform.localPosition = Vector3.zero;
        }
        else
        {
            Destroy(gameObject);
        }
        logic.Unlock();
    }
}
