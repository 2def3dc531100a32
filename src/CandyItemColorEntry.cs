/*
 * A serializable pairing of item kind and colour with a GUI counter target.
 */
using System;

[Serializable]
public class CandyItemColorEntry
{
    public ItemKind itemKind;
    public ColorKind colorKind;
    public CandyMovementTarget uiMovementTarget;
}
