/*
 * Serializable win condition with its target candy counts, a list starting empty.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class WinTarget
{
    public WinCondition WinCondition;
    public List<ItemCount> TargetCandies = new List<ItemCount>();
}
