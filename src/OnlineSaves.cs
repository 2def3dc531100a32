/*
 * Reconciles the local and server saves at startup. Init loads or creates the local save. When the
 * player is authorized, it parses the server data and keeps the better save: a server save is
 * stored locally, otherwise the local save is uploaded. Then the authorized follow-ups start. The
 * progress-ready callback and the gifts popup run whether the player is authorized or not.
 */
using UnityEngine;

public class OnlineSaves : MonoBehaviour
{
    public static OnlineSaves instance;

    public static void SetInstance(OnlineSaves onlineSaves)
    {
        instance = onlineSaves;
    }

    public static void Init()
    {
        Saves.LoadSaveOrCreateNew();
        if (Auth.IsAuthorized())
        {
            // Empty server data is treated as having no server save.
            ProgressAbstract server = string.IsNullOrEmpty(Auth.currentAuth.data) ? null : The.setup.DeserializeProgress(Auth.currentAuth.data);
            // ChooseBetter returns the server object itself only when it wins, so this reference
            // comparison picks the branch.
            if (ChooseBetter(The.progress, server) == server)
            {
                Debug.Log("Save loaded from server");
                The.progress = server;
                Saves.SaveProgress();
                IntegrationCallbacks.OnLoadFromBackup();
                GuiBase.UpdateResourceListeners(ResourceType.Star, "OnlineSaves");
            }
            else
            {
                SaveToServer();
            }
            Integration.instance.ProcessSpecialEvents();
            Friends.StartFriendsRequest();
            if (AllLevels.instance != null)
            {
                AllLevels.instance.OnConnectedToServer();
            }
            Integration.OnAuthorizationSuccessSaveReady();
        }
        IntegrationCallbacks.OnProgressReady();
        Integration.ShowGiftsAndBonusesPopup();
    }

    public static ProgressAbstract ChooseBetter(ProgressAbstract local, ProgressAbstract server)
    {
        // The server save wins when it exists and the local one is missing or ranks lower; on a
        // tie the local save is kept.
        return server != null && (local == null || server.IsBetterThan(local)) ? server : local;
    }

    public static void SaveToServer()
    {
        string hash;
        UpdateDataRequest request = UpdateDataRequest.GetUpdateDataRequest(Saves.GetSaveTextAndHash(The.progress, out hash));
        // A null request means nothing is sent.
        if (request != null)
        {
            Server.SendPostRequest(request, null);
        }
    }
}
