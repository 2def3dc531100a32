/*
 * Per-game setup base with feature switches and server endpoints, each with a default that a
 * subclass may override. It also declares abstract factories for default progress, progress
 * loading and level deserialization. GlobalLogic uses these factories to reset a save and to build
 * levels from JSON.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class Setup
{
    public bool statisticEnabled = true;
    public int levelOfStatistic = 1;
    public bool fakeFriendsForced = false;

    public virtual int maxStars
    {
        get
        {
            return 3;
        }
    }

    public virtual bool logAnalytics 
    {
        get
        {
            return true;
        }
    }

    public virtual bool hasRealCampaignsOnWorldMap 
    {
        get
        {
            return false;
        }
    }

    public virtual bool mergeSaveFormats
    {
        get
        {
            return false;
        }
    }

    public virtual bool LegacyDeviceUniqueIdentifier
    {
        get
        {
            return false;
        }
    }

    public virtual bool editorEnabled
    {
        get
        {
            return false;
        }
    }

    public virtual List<Race> AllowedRaces
    {
        get
        {
            // Returns a new empty list on each call, so adding to it changes nothing.
            return new List<Race>();
        }
    }

    public virtual bool levelUpdatesEnabled
    {
        get
        {
            return false;
        }
    }

    public virtual IEnumerable<StatisticsKind> statisticsKind
    {
        get
        {
            // PHP statistics are always reported. Firebase is added only when its Android plugin
            // feature is present in the config.
            yield return StatisticsKind.PHP;
            if (The.config.featureList.Contains(Features.Android.FirebasePlugin))
            {
                yield return StatisticsKind.Firebase;
            }
        }
    }

    public virtual string ignoreIp 
    {
        get
        {
            return "x";
        }
    }

    public virtual string splunkDomain 
    {
        get
        {
            return "logger.studio.example";
        }
    }

    public virtual int splunkPort
    {
        get
        {
            return 8044;
        }
    }

	public abstract ProgressAbstract CreateDefaultSave();

	public abstract ProgressAbstract DeserializeProgress(string json);

	/// <summary>
	/// Implementations attach the level component to go and set result. A null result makes
	/// GlobalLogic.CreateLevelFromJson destroy the object.
	/// </summary>
	public abstract LevelConfigAbstract DeserializeLevelConfig(string json, GameObject go, out LevelConfigAbstract result);

    public virtual string LobbyServersUrl
    {
        get
        {
            return string.Empty;
        }
    }

    public abstract string LobbyServerAddress { get; }

    public virtual bool allowFullScreen
    {
        get
        {
            return false;
        }
    }

    public virtual bool allowShortCuts
    {
        get
        {
            return false;
        }
    }

    public virtual bool fakeFriends
    {
        get
        {
            return false;
        }
    }

    public virtual bool IsShowAdsInCurrentPlatform()
    {
        return true;
    }

    public virtual bool ShowPremiumAndAdsPopup()
    {
        // Requires both the VIP flag and a platform that shows ads. Subclasses can turn it off
        // through either method.
        return The.config.HasFlag(Flag.VIP_ENABLED) && IsShowAdsInCurrentPlatform();
    }

    internal virtual bool allowScreenShots
    {
        get
        {
            return false;
        }
    }

    public virtual bool pauseOnLostFocus
    {
        get
        {
            return false;
        }
    }
}
