using System;
using UnityEngine;

public class TabControl : MonoBehaviour
{
    public void SetActiveTab(TabType tabType)
    {
        throw new NotImplementedException("shop");
    }

    public bool TabExists(TabType tabType)
    {
        throw new NotImplementedException("shop");
    }
}
