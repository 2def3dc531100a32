/*
 * Stores a level index for a map marker and, when both label and index are present, shows its
 * running level number.
 */
using UnityEngine;

public class CampaignMapLevelListener : MonoBehaviour
{
    public UILabel levelLabel;
    internal CampaignLevelIndex currentLevelIndex;

    public void SetCurrentLevelIndex(CampaignLevelIndex levelIndex)
    {
        currentLevelIndex = levelIndex;
        if (levelLabel != null && levelIndex != null)
        {
            levelLabel.text = levelIndex.GetTotalIndex().ToString();
        }
    }
}
