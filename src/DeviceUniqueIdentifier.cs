/*
 * Returns the system device identifier when the legacy setting is on. Otherwise it returns a
 * random GUID that is created on the first call and kept in PlayerPrefs, so it stays the same
 * across launches.
 */
using System;
using UnityEngine;

public static class DeviceUniqueIdentifier
{
    const string Key = "DeviceUniqueIdentifier";

    public static string Get()
    {
        if (The.setup.LegacyDeviceUniqueIdentifier)
        {
            return SystemInfo.deviceUniqueIdentifier;
        }
        string id = PlayerPrefs.GetString(Key, string.Empty);
        if (string.IsNullOrEmpty(id))
        {
            id = Guid.NewGuid().ToString("N");
            PlayerPrefs.SetString(Key, id);
            PlayerPrefs.Save();
        }
        return id;
    }
}
