/*
 * Inspector lists read by PrefabLibrary.AddRaw, which forwards popups and music to their managers
 * and indexes faces and versus images.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class PrefabConfig : MonoBehaviour
{
	[Outdated("Now must set PopupManager in GuiSettings")]
	public List<IngamePopupGeneral> Popups;
	
	public List<Texture2D> DialogFaces;
	
	[Outdated("Now must set MusicManager in GuiSettings")]
	public List<MusicConfig> MusicTracks;
	
	public List<MonsterTextureAlternative> VersusImages;
	public List<MonsterTextureAlternative> SmallVersusImages;
}
