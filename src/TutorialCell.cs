/*
 * Serializable per-cell tutorial flags: whether the cell shows and whether it can move.
 */
using System;

[Serializable]
public class TutorialCell
{
    public bool isVisible;
    public bool canMove;
}
