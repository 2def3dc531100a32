/*
 * Save progress written and read with default Json.NET settings. A new save gets the current
 * format version and level 1 of the first campaign unlocked. A loaded save runs OnDeserialized
 * before use, and a null parse result is returned as null.
 */
using Newtonsoft.Json;

public class Progress : ProgressAbstract
{
    public static ProgressAbstract CreateDefaultSave()
    {
        Progress progress = new Progress();
        progress.SaveVersion = CurrentSaveFormat;
        progress.GetCampaignProgress(Campaign.FirstCampaign).UnlockLevel(1);
        return progress;
    }

    public static ProgressAbstract Deserialize(string json)
    {
        Progress progress = JsonConvert.DeserializeObject<Progress>(json);
        if (progress != null)
        {
            progress.OnDeserialized();
        }
        return progress;
    }

    public override string Serialize()
    {
        return JsonConvert.SerializeObject(this);
    }
}
