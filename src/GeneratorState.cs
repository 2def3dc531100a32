/// <summary>
/// A generator override: the default behaviour, forced on, or forced off.
/// </summary>
public enum GeneratorState
{
    Default,
    ForceEnabled,
    ForceDisabled,
}
