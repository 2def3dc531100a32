/*
 * Serializable tutorial step: a kind plus a row list that starts empty.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class TutorialStep
{
    public TutorialKind tutorialKind;
    public List<TutorialRow> rows = new List<TutorialRow>();
}
