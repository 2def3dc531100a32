/*
 * Handles scene changes by build index and remembers which level is being played. LoadLevel blocks
 * campaign play when there are no lives. Otherwise it keeps the requested config as loadedLevel
 * and plays a level rebuilt from that config's serialized JSON, setting it as The.levelAbstract
 * before loading the scene. Replay, LoadNextUnlockedLevel and LoadIncompletedLevel each choose a
 * level and then call LoadLevel. The world map campaign is cached and, while unset, defaults to
 * the highest unlocked normal campaign.
 */
using UnityEngine;

public class ScenesLogic
{
    /// <summary>
    /// Build indices passed to Application.LoadLevel; the world map index comes from GlobalLogic
    /// for each campaign.
    /// </summary>
    const int MenuScene = 1;
    const int GameScene = 2;
    const int EditorScene = 4;

    Campaign currentWorldmapCampaign;
    LevelConfigAbstract loadedLevel;
    LevelConfigAbstract playedLevel;

    public void SetCurrentWorldmapCampaign(Campaign campaign)
    {
        currentWorldmapCampaign = campaign;
    }

    public Campaign GetCurrentWorldmapCampaign()
    {
        // Campaign.None means no campaign has been chosen yet; the looked-up value is stored, so
        // later calls return it without another lookup.
        if (currentWorldmapCampaign == Campaign.None)
        {
            currentWorldmapCampaign = ProgressLogic.GetMaxUnlockedCampaign(LevelType.Normal);
        }
        return currentWorldmapCampaign;
    }

    public bool IsGameScene()
    {
        return Application.loadedLevel == GameScene;
    }

    public void LoadMenu()
    {
        Application.LoadLevel(MenuScene);
    }

    public void LoadWorldMapScene()
    {
        Application.LoadLevel(The.gameKind == GameKind.Editor ? EditorScene : GlobalLogic.GetWorldMapScene(GetCurrentWorldmapCampaign()));
    }

    public void LoadLevel(LevelConfigAbstract level)
    {
        if (level == null)
        {
            Debug.LogError("No level to load");
            return;
        }
        // In campaign mode, with no unlimited lives and zero or fewer lives, the shop opens on
        // lives instead. LoadWorldMapScene is passed as the callback when in the game scene, and
        // null otherwise.
        if (The.gameKind == GameKind.Campaign && !Wealth.HasUnlimitedLives() && Wealth.Get(WealthType.LIVES) <= 0)
        {
            PopupManager.OpenShop(ShopFocusType.Life, IsGameScene() ? (System.Action)LoadWorldMapScene : null);
            return;
        }
        loadedLevel = level;
        // playedLevel is built from the serialized form of level, and Replay compares
        // The.levelAbstract against it to decide whether to use loadedLevel.
        playedLevel = GlobalLogic.CreateLevelFromJson(level.Serialize());
        The.levelAbstract = playedLevel;
        // Entering a level also switches the world map to that level's campaign.
        currentWorldmapCampaign = level.levelParameters.campaign;
        UnityAdManager.OnGameStart();
        UnityAdManager.TryPreloadAd(new System.Collections.Generic.List<VideoAdsPlace> { VideoAdsPlace.BeforeLose, VideoAdsPlace.WinLevelAuto, VideoAdsPlace.LoseLevelAuto });
        Application.LoadLevel(level.GetScene());
        Music.Play(MusicTrackKind.Game, false);
    }

    public void Replay()
    {
        // If The.levelAbstract is still the level that LoadLevel built, the stored source config
        // is replayed; if something else has replaced it, that level is loaded instead.
        LoadLevel(The.levelAbstract == playedLevel ? loadedLevel : The.levelAbstract);
    }

    public void LoadNextUnlockedLevel()
    {
        GlobalLogic.CheckGameKind();
        // When the game is completed, the completion popup is shown instead of loading a level; in
        // the game scene, that popup's onClose is set to return to the world map.
        if (ProgressLogic.IsGameCompleted())
        {
            CompletedGamePopup.ShowPopup();
            if (IsGameScene())
            {
                IngamePopupGeneral.LastShown().onClose = LoadWorldMapScene;
            }
            return;
        }
        LoadLevel(ProgressLogic.GetNextUnlockedLevel());
    }

    public void LoadIncompletedLevel()
    {
        // Loads the first level, in GetAllLevels order, whose progress state is Unlocked; if there
        // is none, it falls back to LoadNextUnlockedLevel.
        foreach (LevelConfigAbstract level in The.campaigns.GetAllLevels())
        {
            LevelProgress progress = ProgressLogic.GetLevelProgress(level.levelParameters.campaign, level.levelParameters.index);
            if (progress.state == LevelStatus.Unlocked)
            {
                LoadLevel(level);
                return;
            }
        }
        LoadNextUnlockedLevel();
    }
}
