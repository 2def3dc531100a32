using UnityEngine;

public class MainMenuLogic : MonoBehaviour
{
    static MainMenuLogic instance;

    public UIButton playButton;

    void Awake()
    {
        instance = this;
        GlobalLogic.CheckGameKind();
        GlobalLogic.ResetPause();
        AllLevels.InitializeLevels();
        Saves.LoadSaveOrCreateNew();
        Music.Play(MusicTrackKind.Map, false);
        if (playButton != null)
        {
            EventDelegate.Set(playButton.onClick, Play);
            AutoFocusButton.Set(playButton.gameObject);
        }
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    void Update()
    {
        GlobalLogic.Cheats();
    }

    void Play()
    {
        if (IngamePopupGeneral.PopupsShown())
        {
            return;
        }
        Campaign campaign = The.scenesLogic.GetCurrentWorldmapCampaign();
        if (CampaignSelectionScreen.PopupExists())
        {
            CampaignSelectionScreen.ShowPopup(campaign);
        }
        else
        {
            ProgressLogic.StartCampaign(campaign);
        }
    }

    public static void Pause()
    {
        if (The.config.HasFlag(Flag.GUI_BOUNCE_BUTTONS) && instance != null)
        {
            TweenScale.Begin(instance.gameObject, .2f, Vector3.one * 1.5f).method = UITweener.Method.EaseOut;
        }
    }

    public static void Unpause()
    {
        if (The.config.HasFlag(Flag.GUI_BOUNCE_BUTTONS) && instance != null)
        {
            TweenScale.Begin(instance.gameObject, .2f, Vector3.one).method = UITweener.Method.EaseOut;
        }
    }
}
