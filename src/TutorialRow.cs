/*
 * Serializable row of TutorialCell entries, indexed by column in Tutorial.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class TutorialRow
{
    public List<TutorialCell> cells = new List<TutorialCell>();
}
