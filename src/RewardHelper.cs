using System;

public static class RewardHelper
{
    public static void Process(RewardType rewardType, int amount, SpellKind spellKind, ArtifactKind artifactKind, int artifactCount)
    {
        throw new NotImplementedException("shop");
    }

    public static void Process(BonusResponse bonus)
    {
        throw new NotImplementedException("shop");
    }

    public static void Process(Reward reward, int multiplier)
    {
        Process(reward.rewardType, reward.amount * multiplier, reward.spellKind, reward.artifactKind, reward.amount * multiplier);
    }

    public static string GetFontIcon(RewardType rewardType)
    {
        throw new NotImplementedException("shop");
    }

    public static string GetRewardName(BonusResponse bonus, bool withAmount)
    {
        throw new NotImplementedException("shop");
    }

    public static string GetRewardSpriteName(BonusResponse bonus)
    {
        throw new NotImplementedException("shop");
    }

    public static void ShowPopup(BonusResponse bonus, Action onClose)
    {
        throw new NotImplementedException("shop");
    }
}
