/*
 * Per-level override record: campaign, level, moves, time and patch version, written and read with
 * default Json.NET settings.
 */
using System;
using Newtonsoft.Json;

[Serializable]
public class LevelConfigPatch
{
    public Campaign campaign;
    public int level;
    public int moves;
    public int time;
    public int patchVersion;

    public string Serialize()
    {
        return JsonConvert.SerializeObject(this);
    }

    public static LevelConfigPatch Deserialize(string json)
    {
        return JsonConvert.DeserializeObject<LevelConfigPatch>(json);
    }
}
