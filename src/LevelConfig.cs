/*
 * Level definition built on the board grid: colour count, target items, generators, weights,
 * tutorial steps and timing switches, plus its JSON form. Row edits and CheckAndFix run the board
 * base first, then keep each tutorial step's rows in the board's shape. Serialize and Deserialize
 * share one Settings object, whose resolver handles config types through their public,
 * non-obsolete instance fields. The level parameters are written under their own "levelParameters"
 * key, and on load they are reattached to this config before CheckAndFix repairs the grid. The two
 * hashes cover either the layout and gates or the whole serialized text.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

public class LevelConfig : LevelConfigBoard
{
    public int numberOfColours = 5;
    public List<ItemCount> TargetCandies = new List<ItemCount>();
    public List<ItemGeneratorConfig> ItemGenerator = new List<ItemGeneratorConfig>();
    public List<CandyWeight> ChangelingWeights = new List<CandyWeight>();
    public List<TutorialStep> tutorial = new List<TutorialStep>();
    public float addTimeForEveryMove;
    public float ChocolateSpawnDelay;
    public bool ignoreComboOnMove;
    public bool disableDynamicBorderGenerators;

    public bool IsChocolateTimer
    {
        // Any positive delay turns the chocolate timer on; zero or a negative delay leaves it off.
        get { return ChocolateSpawnDelay > 0; }
    }

    public IEnumerable<WinTarget> allWinTargets
    {
        get
        {
            // Yields exactly one target, and it holds this config's TargetCandies list itself
            // rather than a copy.
            yield return new WinTarget { WinCondition = WinCondition, TargetCandies = TargetCandies };
        }
    }

    public override void AddRow(int y)
    {
        base.AddRow(y);
        foreach (TutorialStep step in tutorial)
        {
            // List.Insert needs y to be at most Count, so a step with fewer rows than y is left
            // alone. For example, a step with 3 rows gets a row appended for y = 3 and is skipped
            // for y = 5.
            if (step.rows.Count >= y)
            {
                TutorialRow row = new TutorialRow();
                for (int x = 0; x < numberOfColumns; ++x)
                {
                    row.cells.Add(new TutorialCell());
                }
                step.rows.Insert(y, row);
            }
        }
    }

    public override void RemoveRow(int y)
    {
        int before = numberOfRows;
        base.RemoveRow(y);
        // The base ignores a bad index and refuses to remove the last row; an unchanged row count
        // shows that nothing was removed, so the tutorial rows are left as they are.
        if (numberOfRows == before)
        {
            return;
        }
        foreach (TutorialStep step in tutorial)
        {
            if (y < step.rows.Count)
            {
                step.rows.RemoveAt(y);
            }
        }
    }

    public override void CheckAndFix()
    {
        base.CheckAndFix();
        foreach (TutorialStep step in tutorial)
        {
            // Steps that have no rows stay empty; all other steps are trimmed or padded to the
            // board's rows and cells.
            FitToRows(step.rows, r => r.cells);
        }
    }

    public override int GetNeededScoreFor(int stars)
    {
        // Stars below 1 count as 1. With TargetScore 1000, 0 or 1 star needs 1000 and 3 stars need
        // 3000.
        return TargetScore * Math.Max(1, stars);
    }

    public override string GetLostTargetText(LostCondition lostCondition)
    {
        // The key is "Lost" plus the enum name, e.g. "LostMovesOut"; an unknown key comes back
        // from Localization unchanged.
        return Localization.Get("Lost" + lostCondition);
    }

    public override string GetShortTargetText()
    {
        if (WinCondition == WinCondition.Scores)
        {
            return GetTargetText();
        }
        return Localization.Get("Target" + WinCondition);
    }

    public override string GetFullTargetText()
    {
        string text = GetShortTargetText();
        foreach (ItemCount item in TargetCandies)
        {
            string description = CandyHelper.GetItemCountDescription(item);
            if (description != null)
            {
                // Each item with a description adds one line under the short text; items whose
                // description is null add nothing.
                text += "\n" + description;
            }
        }
        return text;
    }

    public override string Serialize()
    {
        JObject o = JObject.FromObject(this, JsonSerializer.Create(Settings));
        o["levelParameters"] = JObject.FromObject(levelParameters, JsonSerializer.Create(Settings));
        return o.ToString(Formatting.None);
    }

    public static LevelConfigAbstract Deserialize(string json, LevelConfig levelConfig)
    {
        JObject o = JObject.Parse(json);
        JsonSerializer serializer = JsonSerializer.Create(Settings);
        using (JsonReader reader = o.CreateReader())
        {
            // Fills the passed instance. With Replace, lists present in the JSON take the place of
            // the default lists instead of being appended to, and null JSON values leave their
            // fields untouched.
            serializer.Populate(reader, levelConfig);
        }
        JToken parameters = o["levelParameters"];
        if (parameters != null)
        {
            LevelParameters lp = parameters.ToObject<LevelParameters>(serializer);
            // The back-reference is set by hand after the parameters are read.
            lp.levelConfig = levelConfig;
            levelConfig.SetLevelParameters(lp);
        }
        // Runs after population, so short or missing rows in the JSON are padded up to
        // numberOfRows and numberOfColumns.
        levelConfig.CheckAndFix();
        return levelConfig;
    }

    public override string GetStructureHash()
    {
        // Uses default Json.NET settings on rows and gates only, so changing targets or other
        // options leaves this hash as it was.
        return Encryption.Sha1ToBase64(JsonConvert.SerializeObject(rows) + JsonConvert.SerializeObject(gate));
    }

    public override string GetFullHash()
    {
        return Encryption.Sha1ToBase64(Serialize());
    }

    /// <summary>
    /// Enums are written by name through StringEnumConverter.
    /// </summary>
    static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
    {
        ContractResolver = new FieldsResolver(),
        ObjectCreationHandling = ObjectCreationHandling.Replace,
        NullValueHandling = NullValueHandling.Ignore,
        Converters = { new Newtonsoft.Json.Converters.StringEnumConverter() },
    };

    class FieldsResolver : DefaultContractResolver
    {
        protected override List<MemberInfo> GetSerializableMembers(Type objectType)
        {
            if (!typeof(LevelConfigAbstract).IsAssignableFrom(objectType))
            {
                // For other types, the default members are kept except fields whose declared type
                // derives from UnityEngine.Object.
                return base.GetSerializableMembers(objectType).FindAll(m => !(m is FieldInfo) || !typeof(UnityEngine.Object).IsAssignableFrom(((FieldInfo)m).FieldType));
            }
            List<MemberInfo> members = new List<MemberInfo>();
            // Walks from the concrete type up through its bases until MonoBehaviour. DeclaredOnly
            // adds each field once, at the type that declares it, with the most derived fields
            // listed first.
            for (Type t = objectType; t != typeof(UnityEngine.MonoBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    // Fields marked Obsolete are neither written nor read.
                    if (!f.IsDefined(typeof(ObsoleteAttribute)))
                    {
                        members.Add(f);
                    }
                }
            }
            return members;
        }
    }
}
