// Board: the tutorial steps of a level (fades, finger, booster tutorial).
using System;
using System.Collections.Generic;
using UnityEngine;

public class Tutorial : MonoBehaviour
{
    internal int? tutorialStep;

    public bool IsActive()
    {
        return tutorialStep.HasValue;
    }

    public bool CreateTutorial()
    {
        throw new NotImplementedException("board");
    }

    public void DisableTutorial()
    {
        throw new NotImplementedException("board");
    }

    public void ClearTutorialFade()
    {
        throw new NotImplementedException("board");
    }

    public void CheckNextOnCandyMove()
    {
        throw new NotImplementedException("board");
    }

    public void CheckNextOnBoosterCast(SpellKind spellKind)
    {
        throw new NotImplementedException("board");
    }

    public void CheckFinger(List<CandyObject> hint)
    {
        throw new NotImplementedException("board");
    }

    public void ShowFingerForBooster(SpellKind spellKind)
    {
        throw new NotImplementedException("board");
    }
}
