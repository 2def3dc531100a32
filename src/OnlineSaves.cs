using System;
using UnityEngine;

public class OnlineSaves : MonoBehaviour
{
    public static OnlineSaves instance;

    public static void SetInstance(OnlineSaves onlineSaves)
    {
        instance = onlineSaves;
    }

    public static void Init()
    {
        throw new NotImplementedException("online");
    }
}
