/*
 * Serializable checkpoint data holding a single setMoves count.
 */
using System;

[Serializable]
public class Checkpoint
{
    public int setMoves;
}
