/*
 * Serializable teleport entry: a column and a row, plus an enabled flag that Enable and Disable
 * set.
 */
using System;

[Serializable]
public class TeleportConfig
{
    public bool enabled;
    public int column;
    public int row;

    public void Enable()
    {
        enabled = true;
    }

    public void Disable()
    {
        enabled = false;
    }
}
