/*
 * Stars and keys a level needs; when both are zero or negative there is no requirement.
 */
using System;

[Serializable]
public class LevelRequirements
{
    public int stars;
    public int keys;

    public bool IsEmpty()
    {
        return stars <= 0 && keys <= 0;
    }
}
