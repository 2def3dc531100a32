// Board: the sound effects of a level.
using System;
using UnityEngine;

public class SoundFxManager : MonoBehaviour
{
    public static SoundFxManager instance;

    public AudioClip StartGame;
    public AudioClip Shuffle;
    public AudioClip Win;
    public AudioClip GameFailed;
    public AudioClip winCoroutineStart;
    public AudioClip JellyDestoryed;
    public AudioClip HarvestCollected;
    public AudioClip checkpoint;
    public AudioClip waterStartToFlow;

    void Awake()
    {
        instance = this;
    }

    public void PlaySpawn()
    {
        throw new NotImplementedException("board");
    }

    public void PlayLineBurn(int comboCount)
    {
        throw new NotImplementedException("board");
    }
}
