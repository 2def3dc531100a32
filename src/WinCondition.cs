/// <summary>
/// Goals a level can set, from reaching a score to water reaching the finish.
/// </summary>
public enum WinCondition
{
    None,
    Scores,
    DestroyAllJelly,
    DestroyAllMovingJelly,
    DestroyAllChocolate,
    DestroyAllCreme,
    DestroyAllCakeCandy,
    DestroyAllChangeling,
    CollectTargetItems,
    DestroyTargetItems,
    ShowTargetItems,
    WaterReachFinish,
}
