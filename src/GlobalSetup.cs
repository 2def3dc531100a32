/*
 * Process-wide settings: time scale, cheat and developer switches, platform, and the project
 * config that is loaded from Resources on first access. GetTimeScale picks the bot or the default
 * speed. Both GlobalLogic cheats and pause code re-apply it after changing these flags.
 */
using UnityEngine;

public static class GlobalSetup
{
    public static float defaultTimeScale = 1f;
    public static float botTimeScale = 10f;
    public static bool alphaAnimations = true;
    public static int InviteOnceInDays = 31;
    static ProjectConfig _projectConfig;
    internal static string deviceID;
    public static bool cheats;
    public static string gameId = string.Empty;
    public static BuildTargetGroupDaldeRio platform;
    public static bool showFps;
    public static bool nguiEnabled = true;
    public static bool fakePurchases;
    public static bool encryptRequests = true;

    internal static bool bot;
    internal static bool developer;

    /// <summary>
    /// Used wherever the normal speed must be restored, so changing either scale field takes effect
    /// on the next restore.
    /// </summary>
    public static float GetTimeScale()
    {
        return bot
                   ? botTimeScale
                   : defaultTimeScale;
    }


    /// <summary>
    /// Only the first call stores a config, takes its gameId and sets the device ID. Platform and
    /// the cheats preference are refreshed on every call.
    /// </summary>
    static void SetProjectConfigRaw(ProjectConfig config)
    {
        if (_projectConfig == null)
        {
            _projectConfig = config;

            if (_projectConfig != null)
            {
                gameId = _projectConfig.gameId;
            }

			CommonScript.SetDeviceID();
        }

		platform = Utils.GetPlatform();
		cheats = Prefs.GetInt(PrefsKind.Cheats, 0) == 1;
    }

    public static void CheckProjectSettings()
    {
        // Loads the "ProjectConfig" asset from Resources as a Transform and reads its
        // ProjectConfig component. The property getter calls this, so any read triggers the load.
        if (_projectConfig == null)
            SetProjectConfigRaw(((Transform)Resources.Load("ProjectConfig", typeof(Transform))).GetComponent<ProjectConfig>());
    }

    public static ProjectConfig projectConfig
    {
        get
        {
            CheckProjectSettings();
            return _projectConfig;
        }
        private set
        {
            _projectConfig = value;
        }
    }

    public static bool GiveNoAds(PurchaseKind id)
    {
        // Purchases missing from the partner price table never grant ad removal.
        if (The.partnerSetup.currentPartnerConfig.prices.ContainsKey(id))
        {
            return The.partnerSetup.currentPartnerConfig.prices[id].givesNoAds;
        }

        return false;
    }
    public static bool ShowNoAds(PurchaseKind currentItemType)
    {
        return GiveNoAds(currentItemType);
    }
}
