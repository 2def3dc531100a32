/*
 * Non-serializable counterpart of WinTarget with the same condition and target-candy list.
 */
using System.Collections.Generic;

public class WinTargetInternal
{
    public WinCondition winCondition;
    public List<ItemCount> targetCandies = new List<ItemCount>();
}
