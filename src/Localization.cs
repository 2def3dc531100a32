/*
 * Looks up display strings in a JSON dictionary loaded once from the "Strings" text resource. If
 * that resource is missing, the table is empty. An unknown key is returned as is, so missing text
 * shows its key.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public static class Localization
{
    static Dictionary<string, string> strings;

    public static string Get(string key)
    {
        if (strings == null)
        {
            TextAsset asset = Resources.Load("Strings", typeof(TextAsset)) as TextAsset;
            strings = asset != null
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(asset.text)
                : new Dictionary<string, string>();
        }
        string value;
        return key != null && strings.TryGetValue(key, out value) ? value : key;
    }
}
