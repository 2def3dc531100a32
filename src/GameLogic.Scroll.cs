// Board: the scroll state of tall and water levels, the part of the partial GameLogic that the first commit lacks.
using UnityEngine;

public partial class GameLogic
{
    private void GetScrollStatus(out Vector2 need, out Vector2 current)
    {
        need = new Vector2(-followColumn, followRow);
        Vector3 shift = CandiesHolder.transform.localPosition - originalCandiesHolderPosition;
        current = new Vector2(shift.x, shift.y / Cell.height);
    }
}
