/// <summary>
/// Scroll modes, including an initial overview and a water demo.
/// </summary>
public enum ScrollState
{
    None,
    Default,
    InitialOverview,
    WaterDemo,
}
