// The prefabs the board instantiates (corners, gates, particles, changeling).
using System;
using UnityEngine;

public class GamePrefabs : MonoBehaviour
{
    /// <summary>
    /// Serializable, so the corner prefab and its invert flag can be set in the Unity inspector.
    /// </summary>
    [Serializable]
    public class CornersPrefab
    {
        public Corners corners;
        public bool invert;
    }

    /// <summary>
    /// Set in Awake; other code, such as Jelly for jellyParticles, reaches the prefabs through it.
    /// </summary>
    public static GamePrefabs instance;

    public CornersPrefab cornersPrefab;
    public GameObject inputGate;
    public GameObject outputGate;
    public GameObject jellyParticles;
    public GameObject changeling;
    public ColorKind[] excludedColors;

    void Awake()
    {
        instance = this;
    }
}
