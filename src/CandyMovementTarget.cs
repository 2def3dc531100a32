/*
 * Counts items collected at one UI target and mirrors the running total in an optional label.
 */
using UnityEngine;

public class CandyMovementTarget : MonoBehaviour
{
    public ItemKind itemKind;
    public ColorKind colorKind;
    public UILabel counter;
    int collected;

    public void IncCollected(int count)
    {
        collected += count;
        if (counter != null)
            counter.text = collected.ToString();
    }
}
