// The player's rubies and lives on the map and in the game, refreshed by GuiBase.UpdateResourceListeners.
using UnityEngine;

public class ResourceListener : MonoBehaviour
{
    public UILabel rubiesLabel;
    public UILabel livesLabel;

    void OnEnable()
    {
        GuiBase.resourceChanged += OnResourceChanged;
    }

    void Start()
    {
        OnResourceChanged(ResourceType.Ruby);
    }

    void OnDisable()
    {
        // Unsubscribing keeps the static event from calling a disabled or destroyed listener.
        GuiBase.resourceChanged -= OnResourceChanged;
    }

    /// <summary>
    /// The resource type is ignored, and every change redraws both labels.
    /// </summary>
    void OnResourceChanged(ResourceType resourceType)
    {
        rubiesLabel.text = Wealth.Get(WealthType.RUBIES) + " " + RewardHelper.GetFontIcon(RewardType.RUBIES);
        livesLabel.text = Wealth.Get(WealthType.LIVES) + " " + RewardHelper.GetFontIcon(RewardType.LIFE);
    }
}
