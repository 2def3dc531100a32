/*
 * Fields reported when a level is won: level, versions, score, stars, moves left, attempts and the
 * count used of each booster kind.
 */
using System.Collections.Generic;

public class LevelWinRequest : AbstractRequest
{
    public Campaign campaign;
    public int level;
    public int version;
    public int patchVersion;
    public int score;
    public int stars;
    public int movesLeft;
    public int attempts;
    public Dictionary<SpellKind, int> usedBoosters;
}
