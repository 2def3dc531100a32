// The sounds of particular candy kinds and colours.
using System;
using System.Collections.Generic;
using UnityEngine;

public class SoundCandyManager : MonoBehaviour
{
    [Serializable]
    public class CandySound
    {
        public ItemKind itemKind;
        public ColorKind colorKind;
        public AudioClip onKill;
        public AudioClip onChange;
    }

    /// <summary>
    /// Set in Awake, so this points at the most recently awakened manager.
    /// </summary>
    public static SoundCandyManager instance;

    public List<CandySound> sounds = new List<CandySound>();

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Returns the first entry in list order with this item kind whose colour matches or is Random,
    /// which matches any colour. A Random entry placed before a coloured one therefore hides it.
    /// </summary>
    CandySound Find(ItemKind itemKind, ColorKind colorKind)
    {
        return sounds.Find(s => s.itemKind == itemKind && (s.colorKind == ColorKind.Random || s.colorKind == colorKind));
    }

    /// <summary>
    /// Returns true only when a kill clip was found and played.
    /// </summary>
    public bool PlayOnKill(ItemKind itemKind, ColorKind colorKind)
    {
        CandySound sound = Find(itemKind, colorKind);
        if (sound == null || sound.onKill == null)
        {
            return false;
        }
        SoundUtils.PlaySound(sound.onKill);
        return true;
    }

    public void PlayOnChange(ItemKind itemKind, ColorKind colorKind)
    {
        CandySound sound = Find(itemKind, colorKind);
        if (sound != null)
        {
            // An entry without a change clip is passed through anyway, and PlaySound ignores a
            // null clip.
            SoundUtils.PlaySound(sound.onChange);
        }
    }
}
