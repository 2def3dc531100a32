/*
 * Serializable board row that holds a list of cell configurations, starting empty.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class Row
{
    public List<CellConfig> cells = new List<CellConfig>();
}
