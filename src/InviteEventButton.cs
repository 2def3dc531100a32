/*
 * A static event that lets code tell every subscribed invite button to refresh its state.
 */
using System;
using UnityEngine;

public class InviteEventButton : MonoBehaviour
{
    public static event Action onChangeState;

    public static void SyncAll()
    {
        if (onChangeState != null)
        {
            onChangeState();
        }
    }
}
