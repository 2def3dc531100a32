/// <summary>
/// Named flags whose integer values follow the declared order, starting at zero.
/// </summary>
public enum Flag
{
    DynamicDifficulty,
    GUI_BOUNCE_BUTTONS,
    LOCAL_BONUSES,
    MULTIPLE_WORLDMAPS,
    MapLog,
    SHOW_TUTORIAL,
    VIP_ENABLED,
}
