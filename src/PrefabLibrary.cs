/*
 * Static lookup of dialog face textures by texture name, and of monster versus images by size and
 * monster kind, filled from PrefabConfig components. Add registers each config in list order and
 * forwards its popups and music to PopupManager and MusicManager, so a later entry with the same
 * key replaces an earlier one.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public enum VersusImageKind
{
	Small,
	Big
}
public static class PrefabLibrary
{
	internal static Dictionary<String, Texture2D> dialogFaces = new Dictionary<String, Texture2D>();

	/// <summary>
	/// Indexed by casting VersusImageKind, so Small is slot 0 and Big is slot 1; the static
	/// constructor creates both dictionaries, so no slot is null at lookup.
	/// </summary>
	internal static Dictionary<MonsterKind, MonsterTextureAlternative>[] versusImages = new Dictionary<MonsterKind, MonsterTextureAlternative>[2];

	static PrefabLibrary()
	{
		for (int i = 0; i < versusImages.Length; i++) versusImages[i] = new Dictionary<MonsterKind, MonsterTextureAlternative>(); 
	}
	
	private static void CheckComponent<T>(GameObject go) where T : MonoBehaviour
	{
	}
	
	private static void CheckNetworkView(GameObject go)
	{
	}

	public static Texture2D GetFace(String faceId)
	{
		if (!dialogFaces.ContainsKey(faceId))
		{
			Debug.LogError("Cannot find face " + faceId);
			return null;
		}
		return dialogFaces[faceId];
	}
	
	public static void Add(List<PrefabConfig> list)
	{
		ClearIfNeeded();
		AddRaw(list);
	}
	
	private static void ClearIfNeeded()
	{
	}
	
	private static void AddRaw(List<PrefabConfig> list)
	{
		
		if (list != null)
		{
			foreach (PrefabConfig pc in list)
			{
				if (pc != null)
				{
					// MusicTracks, DialogFaces, Popups and both image lists must be non-null here,
					// because Count and foreach are used on them directly.
					if (pc.MusicTracks.Count > 0)
						MusicManager.AddRaw(pc.MusicTracks);
					
					foreach (Texture2D dialogFace in pc.DialogFaces)
					{
						if (dialogFace == null) continue;
						dialogFaces[dialogFace.name] = dialogFace;
					}
					
					// PopupManager.AddRaw ignores this once popups are registered, so only the
					// first non-empty popup list loaded takes effect.
					if (pc.Popups.Count > 0)
						PopupManager.AddRaw(pc.Popups);
					
					if(pc.VersusImages.Count > 0)
					{
						foreach (MonsterTextureAlternative mta in pc.VersusImages)
						{
							if (mta == null)
							{
								Debug.LogError("Null big versus image in " + pc);
								continue;
							}
							versusImages[(int) VersusImageKind.Big][mta.monsterKind] = mta;
						}
					}
					if (pc.SmallVersusImages.Count > 0)
					{
						foreach (MonsterTextureAlternative mta in pc.SmallVersusImages)
						{
							if (mta == null)
							{
								Debug.LogError("Null small versus image in " + pc);
								continue;
							}
							versusImages[(int) VersusImageKind.Small][mta.monsterKind] = mta;
						}
					}
				}
			}
		}
	}

	public static void Clear()
	{
		dialogFaces.Clear();
		foreach (Dictionary<MonsterKind, MonsterTextureAlternative> dict in versusImages)
			dict.Clear();
	}

	/// <summary>
	/// Unlike Clear, this keeps the dialog faces and empties only the versus images.
	/// </summary>
	public static void Purge()
	{
		Debug.Log("!!!!!!!!! PrefabLibrary.Purge");
		foreach (Dictionary<MonsterKind, MonsterTextureAlternative> dict in versusImages)
			dict.Clear();
	}
	
	public static void Add(PrefabConfigList plist, List<PrefabConfig> pc)
	{
		ClearIfNeeded();
		if (plist != null)
			AddRaw(plist.PrefabConfigs);
		// The list's configs are added before pc, so pc's entries win on equal keys.
		AddRaw(pc);
	}

	public static IngamePopupGeneral GetPreloadedPopup(Type type)
	{
		return PopupManager.GetPreloadedPopup(type);
	}
	
	public static MonsterTextureAlternative GetVersusImage(MonsterKind monsterKind, VersusImageKind versusKind)
	{
		MonsterTextureAlternative texture;
		
		if (versusImages[(int) versusKind].TryGetValue(monsterKind, out texture))
			return texture;
		return null;
	}
}
