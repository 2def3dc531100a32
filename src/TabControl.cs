/*
 * Start binds each tab's button to SetActiveTab with that tab's type; SetActiveTab shows the
 * content of every matching tab and hides the rest, so a type that matches no tab hides all
 * content.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TabControl : MonoBehaviour
{
    [Serializable]
    public class Tab
    {
        public TabType tabType;
        public GameObject content;
        public UIButton button;
    }

    public List<Tab> tabs = new List<Tab>();

    void Start()
    {
        foreach (Tab tab in tabs)
        {
            // Copied once, so a click uses the type the tab had at Start even if the field changes
            // later.
            TabType tabType = tab.tabType;
            EventDelegate.Set(tab.button.onClick, () => SetActiveTab(tabType));
        }
    }

    public void SetActiveTab(TabType tabType)
    {
        foreach (Tab tab in tabs)
        {
            NGUITools.SetActiveSelf(tab.content, tab.tabType == tabType);
        }
    }

    public bool TabExists(TabType tabType)
    {
        return tabs.Exists(tab => tab.tabType == tabType);
    }
}
