/*
 * Shows this object only the first time a given spell's tutorial is requested, recording that in a
 * PlayerPrefs key for each spell.
 */
using UnityEngine;

public class SpellPopupTutorial : MonoBehaviour
{
    public void ShowTutorial(SpellKind spellKind)
    {
        string key = "SpellPopupTutorial" + spellKind;
        NGUITools.SetActiveSelf(gameObject, PlayerPrefs.GetInt(key, 0) == 0);
        PlayerPrefs.SetInt(key, 1);
    }
}
