using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Server : MonoBehaviour
{
    public static Server instance;

    public static void SetInstance(Server server)
    {
        instance = server;
    }

    public static void SendPostRequest(AbstractRequest request, Action<WWWRequest> onResponse)
    {
        throw new NotImplementedException("online");
    }

    public static void SendPostRequestArray(AbstractRequest request, List<AbstractRequest> items, Action<WWWRequest> onResponse, Action<WWWRequest> onFailure)
    {
        throw new NotImplementedException("online");
    }

    public IEnumerator SendPostRequestCoroutine(AbstractRequest request, Action<WWWRequest> onResponse)
    {
        throw new NotImplementedException("online");
    }

    public static void ReportLevelWin(Campaign campaign, int index, int version, int patchVersion, int score, int stars, int movesLeft, int attempts, Dictionary<SpellKind, int> usedBoosters)
    {
        throw new NotImplementedException("online");
    }

    public static void ReportLevelLose(Campaign campaign, int index, int version, int patchVersion, LostCondition condition)
    {
        throw new NotImplementedException("online");
    }
}
