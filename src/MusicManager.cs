/*
 * Keeps one static registry of music configs keyed by track kind. ManualAwake points Music.musics
 * at the same dictionary and loads the inspector list, and the static add methods let other code,
 * such as PrefabLibrary, add more tracks.
 */
using System.Collections.Generic;
using UnityEngine;
public class MusicManager : MonoBehaviour
{
	private static Dictionary<MusicTrackKind, MusicConfig> musics = new Dictionary<MusicTrackKind, MusicConfig>();
	public List<MusicConfig> MusicTracks;
	
	internal void ManualAwake()
	{
		Music.musics = musics;
		AddRaw(MusicTracks);
	}
	
	public static void AddRaw(List<MusicConfig> musicTracks)
	{
		foreach (MusicConfig config in musicTracks)
		{
			AddMoreMusic(config);
		}
	}
	
	public static void AddMoreMusic(MusicConfig musicConfig)
	{
		if (musicConfig != null)
		{
			// A later config with the same TrackKind replaces the earlier one.
			musics[musicConfig.TrackKind] = musicConfig;
		}
		else
		{
			Debug.LogError("Adding null music!");
		}
	}
	
	public static void AddMusic(MusicConfig musicConfig)
	{
		if (musics.Count > 0)
		{
			Debug.LogWarning("Adding raw to FULL musics manager");
			return;
		}
		musics.Clear();
		
		if (musicConfig != null)
		{
			musics[musicConfig.TrackKind] = musicConfig;
		}
		else
		{
			Debug.LogError("Adding null music!");
		}
	}
}
