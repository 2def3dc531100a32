/*
 * Response holding the patch list and a patch version, read with default Json.NET settings.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

public class LevelConfigPatchResponse
{
    public List<LevelConfigPatch> levels;
    public int patchVersion;

    public static LevelConfigPatchResponse Deserialize(string json)
    {
        return JsonConvert.DeserializeObject<LevelConfigPatchResponse>(json);
    }
}
