/*
 * Serializable row whose list of TestCell entries starts empty.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class TestRow
{
    public List<TestCell> cells = new List<TestCell>();
}
