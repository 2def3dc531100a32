using System;
using UnityEngine;

public class EditorPrefabs : MonoBehaviour
{
    public GameObject[] checkpoints;
    public GameObject[] gravityPrefabs;
    public GameObject cagePrefab;
    public GameObject wall;
    public GameObject wallHorizontal;
    public GameObject changeling;
    public GameObject passable;
    public GameObject notAvailable;
    public GameObject Collector;
    public GameObject generatorOn;
    public GameObject generatorOff;
    public GameObject teleportIn;
    public GameObject teleportOut;
    public Texture2D inputGateEditor;
    public Texture2D outputGateEditor;

    public GameObject GetPrefab(ItemKind itemKind, ColorKind color, bool warnings = true)
    {
        throw new NotImplementedException("editor");
    }

    public GameObject GetPrefab(CellKind cellKind, bool warnings = true)
    {
        throw new NotImplementedException("editor");
    }

    public GameObject GetGravity(GravityDirection direction, bool warnings = true)
    {
        throw new NotImplementedException("editor");
    }
}
