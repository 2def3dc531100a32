/*
 * Base MonoBehaviour for payment services: subclasses supply Init and Purchase. The defaults list
 * sellable ruby packs from the partner config, run the auth request and pass its result to Auth,
 * and schedule a lives-full notification. basePaymentService stays null until SetPaymentService
 * gives a service to forward to. Leaderboards default to off and only log.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class AbstractPaymentService : MonoBehaviour
{
    protected AbstractPaymentService basePaymentService;

    public abstract void Init(string param);

    public abstract void Purchase(PurchaseKind purchaseKind);

    public virtual float GetAuthTimeout()
    {
        return 10f;
    }

    public void SetPaymentService(AbstractPaymentService paymentService)
    {
        basePaymentService = paymentService;
    }

    /// <summary>
    /// Only packs whose configured value is above zero are listed, in the dictionary's enumeration
    /// order.
    /// </summary>
    public virtual PurchaseKind[] ListAvailableForSellRubiesPacks()
    {
        List<PurchaseKind> result = new List<PurchaseKind>();
        foreach (KeyValuePair<PurchaseKind, PurchaseConfig> price in The.partnerSetup.currentPartnerConfig.prices)
        {
            if (price.Value.value > 0)
            {
                result.Add(price.Key);
            }
        }
        return result.ToArray();
    }

    public virtual IEnumerator RequestAuthCoroutine(AuthRequest authRequest)
    {
        AuthResponse response = null;
        // Waits for the server round trip; the callback decodes the reply, and response stays null
        // when nothing usable comes back.
        yield return StartCoroutine(Server.instance.SendPostRequestCoroutine(authRequest, request => response = WWWRequestEncoder.DecodeResponse<AuthResponse>(request, AuthResponse.Deserialize)));
        // On failure, Auth is still marked ready, so code waiting on it carries on unauthorized.
        if (response == null)
        {
            IntegrationCallbacks.OnConnectionFailed("Auth failed for " + authRequest.uid);
            Auth.SetReady();
            yield break;
        }
        Auth.SetAuthorized(response, authRequest.network);
    }

    public virtual void ProcessGift(GiftResponse gift)
    {
        Debug.Log("Received " + gift);
        GuiBase.UpdateResourceListeners(ResourceType.Mail, "ProcessGift");
    }

    public virtual void NotifyWhenLivesFull(bool onlyWhenEmpty)
    {
        // Scheduled only when notifications are on and lives are not full. With onlyWhenEmpty,
        // lives must also be zero. The delay is the seconds until lives refill.
        if (GlobalLogic.NotificationsEnabled() && !Wealth.IsLivesFull(true) && (!onlyWhenEmpty || Wealth.Get(WealthType.LIVES) == 0))
        {
            Notifications.ScheduleLocalNotification(Localization.Get("LivesFullTitle"), Localization.Get("LivesFullDescr"), Wealth.SecondsToFullLives());
        }
    }

    public virtual bool EnabledLeaderboards()
    {
        return false;
    }

    public virtual void ShowLeaderboard(Campaign campaign, int levelIndex)
    {
        Debug.LogWarning("Leaderboards are not supported by " + GetType());
    }

    public virtual void ReportCampaignCompleted(Campaign campaign)
    {
        Debug.Log("Campaign completed: " + campaign + " (no leaderboards in " + GetType() + ")");
    }
}
