/*
 * Per-partner switches and prices: purchase and multiplayer toggles, local wealth, a ping delay
 * defaulting to 60, and the price table.
 */
using System.Collections.Generic;

public class PartnerConfig
{
    public bool realMoneyPurchaseDisabled;
    public bool localWealth;
    public float pingDelay = 60f;
    public bool profilesEnabled;
    public bool keyOptionsEnabled;
    public bool fullMultiplayer;
    public bool multiplayerDisabled;
    public Dictionary<PurchaseKind, PurchaseConfig> prices = new Dictionary<PurchaseKind, PurchaseConfig>();
}
