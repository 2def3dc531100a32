/*
 * Holds the game's level list in one of two forms: a legacy list of level configs, or a list of
 * level parameters that each point at a config. IsMigrated chooses which list is used.
 * InitializeLevels creates one persistent instance from the configured prefab and calls
 * Initialize. Initialize sorts the list, registers each level with The.campaigns by campaign and
 * index, and raises OnInitLevels. Outside the editor and web player, it also starts a loop that
 * polls the level server every ten minutes. Downloaded full levels and patches are kept in
 * PlayerPrefs next to a salted hash, read back by FillLevels through GetLevelOverride, and every
 * successful download clears and refills the campaigns.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Puzzle2dLogic;
using UnityEngine;

/// <summary>
/// Awake also runs in the editor, so the list is sorted whenever the prefab loads there.
/// </summary>
[ExecuteInEditMode]
public class AllLevels : MonoBehaviour
{
  /// <summary>
  /// The single runtime copy created by InitializeLevels; while it is set, InitializeLevels does
  /// nothing.
  /// </summary>
  public static AllLevels instance;
  [HideInInspector]
  public string id;
  /// <summary>
  /// Fallback for CurrentVersion when no level version is saved; reset to 0 on Initialize and
  /// whenever a cached level fails its checks.
  /// </summary>
  private static int installedLevelsVersion = 0;
  /// <summary>
  /// Set once by StartLevelsUpdate and never cleared, so the polling coroutine starts at most once
  /// per object.
  /// </summary>
  private bool updatingProcess = false;
  /// <summary>
  /// Blocks overlapping patch requests; set before the request is sent and cleared first thing in
  /// its callback.
  /// </summary>
  private bool patchDownloadStarted = false;
  public delegate void OnInitLevelsHandler();
  public static event OnInitLevelsHandler OnInitLevels;

  /// <summary>
  /// Migrated storage: each entry points to its level config, which gets the entry handed back in
  /// GetLevels and SortLevels.
  /// </summary>
  [SerializeField]
  public List<LevelParameters> levelParameters = new List<LevelParameters>();
  /// <summary>
  /// Legacy storage, used only while it holds more entries than levelParameters.
  /// </summary>
  [SerializeField]
  public List<LevelConfigAbstract> Levels = new List<LevelConfigAbstract>();

  /// <summary>
  /// Lazily yields configs from the active list, and in migrated form reattaches each parameter
  /// entry to its config. A null entry yields null instead of being skipped, so positions match
  /// GetLevel indexes.
  /// </summary>
  public IEnumerable<LevelConfigAbstract> GetLevels() {
    if (IsMigrated()) {
      foreach (var level in levelParameters) {
        if (level != null && level.levelConfig != null) {
          level.levelConfig.SetLevelParameters(level);
        }
        yield return level == null ? null : level.levelConfig;
      }
    } else {
      foreach (var level in Levels) {
        yield return level;
      }
    }
  }

  /// <summary>
  /// Static, so it outlives any one instance; Initialize returns early once it is true, and
  /// ClearLevels resets it before a refill.
  /// </summary>
  public static bool levelsFilled = false;

  /// <summary>
  /// Returns null when the list is usable, otherwise a message for the first problem found: no
  /// entries, or a null entry (including a migrated entry without a config).
  /// </summary>
  public string GetIntegrityCheckError() {
    var levels = GetLevels();
    if (!levels.Any()) {
      return "Zero levels found in AllLevelPrefab";
    }
    foreach (var level in levels) {
      if (level == null) {
        return "Found empty level in AllLevelPrefab";
      }
    }
    return null;
  }

  /// <summary>
  /// Index is a zero-based position in the active list, not a campaign level number.
  /// </summary>
  public LevelConfigAbstract GetLevel(int index) {
    return IsMigrated() ? levelParameters[index].levelConfig : Levels[index];
  }

  public void SetLevel(LevelConfigAbstract newLevel, int i) {
    if (IsMigrated()) {
      levelParameters[i] = newLevel.levelParameters;
    } else {
      Levels[i] = newLevel;
    }
  }

  /// <summary>
  /// Empties both lists, so IsMigrated becomes true (0 &gt;= 0) and later Add calls go to
  /// levelParameters.
  /// </summary>
  public void Clear() {
    Levels.Clear();
    levelParameters.Clear();
  }

  public void Add(LevelConfigAbstract level) {
    if (IsMigrated()) {
      levelParameters.Add(level.levelParameters);
    } else {
      Levels.Add(level);
    }
  }

  public int Count {
    get { return IsMigrated() ? levelParameters.Count : Levels.Count; }
  }

  void Awake() {
    SortLevels();
  }

  /// <summary>
  /// Levels are sorted before FillLevels registers them, and OnInitLevels listeners run only after
  /// The.campaigns is filled. The static levelsFilled flag makes repeated calls no-ops.
  /// </summary>
  internal void Initialize() {
    if (levelsFilled) {
      return;
    }
    installedLevelsVersion = 0;
    SortLevels();
    FillLevels();
    if (OnInitLevels != null) {
      OnInitLevels();
    }
    if (UpdatesEnabled()) {
      StartLevelsUpdate();
    }
    GuiBase.UpdateResourceListeners(
      ResourceType.Star,
      "Updating stars on filled Campaign Levels");
    GuiBase.UpdateResourceListeners(
      ResourceType.Campaigns,
      "Updating stars for campaign on filled Campaign Levels");
    levelsFilled = true;
  }

  private bool UpdatesEnabled() {
    return The.setup.levelUpdatesEnabled &&
    !Application.isEditor && !Utils.IsWebPlayer();
  }

  private void StartLevelsUpdate() {
    if (updatingProcess) {
      return;
    }
    updatingProcess = true;
    StartCoroutine(UpdateLevelsFromServerLoop());
  }

  /// <summary>
  /// Waits for the full-level download to finish. For authorized users it then sends a patch
  /// request without waiting for the answer. It then sleeps 600 seconds before the next round.
  /// </summary>
  private System.Collections.IEnumerator UpdateLevelsFromServerLoop() {
    while (true) {
      yield return StartCoroutine(UpdateLevelsFromServer());
      if (Auth.IsAuthorized()) {
        UpdatePatchLevelsFromServer();
      }
      yield return new WaitForSeconds(600.0f);
    }
  }

  /// <summary>
  /// Forgets only the registered campaigns; the level lists and PlayerPrefs caches stay so
  /// FillLevels can rebuild from them.
  /// </summary>
  private void ClearLevels() {
    levelsFilled = false;
    The.campaigns.Clear();
  }

  /// <summary>
  /// The first pass registers each bundled level under its campaign and one-based index and groups
  /// them in per-campaign buckets; index 0 is logged and left out. The second pass walks every
  /// Campaign value from slot 1 to the larger of the cached maximum and the registered count,
  /// swapping in a valid downloaded override. For example, 30 bundled levels and a cached maximum
  /// of 32 give slots 1–32, where 31 and 32 can only come from the cache.
  /// </summary>
  private void FillLevels() {
    var campaignBuckets
      = new Dictionary<Campaign, Dictionary<int, LevelConfigAbstract>>();
    var i = 0;
    foreach (var level in GetLevels()) {
      if (level != null) {
        if (level.levelParameters.index == 0) {
          Debug.LogError(level + " has no index", level);
        } else {
          if (!campaignBuckets.ContainsKey(level.levelParameters.campaign)) {
            campaignBuckets.Add(level.levelParameters.campaign,
            new Dictionary<int, LevelConfigAbstract>());
          }
          // Dictionary.Add throws ArgumentException if two bundled levels share a campaign and
          // index, ending FillLevels here.
          campaignBuckets[level.levelParameters.campaign].Add(
            level.levelParameters.index, level);

          The.campaigns.Set(
            level.levelParameters.campaign, level.levelParameters.index, level);
        }
      } else {
        Debug.LogError("Level null in " +
          transform.name + " at " + i, gameObject);
      }
      i++;
    }

    foreach (Campaign currentCampaignEnum in
      Enum.GetValues(typeof(Campaign))) {
      var levelCount = Mathf.Max(
        GetMaxIndexOfCachedLevel(currentCampaignEnum),
        The.campaigns.GetLevelCount(currentCampaignEnum));
      Dictionary<int, LevelConfigAbstract> bucket
        = null;
      campaignBuckets.TryGetValue(
        currentCampaignEnum,
        out bucket);

      // Campaigns with no bundled or cached levels are skipped without logging.
      if (levelCount == 0) {
        continue;
      }

      for (var levelIndex = 1; levelIndex <= levelCount; ++levelIndex) {
        LevelConfigAbstract levelConfig = null;
        if(bucket != null) {
          bucket.TryGetValue(levelIndex, out levelConfig);
        }

        // The bundled level is passed in so a stored patch can still apply to it when no full
        // download is cached.
        LevelConfigAbstract levelOverride = GetLevelOverride(
          currentCampaignEnum, levelIndex, levelConfig);
        if(levelOverride != null) {
          levelConfig = levelOverride;
        }

        // Registers under the level's own campaign and index, which for a cached level come from
        // its JSON.
        if (levelConfig != null) {
          The.campaigns.Set(
            levelConfig.levelParameters.campaign, levelConfig.levelParameters.index,
            levelConfig);
        } else {
          Debug.LogError(string.Format(
            "No level {0}for campaign {1}", levelIndex, currentCampaignEnum));
        }
      }

    }
  }

  private int CurrentVersion() {
    return Prefs.GetInt(PrefsKind.levelsVersion, installedLevelsVersion);
  }
  /// <summary>
  /// Asks for levels newer than the current version. The reply is split on the delimiter line:
  /// every chunk but the last is level JSON, and the last is a SHA-1 Base64 hash of the parsed
  /// versions, each followed by ";". For example, versions 5 and 7 must match the hash of "5;7;".
  /// Nothing is stored unless the hashes match, so a truncated or altered reply is dropped as a
  /// whole.
  /// </summary>
  private System.Collections.IEnumerator UpdateLevelsFromServer() {
    Debug.Log("Updating level VERSION. Current: " + CurrentVersion());

    var request = new WWW(string.Format(
      "{0}?game={1}&version={2}", The.config.levelsUpdateUrl,
      The.config.bundleID, CurrentVersion()));
    yield return request;
    // Network errors end the round quietly; the loop tries again ten minutes later.
    if (!string.IsNullOrEmpty(request.error)) {
      yield break;
    }
    try {
      Debug.Log(">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>");
      var levelsAndHash = request.text.Split(new[] {"\n{DELIMITER}\n"},
        StringSplitOptions.RemoveEmptyEntries);
      if (levelsAndHash.Length <= 0) {
        Debug.LogWarning("No response from levels server");
      } else {
        var newLevelsCount = 0;
        var builder = new System.Text.StringBuilder();
        // This pass only builds the version string; nothing is saved until the hash is checked.
        for (var i = 0; i < levelsAndHash.Length - 1; ++i) {
          var levelJson = levelsAndHash[i];
          var updateLevel = GlobalLogic.CreateLevelFromJson(levelJson);
          if (updateLevel != null) {
            builder.AppendFormat("{0};", updateLevel.version);

            ++newLevelsCount;
          } else {
            Debug.LogError("Cannot parse level " + levelJson);
          }
        }
        var outHash = Encryption.Sha1ToBase64(builder.ToString());
        var refHash = levelsAndHash[levelsAndHash.Length - 1];

        // On a match, levels are parsed again and each is stored as a complete override with its
        // own hash. The cached maximum index for its campaign is raised.
        if (outHash == refHash) {
          var installedLevelVersion = 0;
          for (var i = 0; i < levelsAndHash.Length - 1; ++i) {
            var levelJson = levelsAndHash[i];
            var updateLevel = GlobalLogic.CreateLevelFromJson(levelJson);
            if (updateLevel != null) {
              Debug.Log("Updated " + updateLevel.levelParameters.campaign +
              "/" + updateLevel.levelParameters.index + " "
              + updateLevel.Name + " " + updateLevel.version);

              SetLevelOverrideComplete(
                updateLevel, UpdateKind.Complete, levelJson);
              UpdateMaxIndexOfCachedLevels(
                updateLevel.levelParameters.campaign,
                updateLevel.levelParameters.index);
              // The highest version seen is saved, so the next request asks only for newer levels.
              installedLevelVersion = Mathf.Max(updateLevel.version,
                                               installedLevelVersion);
              ++newLevelsCount;
            } else {
              Debug.LogError("Cannot parse level " + levelJson);
            }
          }
          Debug.Log("Updated count " + newLevelsCount + " at version "
          + installedLevelVersion);
          // Saving and refilling run only if at least one level parsed; the refill lets new levels
          // replace bundled ones in The.campaigns.
          if (newLevelsCount > 0) {
            Prefs.SetInt(PrefsKind.levelsVersion, installedLevelVersion);
            Prefs.Save();
            ClearLevels();
            FillLevels();
          }
        } else {
          Debug.LogWarning("Hashes are not equal " + outHash + " != " + refHash);
        }
      }
    } catch (Exception exception) {
      // Exceptions from parsing or storing are logged and not rethrown, so the polling loop keeps
      // running.
      Debug.LogError(exception);
    }
  }

  /// <summary>
  /// Only raises the stored maximum and never lowers it; FillLevels uses it to know how many slots
  /// to fill.
  /// </summary>
  private void UpdateMaxIndexOfCachedLevels(
    Campaign campaign, int index) {
    var maxLevel = GetMaxIndexOfCachedLevel(campaign);
    if (maxLevel < index) {
      PlayerPrefs.SetInt(
        GetMaxIndexOfCachedLevelStorageKey(campaign), index);
    }
  }

  /// <summary>
  /// Sends the current patch number along with the level indexes grouped by version. For example,
  /// two levels at version 3 with indexes 4 and 9 give {3: [4, 9]}. The reply is handled in the
  /// callback.
  /// </summary>
  private void UpdatePatchLevelsFromServer() {
    if (patchDownloadStarted) {
      return;
    }
    patchDownloadStarted = true;
    int currentPatch = Prefs.GetInt(PrefsKind.levelsPatch, 0);
    Dictionary<int, List<int>> cachedLevels
      = new Dictionary<int, List<int>>();
    foreach (var level in GetLevels()) {
      if (level == null) {
        continue;
      }
      if (!cachedLevels.ContainsKey(level.version)) {
        cachedLevels[level.version] = new List<int>();
      }
      cachedLevels[level.version].Add(level.levelParameters.index);
    }

    Server.SendPostRequest(
      LevelConfigPatchRequest.CreateRequest(
        GlobalSetup.gameId, cachedLevels, currentPatch),
      (req) => {
        // Cleared before decoding, so a failed or empty reply still allows the next request.
        patchDownloadStarted = false;
        try {
          LevelConfigPatchResponse response
            = WWWRequestEncoder.DecodeResponse(
              req, LevelConfigPatchResponse.Deserialize);
          // A missing or empty list ends handling without changing the saved patch number.
          if (response == null || response.levels == null
            || response.levels.Count == 0) {
            return;
          }
          foreach (var patch in response.levels) {
            // A patch without its own version takes the response's version, which is what
            // GetLevelOverride compares with the level.
            if (patch.patchVersion == 0) {
              patch.patchVersion = response.patchVersion;
            }

            SetLevelOverridePatch(patch, UpdateKind.Patch);

            // Subtracts one from the number CampaignLevelIndex returns to get a list position; the
            // level found is used only for logging old and new limits.
            var level = GetLevel(
              CampaignLevelIndex.GetLevelNumber(
                patch.campaign, patch.level) - 1);
            if (level == null) {
              Debug.LogWarning(string.Format(
                "Patch applied for unexisting level: {0}-{1}",
                patch.campaign, patch.level));
            } else {
              Debug.Log(string.Format(
                "Patched level {0}-{1} | Moves: {2} -> {3} | Time: {4} -> {5}",
                patch.campaign, patch.level,
                level.MoveLimit, patch.moves, level.TimeLimit, patch.time));
            }
          }
          Debug.Log(
            "Patch: " + currentPatch + " -> " + response.patchVersion);
          // The saved patch number is sent with the next request; the refill then makes the stored
          // patches take effect.
          Prefs.SetInt(PrefsKind.levelsPatch, response.patchVersion);
          Prefs.Save();
          ClearLevels();
          FillLevels();
        } catch (Exception exception) {
          Debug.LogError(exception);
        }
      });
  }

  /// <summary>
  /// Stores the JSON under a key built from campaign, index and kind, with its hash under a
  /// matching key; GetLevelOverride rejects the JSON if they disagree.
  /// </summary>
  private void SetLevelOverrideComplete(
    LevelConfigAbstract level, UpdateKind kind, string json) {
    PlayerPrefs.SetString(GetLevelStorageKey(
      level.levelParameters.campaign,
      level.levelParameters.index,
      kind),
      json);
    var levelHash = GetLevelHash(
      level.levelParameters.campaign,
      level.levelParameters.index,
      json);
    PlayerPrefs.SetString(GetLevelHashKey(
      level.levelParameters.campaign,
      level.levelParameters.index,
      kind),
      levelHash);
  }

  private void SetLevelOverridePatch(
    LevelConfigPatch patch, UpdateKind kind) {
    var index = patch.level;
    var campaign = patch.campaign;
    var patchJson = patch.Serialize();
    PlayerPrefs.SetString(GetLevelStorageKey(campaign, index, kind), patchJson);
    var patchHash = GetLevelHash(campaign, index, patchJson);
    PlayerPrefs.SetString(GetLevelHashKey(campaign, index, kind), patchHash);
  }

  /// <summary>
  /// Hashes the JSON together with fixed text, the campaign and the index, so JSON copied under
  /// another level's key fails the check.
  /// </summary>
  private static string GetLevelHash(
    Campaign campaign, int index, string json) {
    var inputSring = string.Format(
      "Xex908{0}@#$%^&*({1}{2}", json, campaign, index);
    var levelHash = Encryption.Sha1ToBase64(inputSring);
    return levelHash;
  }

  private int GetMaxIndexOfCachedLevel(Campaign campaign) {
    return PlayerPrefs.GetInt(
      GetMaxIndexOfCachedLevelStorageKey(campaign), 0);
  }

  private static string GetMaxIndexOfCachedLevelStorageKey(
    Campaign campaign) {
    return string.Format("MaxIndexOfCachedLevel{0}", campaign);
  }

  /// <summary>
  /// Returns the level for one slot: a valid cached complete download if present, otherwise
  /// oldLevel, with any stored patch applied when its patchVersion is higher. A cached download
  /// that fails its hash or predates the build yields null, and the saved version is reset to 0 so
  /// the next request downloads everything. FillLevels then keeps the bundled level.
  /// </summary>
  private LevelConfigAbstract GetLevelOverride(
    Campaign campaign, int index, LevelConfigAbstract oldLevel) {
    var json = PlayerPrefs.GetString(
      GetLevelStorageKey(campaign, index, UpdateKind.Complete));
    LevelConfigAbstract newLevel;
    if (!string.IsNullOrEmpty(json)) {
      newLevel = GlobalLogic.CreateLevelFromJson(json);
      var hash = GetLevelHash(
        newLevel.levelParameters.campaign,
        newLevel.levelParameters.index,
        json);
      var cachedHash = PlayerPrefs.GetString(
        GetLevelHashKey(newLevel.levelParameters.campaign,
                        newLevel.levelParameters.index,
                        UpdateKind.Complete));
      if (hash != cachedHash) {
        Debug.LogError("Cached level " + index + " is broken");
        installedLevelsVersion = 0;
        Prefs.SetInt(PrefsKind.levelsVersion, installedLevelsVersion);
        Prefs.Save();
        return null;
      }
      if (newLevel.version < The.config.buildTime) {
        Debug.LogError(
          "Cached level " + index + " is too old " + newLevel.version + " < " +
          The.config.buildTime);
        installedLevelsVersion = 0;
        Prefs.SetInt(PrefsKind.levelsVersion, installedLevelsVersion);
        Prefs.Save();
        return null;
      }
    } else {
      newLevel = oldLevel;
    }
    var patchStringJson = PlayerPrefs.GetString(
      GetLevelStorageKey(campaign, index, UpdateKind.Patch));
    if (!string.IsNullOrEmpty(patchStringJson)) {
      var patch = LevelConfigPatch.Deserialize(patchStringJson);
      // The patch is skipped when there is no level or its version is not newer than the level's.
      if (newLevel != null && patch.patchVersion > newLevel.patchVersion) {
        newLevel.ApplyPatch(patch);
      }
    }
    return newLevel;
  }

  /// <summary>
  /// For a campaign value named X, index 5 and kind Complete, this gives "levelX5Complete"; the
  /// parts are joined with no separator.
  /// </summary>
  private static string GetLevelStorageKey(
    Campaign campaign, int index, UpdateKind kind) {
    return
      string.Format("level{0}{1}{2}", campaign, index, kind);
  }

  private static string GetLevelHashKey(
    Campaign campaign, int index, UpdateKind kind) {
    return
      string.Format("level{0}{1}{2}Hash", campaign, index, kind);
  }

  /// <summary>
  /// GlobalLogic.Cheats runs on every call; the F6 save shortcut is checked only when cheats are
  /// enabled.
  /// </summary>
  internal void Cheats() {
    GlobalLogic.Cheats();
    if (!GlobalSetup.cheats) {
      return;
    }
    if (Utils.GetKeyDown(KeyCode.F6)) {
      Saves.SaveProgress();
    }
  }

  /// <summary>
  /// True when levelParameters has at least as many entries as Levels, including when both are
  /// empty; every accessor picks its list by this.
  /// </summary>
  public bool IsMigrated() {
    return levelParameters.Count >= Levels.Count;
  }

  /// <summary>
  /// Attaches each parameter entry to its config, sorts by campaign then index, and logs every
  /// total index from 1 to the largest present that no level has. The gap check rescans the list
  /// for each number.
  /// </summary>
  public void SortLevels() {
    if (IsMigrated()) {
      var i = 0;
      foreach (var level in levelParameters) {
        // Incremented before the null checks, so logged positions are one-based.
        ++i;
        if (level == null) {
          Debug.LogError("Level is null at position: " + i);
          continue;
        }
        if (level.levelConfig == null) {
          Debug.LogError("levelConfig is null for level " + level.indexTotal
            + " at position: " + i);
          continue;
        }

        level.levelConfig.SetLevelParameters(level);
      }
    }

    if (IsMigrated()) {
      levelParameters.Sort(
        (x, y) => CompareIndexes(x == null ? null : x.levelConfig,
          y == null ? null : y.levelConfig));
    } else {
      Levels.Sort(
        CompareIndexes);
    }

    var max = 0;

    foreach (var level in GetLevels()) {
      if (level != null && max < level.levelParameters.indexTotal) {
        max = level.levelParameters.indexTotal;
      }
    }

    // For example, total indexes 1, 2 and 4 give max 4 and an error for 3.
    for (var i = 1; i <= max; ++i) {
      var found = false;

      foreach (var level in GetLevels()) {
        if (level != null && level.levelParameters.indexTotal == i) {
          found = true;
        }
      }

      if (found == false) {
        Debug.LogError("LevelConfig with total index " + i + " not found in AllLevels");
      }
    }
  }

  /// <summary>
  /// Orders by campaign enum value, then by index, with nulls last; for example, indexes 3 and 7 in
  /// one campaign give -4, so 3 sorts first.
  /// </summary>
  private int CompareIndexes(
    LevelConfigAbstract config1, LevelConfigAbstract config2) {
    if (config1 == null && config2 == null) {
      return 0;
    }
    if (config1 == null) {
      return 1;
    }
    if (config2 == null) {
      return -1;
    }
    if (config1.levelParameters.campaign != config2.levelParameters.campaign) {
      return (int)config1.levelParameters.campaign -
        (int)config2.levelParameters.campaign;
    }
    return config1.levelParameters.index - config2.levelParameters.index;
  }

  /// <summary>
  /// Creates the persistent instance once, after checking project settings; later calls return at
  /// once.
  /// </summary>
  public static void InitializeLevels() {
    if (instance != null) {
      return;
    }
    GlobalSetup.CheckProjectSettings();
    instance = Instantiate(The.config.allLevelsPrefab.gameObject).
      GetComponent<AllLevels>();
    DontDestroyOnLoad(instance.gameObject);
    instance.Initialize();
  }

  public void OnConnectedToServer() {
    if (!UpdatesEnabled()) {
      return;
    }
    UpdatePatchLevelsFromServer();
  }

  public LevelParameters GetLevelParameters(int index) {
    return !IsMigrated() ? Levels[index].levelParameters : levelParameters[index];
  }

  /// <summary>
  /// The null placeholder is yielded as null by GetLevels and reported by GetIntegrityCheckError.
  /// </summary>
  public void InsertEmpty(int i) {
    if (IsMigrated()) {
      levelParameters.Insert(i, null);
    } else {
      Levels.Insert(i, null);
    }
  }

  public void RemoveLevel(int i) {
    if (IsMigrated()) {
      levelParameters.RemoveAt(i);
    } else {
      Levels.RemoveAt(i);
    }
  }

  /// <summary>
  /// Renumbers levels in list order: the n-th entry gets total index n and the campaign and index
  /// CampaignLevelIndex derives from n.
  /// </summary>
  public void Reorder() {
    var total = 0;
    foreach (var level in GetLevels()) {
      total++;
      var levelIndex = CampaignLevelIndex.GetCampaignLevelIndex(total, true);
      level.SetIndexTotal(total);
      level.SetCampaignIndex(levelIndex.campaign, levelIndex.levelIndex);
    }
  }
}
