/*
 * Sends requests to the lobby server as HTTP POSTs through Unity's WWW, using a URL made of the
 * lobby address with the request's class name appended. The static senders encode a single
 * request, or a request with a list of items, and run Post as a coroutine through Integration; the
 * instance method returns the coroutine for the caller to run. Post logs when logging is enabled,
 * waits for the response, wraps it in a WWWRequest, and calls either the failure callback or the
 * success callback. ReportLevelWin and ReportLevelLose send reports without any callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class Server : MonoBehaviour
{
    /// <summary>
    /// Set only through SetInstance; the static senders in this class don't read it.
    /// </summary>
    public static Server instance;

    public static void SetInstance(Server server)
    {
        instance = server;
    }

    public static void SendPostRequest(AbstractRequest request, Action<WWWRequest> onResponse)
    {
        // The same callback is passed for both success and failure, so onResponse runs in either
        // case.
        Integration.StartCoroutine(Post(request, WWWRequestEncoder.Encode(request), onResponse, onResponse));
    }

    public static void SendPostRequestArray(AbstractRequest request, List<AbstractRequest> items, Action<WWWRequest> onResponse, Action<WWWRequest> onFailure)
    {
        Integration.StartCoroutine(Post(request, WWWRequestEncoder.EncodeArray(request, items), onResponse, onFailure));
    }

    public IEnumerator SendPostRequestCoroutine(AbstractRequest request, Action<WWWRequest> onResponse)
    {
        return Post(request, WWWRequestEncoder.Encode(request), onResponse, onResponse);
    }

    static IEnumerator Post(AbstractRequest request, string body, Action<WWWRequest> onResponse, Action<WWWRequest> onFailure)
    {
        string name = request.GetType().Name;
        if (HTTP.Request.LogAllRequests)
        {
            Debug.Log("Request " + body);
        }
        // Posting a LevelWinRequest targets the lobby address followed by "LevelWinRequest". The
        // body is UTF-8 encoded, and passing data to WWW makes the request a POST.
        WWW www = new WWW(The.setup.LobbyServerAddress + name, Encoding.UTF8.GetBytes(body));
        // Yielding the WWW suspends the coroutine until the request finishes or fails.
        yield return www;
        if (HTTP.Request.VerboseLogging)
        {
            Debug.Log("Response " + www.text);
        }
        WWWRequest result = new WWWRequest(request, www);
        // A non-empty error string means failure; a null callback is skipped.
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogWarning("Server: " + name + " failed: " + www.error);
            if (onFailure != null)
            {
                onFailure(result);
            }
        }
        else if (onResponse != null)
        {
            onResponse(result);
        }
    }

    public static void ReportLevelWin(Campaign campaign, int index, int version, int patchVersion, int score, int stars, int movesLeft, int attempts, Dictionary<SpellKind, int> usedBoosters)
    {
        SendPostRequest(new LevelWinRequest { campaign = campaign, level = index, version = version, patchVersion = patchVersion, score = score, stars = stars, movesLeft = movesLeft, attempts = attempts, usedBoosters = usedBoosters }, null);
    }

    public static void ReportLevelLose(Campaign campaign, int index, int version, int patchVersion, LostCondition condition)
    {
        SendPostRequest(new LevelLoseRequest { campaign = campaign, level = index, version = version, patchVersion = patchVersion, condition = condition }, null);
    }
}
