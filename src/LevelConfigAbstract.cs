/*
 * Base for a level definition kept on a scene object: limits, win condition, author data and
 * versions. It also carries a LevelParameters object that is built from the obsolete serialized
 * fields when needed. Subclasses supply scoring, texts, hashing and serialization. The setters
 * write to both the legacy fields and the parameters so the two stay equal. Move and time limits
 * are raised by GlobalLogic dynamic difficulty only while the game runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class LevelConfigAbstract : MonoBehaviour
{
    private LevelParameters _levelParameters;
    public const int AuthorMaxLength = 40;
    public const int AuthorEmailMaxLength = 50;
    public const int DescriptionMaxLength = 200;

    [Header("Level Parameters - do not use after migration")]
    [System.ObsoleteAttribute("Use levelParameters")]
    public int IndexTotal;
    [System.ObsoleteAttribute("Use levelParameters")]
    public Campaign Campaign;
    [System.ObsoleteAttribute("Use levelParameters")]
    public int Index;
    [System.ObsoleteAttribute("Use levelParameters")]
    public LevelType levelType;
    [System.ObsoleteAttribute("Use levelParameters")]
    public ActionAfterLevelKind actionAfterLevelKind;
    [System.ObsoleteAttribute("Use levelParameters")]
    public string IntroScene = string.Empty;
    [System.ObsoleteAttribute("Use levelParameters")]
    public LevelRequirements requirements;
    [System.ObsoleteAttribute("Use levelParameters")]
    public LevelRequirements requirementsAutomatic;
    [System.ObsoleteAttribute("Use levelParameters")]
    public List<Reward> rewards;
    [System.ObsoleteAttribute("Use levelParameters")]
    public float dynamicDifficultyBonus;
    [System.ObsoleteAttribute("Use levelParameters")]
    public float dynamicDifficultyFailInterval;
    [System.ObsoleteAttribute("Use levelParameters")]
    public LevelDifficultyCategory levelDifficultyCategory;
    public string author;
    public string authorEmail;
    public string id;
    [TextArea]
    public string description;

    public WinCondition WinCondition;
    [Header("Level Structure")]
    public int TargetScore = 100000;
    public int TimeLimit;
    public int MoveLimit = 50;

    //----------------------

    public int version;
    public int patchVersion;

    public BackgroundKind backgroundKind;
    internal bool firstCompletion;

    public virtual IEnumerable<WinCondition> AllWinConditions
    {
        get
        {
            yield return this.WinCondition;
        }
    }

    public virtual string Name
    {
        get
        {
            // Codename followed by the total index padded to at least two digits, e.g. 7 gives
            // "…07" and 123 gives "…123".
            return string.Format("{0}{1:00}", The.config.codename, this.levelParameters.indexTotal);
        }
    }

    public string FullName
    {
        get
        {
            return string.Format("{0} {1} ({2})", this.description, this.author, this.id);
        }
    }

    public override string ToString()
    {
        return this.levelParameters.campaign + " " + this.levelParameters.index + " " + this.Name;
    }

    /// <summary>
    /// Clamps limits so that none is negative and the target score is at least 1, and trims the
    /// text fields to their maximum lengths. A missing win condition becomes Scores. A level with
    /// neither a move nor a time limit gets one move.
    /// </summary>
    public virtual void CheckAndFix()
    {
        MoveLimit = Mathf.Max(0, MoveLimit);
        TimeLimit = Mathf.Max(0, TimeLimit);
        TargetScore = Mathf.Max(1, TargetScore);

        Utils.LimitLength(ref author, AuthorMaxLength);
        Utils.LimitLength(ref authorEmail, AuthorEmailMaxLength);
        Utils.LimitLength(ref description, DescriptionMaxLength);

        if (WinCondition == global::WinCondition.None)
        {
            WinCondition = global::WinCondition.Scores;
        }

        if (!IsTimeLimit && !IsMoveLimit)
        {
            MoveLimit = 1;// To avoid levels without any lose condition
        }
    }

    //-----------------

    public string GetLevelName()
    {
        return this.Name;
    }

    public string GetTargetText()
    {
        string targetText = string.Format(Localization.Get("TargetScore"), TargetScore);

        return targetText.Trim();
    }

    public abstract int GetNeededScoreFor(int stars);
    public abstract string GetLostTargetText(LostCondition lostCondition);
    public abstract string GetShortTargetText();
    public abstract string GetFullTargetText();

    public virtual bool IsTimeLimit
    {
        get
        {
            return (TimeLimit > 0);
        }
    }

    public virtual bool IsMoveLimit
    {
        get
        {
            return MoveLimit > 0;
        }
    }

    /// <summary>
    /// Outside play mode the raw value is returned, so editor tools see the authored limit rather
    /// than the scaled one.
    /// </summary>
    internal int GetTimeLimit()
    {
        if (Application.isPlaying)
        {
            return GlobalLogic.GetLimitUsingDynamicDifficulty(this, TimeLimit);
        }

        return TimeLimit;
    }

    internal int GetMoveLimit()
    {
        if (Application.isPlaying)
        {
            return GlobalLogic.GetLimitUsingDynamicDifficulty(this, MoveLimit);
        }

        return MoveLimit;
    }

    public LoseConditionForLevelArrange LoseConditionForLevelArrange
    {
        get
        {
            // A move limit takes precedence when a level has both kinds of limit.
            return IsMoveLimit ? LoseConditionForLevelArrange.MoveLimit : IsTimeLimit ? LoseConditionForLevelArrange.TimeLimit : LoseConditionForLevelArrange.None;
        }
    }

    public void AssignRandomUid()
    {
    }

    public abstract string Serialize();

    public Race GetRace()
    {
        return The.campaignSetup.GetRace(levelParameters.campaign);
    }

    public abstract string GetStructureHash();

    public abstract string GetFullHash();

    public virtual string GetWinConditionDescription()
    {
        return string.Format("Level: {0} {1}", this.levelParameters.indexTotal, this.WinCondition);
    }

    public virtual void BeforeSave()
    {
        // The version is the Unix time of the save, so a later save has a higher version.
        version = Utils.GetUnixTime();
        CheckId();
    }

    public void CheckId()
    {
        AssignRandomUid();
    }

    /// <summary>
    /// Default scene index for levels. Subclasses may override it.
    /// </summary>
    public virtual int GetScene()
    {
        return 2;
    }

    public virtual string GetSceneString()
    {
        return string.Empty;
    }

    public void NormalizeName()
    {
        transform.name = Name;
    }

    public void NormalizeIndex()
    {
        string name = transform.name;

        // Strips all trailing digits before appending the total index, e.g. "Level12" with total
        // index 15 becomes "Level15".
        while (name.Length > 0 && char.IsDigit(name.Last()))
        {
            name = name.Remove(name.Length - 1, 1);
        }

        transform.name = name + this.levelParameters.indexTotal;
    }

    /// <summary>
    /// A patch overwrites both limits outright, including with zero, and records its version.
    /// </summary>
    public virtual void ApplyPatch(LevelConfigPatch cfg)
    {
        this.MoveLimit = cfg.moves;
        this.TimeLimit = cfg.time;

        this.patchVersion = cfg.patchVersion;
    }

    public LevelRequirements GetRequirements()
    {
        // A missing requirement set yields a new empty object on each call, so changes to that
        // result are not kept.
        return levelParameters.requirements ?? new LevelRequirements(); // NOTE: Don't use { get { return ... } } for default value
    }

    public LevelRequirements GetAutoUnlockRequirements()
    {
        return levelParameters.requirementsAutomatic ?? new LevelRequirements();
    }

    public LevelParameters levelParameters
    {
        get
        {
            // Rebuilt from the legacy fields when absent or when its total index is 0. A parameter
            // set assigned with a total index of 0 is therefore replaced on the next read.
            if (_levelParameters == null || _levelParameters.indexTotal == 0)
            {
                _levelParameters = CreateLevelParameters();
            }

            return _levelParameters;
        }
    }

    private LevelParameters CreateLevelParameters()
    {
        return new LevelParameters
        {
            levelConfig = this,
            indexTotal = IndexTotal,
            campaign = Campaign,
            index = Index,
            levelType = levelType,
            actionAfterLevelKind = actionAfterLevelKind,
            IntroScene = IntroScene,
            requirements = requirements,
            requirementsAutomatic = requirementsAutomatic,
            rewards = rewards,
            dynamicDifficultyBonus = dynamicDifficultyBonus,
            dynamicDifficultyFailInterval = dynamicDifficultyFailInterval,
            levelDifficultyCategory = levelDifficultyCategory,
        };
    }

    /// <summary>
    /// Stores the given object and copies its values into the legacy fields. This keeps both in
    /// step and stops the getter from rebuilding the object while the total index is non-zero.
    /// </summary>
    public void SetLevelParameters(LevelParameters level)
    {
        _levelParameters = level;
        IndexTotal = level.indexTotal;
        Campaign = level.campaign;
        Index = level.index;
        levelType = level.levelType;
        actionAfterLevelKind = level.actionAfterLevelKind;
        IntroScene = level.IntroScene;
        requirements = level.requirements;
        requirementsAutomatic = level.requirementsAutomatic;
        rewards = level.rewards;
        dynamicDifficultyBonus = level.dynamicDifficultyBonus;
        dynamicDifficultyFailInterval = level.dynamicDifficultyFailInterval;
        levelDifficultyCategory = level.levelDifficultyCategory;
    }

    public void SetCampaignIndex(Campaign campaign, int index)
    {
        this.Campaign = campaign;
        this.levelParameters.campaign = campaign;
        this.Index = index;
        this.levelParameters.index = index;
    }

    public void SetIndexTotal(int totalIndex)
    {
        this.IndexTotal = totalIndex;
        this.levelParameters.indexTotal = totalIndex;
    }

    public virtual void Check()
    {
    }
}
