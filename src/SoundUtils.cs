// Board: playing sound effects and loops.
using System;
using System.Collections;
using UnityEngine;

public static class SoundUtils
{
    public static void PlaySound(AudioClip clip, float volume = 1f)
    {
        throw new NotImplementedException("board");
    }

    public static void PlaySoundLoop(AudioSource audioSource, AudioClip clip, float volume)
    {
        throw new NotImplementedException("board");
    }

    public static IEnumerator FadeOutStopLoop(AudioSource audioSource, float time)
    {
        throw new NotImplementedException("board");
    }

    public static bool IsVoicesMuted()
    {
        throw new NotImplementedException("board");
    }
}
