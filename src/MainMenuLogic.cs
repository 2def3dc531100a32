/*
 * Controller of the main menu scene. Awake records the instance, runs global setup, initializes
 * levels, loads or creates the save and starts the map music before it wires the play and editor
 * buttons. Play opens the current worldmap campaign unless a popup is showing. The static Pause
 * and Unpause tween the menu's scale when the bounce-buttons flag is set.
 */
using UnityEngine;

public class MainMenuLogic : MonoBehaviour
{
    /// <summary>
    /// Scene index that Application.LoadLevel opens for the editor.
    /// </summary>
    const int EditorScene = 4;

    static MainMenuLogic instance;

    public UIButton playButton;
    public UIButton editorButton;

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
        if (editorButton != null)
        {
            // The editor button is shown only when the setup enables the editor.
            NGUITools.SetActiveSelf(editorButton.gameObject, The.setup.editorEnabled);
            EventDelegate.Set(editorButton.onClick, () => Application.LoadLevel(EditorScene));
        }
    }

    void OnDestroy()
    {
        // Clears the static only if it still points here, so a newer menu's instance is not wiped
        // when an older one is destroyed.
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
        ProgressLogic.StartCampaign(The.scenesLogic.GetCurrentWorldmapCampaign());
    }

    public static void Pause()
    {
        if (The.config.HasFlag(Flag.GUI_BOUNCE_BUTTONS) && instance != null)
        {
            // Grows the menu to 1.5 times its scale over 0.2 seconds; Unpause tweens it back to 1
            // over the same time.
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
