/*
 * Placement and meta data of one level: a back-reference to its config, total and in-campaign
 * index, type, what follows the level, intro scene, requirements, rewards and dynamic difficulty
 * values. LevelConfig.Deserialize sets levelConfig itself after reading the rest.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class LevelParameters
{
    public LevelConfigAbstract levelConfig;
    public int indexTotal;
    public Campaign campaign;
    public int index;
    public LevelType levelType;
    public ActionAfterLevelKind actionAfterLevelKind;
    public string IntroScene = string.Empty;
    public LevelRequirements requirements;
    public LevelRequirements requirementsAutomatic;
    public List<Reward> rewards;
    public float dynamicDifficultyBonus;
    public float dynamicDifficultyFailInterval;
    public LevelDifficultyCategory levelDifficultyCategory;
}
