/*
 * Request for level patches carrying the game id, a map from int keys to int lists, and the patch
 * version; CreateRequest fills only these fields.
 */
using System.Collections.Generic;

public class LevelConfigPatchRequest : AbstractRequest
{
    public string gameId;
    public Dictionary<int, List<int>> levels;
    public int patchVersion;

    public static LevelConfigPatchRequest CreateRequest(string gameId, Dictionary<int, List<int>> levels, int patchVersion)
    {
        return new LevelConfigPatchRequest { gameId = gameId, levels = levels, patchVersion = patchVersion };
    }
}
