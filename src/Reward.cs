using System;

/// <summary>
/// Serializable reward entry: its type, an amount, and the spell and artifact kinds that the
/// BOOSTER and ITEM rewards use.
/// </summary>
[Serializable]
public class Reward
{
    public RewardType rewardType;
    public int amount;
    public SpellKind spellKind;
    public ArtifactKind artifactKind;
}
