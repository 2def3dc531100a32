using System;
using UnityEngine;

public static class DeviceUniqueIdentifier
{
    const string Key = "DeviceUniqueIdentifier";

    public static string Get()
    {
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
