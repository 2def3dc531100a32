using System;
using UnityEngine;

public class CountDown : MonoBehaviour
{
    private Action syncAction;

    public void SetTimer(float seconds, int minSeconds, bool hideOnEnd, Action onEnd)
    {
        throw new NotImplementedException("online");
    }

    public void SetSyncAction(Action action)
    {
        syncAction = action;
    }
}
