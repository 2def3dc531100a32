/// <summary>
/// Artifact kinds; None is the only named value.
/// </summary>
public enum ArtifactKind
{
    None,
}
