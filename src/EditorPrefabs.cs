/*
 * Looks up editor prefabs. Items and cells are found among this object's children by name, and
 * gravity by index into an array. A missing entry returns null and, when warnings is true, logs a
 * warning.
 */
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
        if (itemKind == ItemKind.None)
        {
            return null;
        }
        // Coloured kinds add the colour name to the child name. For example, kind K with Red2
        // looks up "KRed2", while uncoloured kinds use the kind name alone.
        return Child(CandyHelper.HasColor(itemKind) ? itemKind.ToString() + color : itemKind.ToString(), warnings);
    }

    public GameObject GetPrefab(CellKind cellKind, bool warnings = true)
    {
        return Child(GameLogic.GetSpriteCell(cellKind), warnings);
    }

    public GameObject GetGravity(GravityDirection direction, bool warnings = true)
    {
        // The enum value is the array index. None shares Down's value, so it maps to index 0, and
        // values past the array's end give null.
        GameObject prefab = (int)direction < gravityPrefabs.Length ? gravityPrefabs[(int)direction] : null;
        if (prefab == null && warnings)
        {
            Debug.LogWarning("No gravity prefab for " + direction);
        }
        return prefab;
    }

    GameObject Child(string name, bool warnings)
    {
        // Transform.Find matches direct children, or a slash-separated path below them.
        Transform prefab = transform.Find(name);
        if (prefab == null && warnings)
        {
            Debug.LogWarning("No editor prefab " + name);
        }
        return prefab == null ? null : prefab.gameObject;
    }
}
