/*
 * Unity component that holds per-build settings as serialized fields: identifiers, server and
 * update URLs, ad and analytics keys, feature names, a flag list and per-campaign level counts.
 * HasFlag tests membership in flags with a linear search of the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class ProjectConfig : MonoBehaviour
{
    public string gameId;
    public string skin;
    public string codename;
    public string bundleID;
    public string Version;
    public int buildTime;
    public string iOSAppID;
    public string lobbyServerAddress;
    public string loadBalancerUrl;
    public string levelsUpdateUrl;
    public string ixtyKey;
    public string ixtySecret;
    public string adjustToken;
    public string adUnitId;
    public string unityVideoAdsGameId;
    public AdmobMediationConfig admobMediation = new AdmobMediationConfig();
    public List<string> featureList = new List<string>();
    public List<Flag> flags = new List<Flag>();
    /// <summary>
    /// Unity does not serialize Dictionary fields, so this map starts empty on each load unless
    /// code fills it.
    /// </summary>
    public Dictionary<Campaign, int> levelCountDict = new Dictionary<Campaign, int>();
    public AllLevels allLevelsPrefab;

    /// <summary>
    /// Duplicate entries in flags don't change the result.
    /// </summary>
    public bool HasFlag(Flag flag)
    {
        return flags.Contains(flag);
    }
}
