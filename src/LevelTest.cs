/*
 * Test layer of a level, rows of test cells that LevelConfigBoard keeps in the board's shape.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class LevelTest
{
    public List<TestRow> rows = new List<TestRow>();
}
