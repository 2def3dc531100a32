// The rest of the partial GameLogic: the scroll state of tall and water levels, burned cells.
using UnityEngine;

public partial class GameLogic
{
    private void GetScrollStatus(out Vector2 need, out Vector2 current)
    {
        // Made on first use, with one flag per checkpoint of the current section.
        if (checkpointUsed == null)
        {
            checkpointUsed = new bool[The.section.checkpoints.Count];
        }
        need = new Vector2(-followColumn, followRow);
        Vector3 shift = CandiesHolder.transform.localPosition - originalCandiesHolderPosition;
        // current.y is the holder's vertical shift in cell heights, while current.x stays in local
        // units.
        current = new Vector2(shift.x, shift.y / Cell.height);
    }

    internal void OnBurned(Cell cell)
    {
        burned.Add(cell);
    }
}
