using UnityEngine;

public class ScenesLogic
{
    const int MenuScene = 1;
    const int GameScene = 2;

    Campaign currentWorldmapCampaign;

    public void SetCurrentWorldmapCampaign(Campaign campaign)
    {
        currentWorldmapCampaign = campaign;
    }

    public Campaign GetCurrentWorldmapCampaign()
    {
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
        Application.LoadLevel(GlobalLogic.GetWorldMapScene(GetCurrentWorldmapCampaign()));
    }

    public void LoadLevel(LevelConfigAbstract level)
    {
        if (level == null)
        {
            Debug.LogError("No level to load");
            return;
        }
        if (The.gameKind == GameKind.Campaign && !Wealth.HasUnlimitedLives() && Wealth.Get(WealthType.LIVES) <= 0)
        {
            PopupManager.OpenShop(ShopFocusType.Life);
            return;
        }
        The.levelAbstract = level;
        currentWorldmapCampaign = level.levelParameters.campaign;
        Application.LoadLevel(level.GetScene());
    }

    public void Replay()
    {
        LoadLevel(The.levelAbstract);
    }

    public void LoadNextUnlockedLevel()
    {
        GlobalLogic.CheckGameKind();
        LoadLevel(ProgressLogic.GetNextUnlockedLevel());
    }

    public void LoadIncompletedLevel()
    {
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
