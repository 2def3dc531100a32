// Board: the level's GUI (targets, moves or time, score, combo).
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameGui : MonoBehaviour
{
    public static GameGui instance;

    public GameObject TaskCompleteEffect;
    public GameObject KillerHelper;

    void Awake()
    {
        instance = this;
    }

    public static void Pause()
    {
        throw new NotImplementedException("board");
    }

    public static void Unpause()
    {
        throw new NotImplementedException("board");
    }

    public void SetWinCondition(List<WinTargetInternal> winTargets)
    {
        throw new NotImplementedException("board");
    }

    public void Sync()
    {
        throw new NotImplementedException("board");
    }

    public void DisableGameUI()
    {
        throw new NotImplementedException("board");
    }
}
