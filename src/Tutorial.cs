// The tutorial steps of a level (fades, finger, booster tutorial).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Tutorial : MonoBehaviour
{
    /// <summary>
    /// Index into The.level.tutorial of the step on screen, or null when no tutorial runs. Step,
    /// IsActive and every check below depend on it.
    /// </summary>
    internal int? tutorialStep;
    private GameObject finger;
    /// <summary>
    /// Fade objects spawned for the current step. They are destroyed and the list emptied on each
    /// step change and on disable.
    /// </summary>
    private readonly List<GameObject> fade = new List<GameObject>();

    public bool IsActive()
    {
        return tutorialStep.HasValue;
    }

    TutorialStep Step
    {
        // Reading Value throws when no step is active, so callers check IsActive first.
        get { return The.level.tutorial[tutorialStep.Value]; }
    }

    public bool CreateTutorial()
    {
        // A level without steps starts nothing and returns false.
        if (The.level.tutorial.Count == 0)
        {
            return false;
        }
        ShowStep(0);
        return true;
    }

    void ShowStep(int step)
    {
        // Old fades are removed before the new index is set, so no fade from the previous step
        // remains.
        ClearTutorialFade();
        tutorialStep = step;
        for (int y = 0; y < Step.rows.Count; y++)
        {
            for (int x = 0; x < Step.rows[y].cells.Count; x++)
            {
                // Each cell marked invisible gets a fade at its grid position, with x as the
                // column and y as the row.
                if (!Step.rows[y].cells[x].isVisible)
                {
                    fade.Add(Cell.Spawn("TutorialFade", Cell.GetTargetPosition(x, y)));
                }
            }
        }
        // A booster step makes sure one temporary Killer booster exists and highlights its button.
        if (Step.tutorialKind == TutorialKind.BoosterTutorial)
        {
            GlobalLogic.AssureTempBooster(SpellKind.Killer, 1);
            BoosterPanel.HighlightButton(SpellKind.Killer);
        }
    }

    public bool CanMove(Cell cell)
    {
        // Moves are free when no tutorial runs or the step defines no rows. Otherwise the cell
        // must lie inside the step's grid and be marked canMove, so with three rows a cell in row
        // 5 is blocked.
        if (!IsActive() || Step.rows.Count == 0)
        {
            return true;
        }
        return cell.row < Step.rows.Count && cell.column < Step.rows[cell.row].cells.Count && Step.rows[cell.row].cells[cell.column].canMove;
    }

    void Next()
    {
        // After the last step the tutorial ends: with two steps, calling Next from step 1 disables
        // it.
        if (tutorialStep.Value + 1 < The.level.tutorial.Count)
        {
            ShowStep(tutorialStep.Value + 1);
        }
        else
        {
            DisableTutorial();
        }
    }

    public void DisableTutorial()
    {
        tutorialStep = null;
        ClearTutorialFade();
        NGUITools.SetActive(finger, false);
        BoosterPanel.ClearHighlightForAllButtons();
    }

    public void ClearTutorialFade()
    {
        foreach (GameObject go in fade)
        {
            Destroy(go);
        }
        fade.Clear();
    }

    /// <summary>
    /// A candy move advances any step except a booster step, which only a booster cast advances;
    /// the cast's spellKind is not checked.
    /// </summary>
    public void CheckNextOnCandyMove()
    {
        if (IsActive() && Step.tutorialKind != TutorialKind.BoosterTutorial)
        {
            Next();
        }
    }

    public void CheckNextOnBoosterCast(SpellKind spellKind)
    {
        if (IsActive() && Step.tutorialKind == TutorialKind.BoosterTutorial)
        {
            Next();
        }
    }

    public void CheckFinger(List<CandyObject> hint)
    {
        // The finger goes to the first hinted candy, and it hides when the tutorial is off or the
        // hint list is empty.
        if (IsActive() && hint.Count > 0)
        {
            ShowFinger(hint[0].transform.localPosition);
        }
        else
        {
            NGUITools.SetActive(finger, false);
        }
    }

    public void ShowFingerForBooster(SpellKind spellKind)
    {
        // Points at the visible candy with the highest estimated score, whatever the booster kind
        // and whether or not a tutorial runs.
        CandyObject best = The.gameLogic.visibleCells.Where(c => c.candy != null).Select(c => c.candy)
            .OrderByDescending(c => c.GetEstimatedScore()).FirstOrDefault();
        if (best != null)
        {
            ShowFinger(best.transform.localPosition);
        }
    }

    void ShowFinger(Vector3 position)
    {
        // The finger is spawned once and only moved on later calls.
        if (finger == null)
        {
            finger = Cell.Spawn("TutorialFinger", position);
        }
        finger.SetActive(true);
        finger.transform.localPosition = position;
    }
}
