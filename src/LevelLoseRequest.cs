/// <summary>
/// Fields reported when a level is lost: which level, its versions and the losing condition.
/// </summary>
public class LevelLoseRequest : AbstractRequest
{
    public Campaign campaign;
    public int level;
    public int version;
    public int patchVersion;
    public LostCondition condition;
}
