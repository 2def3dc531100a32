/*
 * Applies rewards to player state and builds their display text. The three Process overloads all
 * lead into the first one, which switches on RewardType and sends the amount to Wealth, to
 * progress gold, to bought stars, to booster counts or to artifact counts. The progress-based
 * types save progress right away. The remaining helpers map a reward to an icon tag, a localized
 * name and a sprite name. ShowPopup uses these to choose between the daily bonus popup and a small
 * item popup.
 */
using System;
using Core;

public static class RewardHelper
{
    /// <summary>
    /// Only ITEM uses artifactCount; every other branch uses amount. The Wealth branches tag the
    /// income as BonusIncome. GOLD, STARS and ITEM call Saves.SaveProgress here, while RUBIES,
    /// LIFE, UNLIMITED_LIVES and BOOSTER do not save in this method.
    /// </summary>
    public static void Process(RewardType rewardType, int amount, SpellKind spellKind, ArtifactKind artifactKind, int artifactCount)
    {
        switch (rewardType)
        {
            case RewardType.RUBIES:
                Wealth.Add(WealthType.RUBIES, amount, TransactionType.BonusIncome);
                break;
            case RewardType.LIFE:
                Wealth.Add(WealthType.LIVES, amount, TransactionType.BonusIncome);
                IntegrationCallbacks.OnLiveGained();
                break;
            case RewardType.UNLIMITED_LIVES:
                Wealth.AddUnlimitedLives(amount);
                IntegrationCallbacks.OnLiveGained();
                break;
            case RewardType.GOLD:
                The.progress.AddGold(amount);
                Saves.SaveProgress();
                break;
            case RewardType.STARS:
                ProgressLogic.AssignBoughtStars(amount);
                Saves.SaveProgress();
                break;
            case RewardType.BOOSTER:
                GlobalLogic.AddBoosterCount(spellKind, amount);
                break;
            case RewardType.ITEM:
                // Reuses the first artifact entry of that kind and adds a new entry only when none
                // exists, so each kind accumulates in a single entry.
                Artifact artifact = The.progress.Artifacts.Find(a => a.kind == artifactKind);
                if (artifact == null)
                {
                    artifact = new Artifact { kind = artifactKind };
                    The.progress.Artifacts.Add(artifact);
                }
                artifact.count += artifactCount;
                Saves.SaveProgress();
                break;
        }
    }

    public static void Process(BonusResponse bonus)
    {
        // Bonus responses carry no spell or artifact kind, so bonus.amount is passed both as the
        // amount and as the artifact count.
        Process(bonus.rewardType, bonus.amount, SpellKind.None, ArtifactKind.None, bonus.amount);
    }

    public static void Process(Reward reward, int multiplier)
    {
        // Both the amount and the artifact count are scaled: an amount of 5 with a multiplier of 3
        // grants 15.
        Process(reward.rewardType, reward.amount * multiplier, reward.spellKind, reward.artifactKind, reward.amount * multiplier);
    }

    /// <summary>
    /// Returns a font markup tag; BOOSTER and ITEM fall through to the default gift tag.
    /// </summary>
    public static string GetFontIcon(RewardType rewardType)
    {
        switch (rewardType)
        {
            case RewardType.RUBIES:
                return "[ruby]";
            case RewardType.GOLD:
                return "[gold]";
            case RewardType.LIFE:
            case RewardType.UNLIMITED_LIVES:
                return "[life]";
            case RewardType.STARS:
                return "[star]";
            default:
                return "[gift]";
        }
    }

    public static string GetRewardName(BonusResponse bonus, bool withAmount)
    {
        // The unit text is looked up from the enum name. For RUBIES with amount 3 and withAmount
        // true, the result is "3 " followed by that unit text.
        string name = LanguageUtils.GetUnits(bonus.amount, bonus.rewardType.ToString());
        return withAmount ? bonus.amount + " " + name : name;
    }

    public static string GetRewardSpriteName(BonusResponse bonus)
    {
        // The sprite name is "Reward" followed by the enum name, for example RewardGOLD.
        return "Reward" + bonus.rewardType;
    }

    public static void ShowPopup(BonusResponse bonus, Action onClose)
    {
        // A non-empty config goes to DailyBonusPopup. A null or empty config shows a
        // SmallItemPopup with the sprite and the name and no buttons, because both captions and
        // both actions are null.
        if (bonus.config != null && bonus.config.Count > 0)
        {
            DailyBonusPopup.ShowPopup(bonus, onClose);
        }
        else
        {
            SmallItemPopup.ShowPopup(GetRewardSpriteName(bonus), string.Empty, GetRewardName(bonus, true), null, null, null, null, onClose);
        }
    }
}
