/*
 * Plays one looping music track at a time through a single AudioSource, made on first use and kept
 * across scene loads, taking clip and volume from the musics table. Play can record the track it
 * replaces, so RestorePrevious can switch back to it once.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Music
{
    internal static Dictionary<MusicTrackKind, MusicConfig> musics = new Dictionary<MusicTrackKind, MusicConfig>();
    static MusicTrackKind? current;
    static MusicTrackKind? previous;
    static AudioSource source;

    public static void Play(MusicTrackKind track, bool rememberPrevious)
    {
        // Only a real change of track overwrites previous, so replaying the current track keeps
        // the remembered one.
        if (rememberPrevious && current != track)
        {
            previous = current;
        }
        if (current == track && source != null && source.isPlaying)
        {
            return;
        }
        current = track;
        MusicConfig config;
        if (!musics.TryGetValue(track, out config) || config.Clip == null)
        {
            return;
        }
        if (source == null)
        {
            GameObject go = new GameObject("Music");
            Object.DontDestroyOnLoad(go);
            source = go.AddComponent<AudioSource>();
            source.loop = true;
        }
        source.clip = config.Clip;
        source.volume = config.Volume;
        source.Play();
    }

    public static void RestorePrevious()
    {
        if (previous.HasValue)
        {
            Play(previous.Value, false);
            // Cleared after use, so a second call does nothing until Play remembers a track again.
            previous = null;
        }
    }
}
