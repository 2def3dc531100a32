/*
 * Classifies item kinds for the board: which carry a color, how many cells they cover, and how a
 * counted item becomes display text with an inline sprite tag and a localized name.
 * GetCandyDimensions is the single source of footprint size, and IsMultiCellCandy derives from it,
 * so changing a size there changes both answers.
 */
using System;
using UnityEngine;

internal class CandyHelper
{
    /// <summary>
    /// Nine kinds count as colored; any kind not listed here, Cake among them, returns false.
    /// </summary>
    public static bool HasColor(ItemKind itemKind)
    {
        return
            itemKind == ItemKind.Normal ||
            itemKind == ItemKind.LineCandy ||
            itemKind == ItemKind.LineHorizontal ||
            itemKind == ItemKind.LineVertical ||
            itemKind == ItemKind.Fantik ||
            itemKind == ItemKind.Harvest ||
            itemKind == ItemKind.BonusTime ||
            itemKind == ItemKind.BonusTurn ||
            itemKind == ItemKind.BonusBooster;
    }

	/// <summary>
	/// Only Cake occupies a 2x2 footprint; every other kind, unknown values included, is 1x1.
	/// </summary>
	public static void GetCandyDimensions (ItemKind itemKind, out int width, out int height)
	{
		if (itemKind == ItemKind.Cake) {
			width = 2;
			height = 2;
		} else {
			width = 1;
			height = 1;
		}
	}

	public static bool IsMultiCellCandy(ItemKind itemKind)
	{
		int width;
		int height;
		GetCandyDimensions(itemKind, out width, out height);

		return width > 1 || height > 1;
	}

    public static string GetItemCountDescription(ItemCount item)
    {
        // Negative counts clamp to zero, so zero and negative counts both yield null instead of a
        // "0 ..." string.
        int count = Mathf.Max(0, item.Count);
        if (count == 0)
        {
            return null;
        }

        switch (item.ItemKind)
        {
            // For None the name is a plain Localization lookup with no plural form; for example,
            // count 3 gives "3 [sprite] " followed by the text for key "ItemKindNone".
            case ItemKind.None:
                string iconNone = "[" + GameLogic.GetSprite(item.ItemKind, item.Color) + "]";
                return count + " " + iconNone + " " + Localization.Get("ItemKind" + item.ItemKind);
            case ItemKind.Normal:
            case ItemKind.LineCandy:
            case ItemKind.Fantik:
            case ItemKind.Harvest:
                // These kinds append the color to the units key, for example "ItemKindNormal"
                // followed by the color name, so each color gets its own pluralized wording.
                string iconColor = "[" + GameLogic.GetSprite(item.ItemKind, item.Color) + "]";
                return count + " " + iconColor + " " + LanguageUtils.GetUnits(count, "ItemKind" + item.ItemKind + item.Color, null);
            default:
                // Other kinds leave the color out of the text key, though the color is still
                // passed to GetSprite.
                string icon = "[" + GameLogic.GetSprite(item.ItemKind, item.Color) + "]";
                return  count + " " + icon + " " + LanguageUtils.GetUnits(count, "ItemKind" + item.ItemKind, null);
        }
    }
}
