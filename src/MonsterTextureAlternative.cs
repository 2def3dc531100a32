/*
 * Serializable pairing of a monster kind with a texture.
 */
using System;
using UnityEngine;

[Serializable]
public class MonsterTextureAlternative
{
    public MonsterKind monsterKind;
    public Texture2D texture;
}
