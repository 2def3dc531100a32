/*
 * Keeps a list of UI targets keyed by item and color kind, and spawns a moving copy of a board
 * candy aimed at the matching target. Targets come from the serialized list or
 * RegisterMovementTarget. CreateMovementObject looks one up, instantiates the prefab under the UI
 * parent, copies the candy's transform and sprite, then calls InitMovement. Awake publishes the
 * component through a static field.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CandyMovementSettings : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; the last instance to wake replaces any earlier one, and it stays null until
    /// one has.
    /// </summary>
    public static CandyMovementSettings instance = null;

    public CandyMovementObject prefabMovementObject;
    public GameObject uiMovementTargetParent;
    public List<CandyItemColorEntry> uiMovementTargets = new List<CandyItemColorEntry>();


    public CandyMovementTarget GetTarget(ItemKind itemKind)
    {
        return GetTarget(itemKind, ColorKind.Random);
    }

    public void RegisterMovementTarget(ItemKind itemKind, ColorKind colorKind, CandyMovementTarget uiMovementTarget)
    {
        if (uiMovementTargets == null) uiMovementTargets = new List<CandyItemColorEntry>();
        CandyItemColorEntry entry = new CandyItemColorEntry();
        entry.colorKind = colorKind;
        entry.itemKind = itemKind;
        entry.uiMovementTarget = uiMovementTarget;
        uiMovementTargets.Add(entry);
    }

    /// <summary>
    /// Returns the first entry whose item kind matches; ColorKind.Random matches any entry color,
    /// so the one-argument overload ignores color. With no match or a null list it returns null.
    /// </summary>
    public CandyMovementTarget GetTarget(ItemKind itemKind, ColorKind colorKind)
    {
        if (uiMovementTargets == null) return null;
        foreach (var entry in uiMovementTargets)
        {
            if (itemKind == entry.itemKind &&
                (colorKind == ColorKind.Random || colorKind == entry.colorKind)
                ) return entry.uiMovementTarget;
        }
        return null;
    }

    public CandyMovementObject CreateMovementObject(CandyObject candy, ItemKind itemKind, ColorKind colorKind)
    {
        var target = GetTarget(itemKind, colorKind);
        // With no registered target nothing is spawned and the caller gets null.
        if (target == null) return null;

        if (prefabMovementObject == null)
        {
            Logger.e("No CandyMovementObject");
            return null;
        }

        var movementObject = GameObject.Instantiate(prefabMovementObject);
        if (movementObject == null)
            return null;

        if (uiMovementTargetParent == null)
        {
            // The instance is destroyed before returning so no unparented copy stays in the scene.
            GameObject.Destroy(movementObject.gameObject);
            return null;
        }

        movementObject.transform.parent = uiMovementTargetParent.transform;
        movementObject.gameObject.layer = uiMovementTargetParent.gameObject.layer;
        // Position and scale are multiplied by 64, so a candy at local (1, 2) starts at (64, 128)
        // under the UI parent.
        movementObject.transform.localPosition = candy.transform.localPosition * 64f;
        movementObject.transform.localScale = candy.transform.localScale * 64f;
        movementObject.transform.rotation = candy.transform.rotation;
        movementObject.gameObject.name = candy.gameObject.name + " Moving";
        var candySprite = candy.GetComponent<SpriteRenderer>();
        if (candySprite == null) candySprite = candy.GetComponentInChildren<SpriteRenderer>();
        var movingSprite = movementObject.GetComponent<SpriteRenderer>();
        if (candySprite != null && movingSprite != null)
        {
            movingSprite.sprite = candySprite.sprite;
            movingSprite.material = candySprite.material;
            // The copy draws 100 sorting steps above the candy's own order.
            movingSprite.sortingOrder = candySprite.sortingOrder + 100;
        }

        movementObject.InitMovement(candy, target, itemKind, colorKind);

        return movementObject;
    }

    #region MonoBehavior methods
    public void Awake()
    {
        instance = this;
    }

    #endregion
}
