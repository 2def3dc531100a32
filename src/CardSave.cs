/*
 * Serializable records that pair a card id with its level, plus a list wrapper that holds them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

[Serializable]
public class CardSave
{
    public int cardId;
    public int level;
}

[Serializable]
public class CardSaveList
{
    public List<CardSave> cardsList = new List<CardSave>();
}
