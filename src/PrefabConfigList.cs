/*
 * Holds PrefabConfig components that PrefabLibrary.Add registers before a separate list.
 */
using UnityEngine;
using System.Collections.Generic;

public class PrefabConfigList : MonoBehaviour
{
	public List<PrefabConfig> PrefabConfigs;
}
