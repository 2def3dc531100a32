/// <summary>
/// Build target groups; Standalone is the only value.
/// </summary>
public enum BuildTargetGroupDaldeRio
{
    Standalone,
}
