/*
 * Keeps a static handle to the panel that woke most recently, and toggles a second-level object on
 * or off, tracking the shown state in a flag.
 */
using UnityEngine;

public class ConfigPanel : MonoBehaviour
{
    public static ConfigPanel instance;

    public GameObject secondLevel;
    internal bool optionPanelShown;

    void Awake()
    {
        instance = this;
    }

    public void ToggleSecondLevel()
    {
        optionPanelShown = !optionPanelShown;
        if (secondLevel != null)
        {
            NGUITools.SetActiveSelf(secondLevel, optionPanelShown);
        }
    }
}
