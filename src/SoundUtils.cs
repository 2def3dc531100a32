// Playing sound effects and loops.
using System.Collections;
using UnityEngine;

public static class SoundUtils
{
    const string VoicesKey = "VoicesMuted";
    /// <summary>
    /// One shared source for all one-shot effects, made on the first PlaySound call and kept across
    /// scene loads.
    /// </summary>
    static AudioSource source;

    /// <summary>
    /// A null clip is ignored. PlayOneShot lets effects overlap on the shared source.
    /// </summary>
    public static void PlaySound(AudioClip clip, float volume = 1f)
    {
        if (clip == null)
        {
            return;
        }
        if (source == null)
        {
            GameObject go = new GameObject("SoundFx");
            Object.DontDestroyOnLoad(go);
            source = go.AddComponent<AudioSource>();
        }
        source.PlayOneShot(clip, volume);
    }

    public static void PlaySoundLoop(AudioSource audioSource, AudioClip clip, float volume)
    {
        audioSource.clip = clip;
        audioSource.volume = volume;
        audioSource.loop = true;
        audioSource.Play();
    }

    /// <summary>
    /// Coroutine that lowers the volume linearly to zero over the given seconds, one step per
    /// frame; halfway through a 2-second fade, the volume is half. It quits early if the source is
    /// destroyed, then stops the source and restores the start volume for the next loop.
    /// </summary>
    public static IEnumerator FadeOutStopLoop(AudioSource audioSource, float time)
    {
        float startVolume = audioSource.volume;
        for (float t = 0; t < time && audioSource != null; t += Time.deltaTime)
        {
            audioSource.volume = startVolume * (1 - t / time);
            yield return null;
        }
        if (audioSource != null)
        {
            audioSource.Stop();
            audioSource.volume = startVolume;
        }
    }

    public static bool IsVoicesMuted()
    {
        // Muted only when the stored value is 1; an unset key counts as 0, meaning not muted.
        return PlayerPrefs.GetInt(VoicesKey, 0) == 1;
    }
}
