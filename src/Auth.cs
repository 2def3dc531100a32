/*
 * Static login state. currentAuth and loginData are set together by SetAuthorized, and
 * IsAuthorized checks only currentAuth. The partner network of the last login is kept in
 * PlayerPrefs and read back to tell whether a partner login happened and which partner it was.
 * isReady turns true once an auth attempt ends.
 */
using System;
using UnityEngine;

public static class Auth
{
    const string NetworkKey = "AuthNetwork";

    public static AuthResponse currentAuth;
    public static AuthResponse loginData;
    public static bool isReady;

    public static bool IsAuthorized()
    {
        return currentAuth != null;
    }

    public static void SetReady()
    {
        isReady = true;
    }

    public static void SetAuthorized(AuthResponse response, string network)
    {
        currentAuth = response;
        loginData = response;
        PlayerPrefs.SetString(NetworkKey, network);
        // Flushed at once so the stored network survives a restart.
        PlayerPrefs.Save();
        SetReady();
        Debug.Log("Authorized " + response.uid + " (" + network + "), bonuses: " + response.bonuses.Count);
    }

    public static bool IsAuthEnabled()
    {
        return !The.partnerSetup.currentPartnerConfig.multiplayerDisabled;
    }

    public static bool HasLogedInWithPartner()
    {
        PartnerKind partnerKind;
        // An empty or unknown stored string fails to parse and gives false. Cheats does not count
        // as a partner login.
        return Enum.TryParse(PlayerPrefs.GetString(NetworkKey, string.Empty), out partnerKind) && partnerKind != PartnerKind.Cheats;
    }

    public static AuthorizationInfo GetAuthorizationInfo()
    {
        AuthorizationInfo info = new AuthorizationInfo();
        // When parsing fails, TryParse leaves partnerKind at the enum's default value.
        Enum.TryParse(PlayerPrefs.GetString(NetworkKey, string.Empty), out info.partnerKind);
        return info;
    }

    public static bool CanGiftsBeSentNow()
    {
        return IsAuthorized() && Friends.GetFriends().Count > 0;
    }

    public static bool CanLogin()
    {
        // Login is offered only when auth and profiles are enabled and no partner login is stored
        // yet.
        return IsAuthEnabled() && The.partnerSetup.currentPartnerConfig.profilesEnabled && !HasLogedInWithPartner();
    }
}
