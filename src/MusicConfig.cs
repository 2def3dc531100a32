/*
 * Serializable track kind, clip and volume (full volume by default).
 */
using System;
using UnityEngine;

[Serializable]
public class MusicConfig
{
    public MusicTrackKind TrackKind;
    public AudioClip Clip;
    public float Volume = 1f;
}
