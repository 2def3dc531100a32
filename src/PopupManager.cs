/*
 * Registers popup prefabs by their runtime type, picks or instantiates them, and sends shop
 * requests to whichever purchase popup is available. ManualAwake clears the static registry and
 * then loads the inspector list, because AddRaw will not load into a non-empty registry; later
 * AddRaw calls, such as those from PrefabLibrary, are then ignored with a warning. GetPopup
 * chooses among several prefabs of one type by screen width, and GetPreloadedPopup turns that
 * choice into a hidden scene instance. The Exists checks call GetPopup with warnings off. The
 * OpenShop methods fall back from BuyScreenNew tabs to separate popups, depending on account, flag
 * and ad state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System.Text;

[ExecuteInEditMode]
public class PopupManager : MonoBehaviour
{
	/// <summary>
	/// Prefab variants for each popup class; a list can hold several variants of the same type that
	/// differ in minWideScreenWidth.
	/// </summary>
	private static Dictionary<Type, List<IngamePopupGeneral>> popups = new Dictionary<Type, List<IngamePopupGeneral>>();
	/// <summary>
	/// Instances for reuse; an entry that compares equal to null is removed by IsPreloaded and
	/// treated as absent.
	/// </summary>
	private static Dictionary<Type, IngamePopupGeneral> preloadedPopups = new Dictionary<Type, IngamePopupGeneral>();
	/// <summary>
	/// Inspector-assigned prefabs; ManualAwake registers them, and GetIntegrityCheckError validates
	/// this list rather than the static registry.
	/// </summary>
	public List<IngamePopupGeneral> Popups = new List<IngamePopupGeneral>();
	
	internal void ManualAwake()
	{
		// Clearing first is required, because AddRaw skips the whole load if anything was
		// registered before.
		Clear();
		AddRaw(Popups);
	}
	
	private static bool IsPreloaded(Type type)
	{
		if (!preloadedPopups.ContainsKey(type)) return false;
		if (preloadedPopups[type] == null)
		{
			preloadedPopups.Remove(type);
			return false;
		}
		return true;
	}
	
	private static IngamePopupGeneral GetPreloaded(Type type)
	{
		return preloadedPopups[type];
	}
	
	public static void PreloadAllPopups()
	{
	}
	
	public static IngamePopupGeneral GetPreloadedPopup(Type type)
	{
		if (IsPreloaded(type))
		{
			IngamePopupGeneral preloadedPopup = GetPreloaded(type);
			// A reused instance is reset before it is handed out again.
			preloadedPopup.Reset();
			return preloadedPopup;
		}
		
		IngamePopupGeneral popupPrefab = GetPopup(type);
		if (popupPrefab == null) return null;
		var newParent = popupPrefab.GetPopupParent();
		Debug.Log(popupPrefab.name);
		Debug.Log(newParent.name);
		// With nothing preloaded, a new copy of the chosen prefab is created under the prefab's
		// own popup parent and returned inactive, so the caller decides when to show it; the copy
		// is not stored in preloadedPopups, so each such call makes another one.
		IngamePopupGeneral popup = NGUITools.AddChild(newParent, popupPrefab.gameObject).GetComponent<IngamePopupGeneral>();
		popup.gameObject.SetActive(false);
		return popup;
	}
	
	/// <summary>
	/// Passing false for warnings suppresses the error log for an unknown type, which is how the
	/// Exists checks probe quietly.
	/// </summary>
	public static IngamePopupGeneral GetPopup(Type type, bool warnings = true)
	{
		List<IngamePopupGeneral> popupVariations;
		if (popups.TryGetValue(type, out popupVariations) && popupVariations.Count > 0)
		{
			if (popupVariations.Count == 1)
				return popupVariations[0];
			// Sorts the stored list in place by minWideScreenWidth, largest first; for example,
			// variants with 0, 1920 and 1280 are tried as 1920, 1280, 0, and the first one that
			// ScreenSizeListener.Fits accepts is returned.
			popupVariations.Sort(delegate(IngamePopupGeneral x, IngamePopupGeneral y) {
				return y.minWideScreenWidth.CompareTo(x.minWideScreenWidth);
			});
			
			StringBuilder sb = new StringBuilder(120);
			foreach (IngamePopupGeneral pop in popupVariations)
			{
				if (ScreenSizeListener.Fits(pop)) return pop;
				sb.Append(" " + pop.name);
			}
			Debug.LogWarning("Multiple popups of type " + type + " found: " + sb + ", but noone is matching wideScreen..");
			// When no variant fits, the one with the largest minWideScreenWidth is returned after
			// a warning.
			return popupVariations[0];
		}
		if (warnings) Debug.LogError("Cannot find popup from " + popups.Count + ": " + type);
		return null;
	}
	
	public static bool PopupExists(Type type)
	{
		if (GetPopup(type, false) != null)
			return true;
		return false;
	}
	
	private static void Clear()
	{
		popups.Clear();
	}
	
	/// <summary>
	/// Only the first load into an empty registry takes effect; null entries are skipped.
	/// </summary>
	public static void AddRaw(List<IngamePopupGeneral> ingamePopups)
	{
		if(popups.Count > 0)
		{
			Debug.LogWarning("Adding raw to FULL popup manager");
			return;
		}
		Clear();
		foreach (IngamePopupGeneral popup in ingamePopups)
		{
			if (popup == null) continue;
			// Grouping uses the runtime type, so a subclass prefab is found only by its own type
			// and not by a base type passed to GetPopup.
			if (!popups.ContainsKey(popup.GetType()))
				popups[popup.GetType()] = new List<IngamePopupGeneral>(); 
			popups[popup.GetType()].Add(popup);
		}
	}
	
	/// <summary>
	/// Returns null when the inspector list passes; otherwise it returns one line for each missing
	/// required type or present outdated type, each starting with a space and ending in CRLF.
	/// </summary>
	public string GetIntegrityCheckError()
	{
		if (Popups.Count == 0)
			return "No popups found!!";
			
		string s = string.Empty;
		var requiredPopups = new List<Type>();
		requiredPopups.Add(typeof(SpecialOfferPopup));
		requiredPopups.Add(typeof(StarterPackPopup));
		requiredPopups.Add(typeof(MenuSettingsPopup));
		
		var outdatedPopups = new Dictionary<Type, string>();
		outdatedPopups.Add(typeof(WorldMapPopup), "Use worldmap scene for worldmap now");
		outdatedPopups.Add(typeof(SpellShopPopup), "Not using spell shop YET");
		outdatedPopups.Add(typeof(CampaignUnlockPopup), "Canpaign unlock stuff is obsolete");

		
		outdatedPopups.Add(typeof(BuyGoldBigScreenNew), "Not using gold popups yet. Only Ruby popups");
		outdatedPopups.Add(typeof(BuyGoldScreenNew), "Not using gold popups yet. Only Ruby popups");
		outdatedPopups.Add(typeof(BonusPopupStars), "Not using stars popups yet. Only Ruby popups");
		outdatedPopups.Add(typeof(BonusPopupGold), "Not using stars popups yet. Only Ruby popups");
		outdatedPopups.Add(typeof(BuyStarsPopup), "Not using stars popups yet. Only Ruby popups");
		outdatedPopups.Add(typeof(BuyStarsScreenPopup), "Not using stars popups yet. Only Ruby popups");

		outdatedPopups.Add(typeof(NotEnoughGoldPopup), "Not using gold popups yet. Only Ruby popups");
		outdatedPopups.Add(typeof(ReportBugPopup), "Not using gold popups yet. Only Ruby popups");
		outdatedPopups.Add(typeof(PaymentErrorPopup), "Outdated popup");

		
		bool found;
		foreach (Type reqPopup in requiredPopups)
		{
			found = false;
			
			foreach (IngamePopupGeneral pop in Popups)
			{
				if(pop == null)
					continue;
				// Types must match exactly, so a subclass of a required popup does not count as
				// found.
				if (pop.GetType() == reqPopup)
				{
					found = true;
					break;
				}
			}
		
			if (!found)
				s += " Popup not found:" + reqPopup + "\r\n";
		}

		foreach (KeyValuePair<Type, string> outdatedPopup in outdatedPopups)
		{
			Type checkPopup = outdatedPopup.Key;
			
			foreach (IngamePopupGeneral pop in Popups)
			{
				if(pop == null)
					continue;
				if (pop.GetType() == checkPopup)
				{
					s += " Outdated Popup Found:" + checkPopup + ": " + outdatedPopup.Value + "\r\n";
					// The break reports each outdated type once, even when several prefabs of it
					// are listed.
					break;
				}
			}
		}

		if (!string.IsNullOrEmpty(s))
			return s;
		return null;
	}
	
	public string GetIntegrityCheckNotice()
	{
		string s = string.Empty;

		if (!string.IsNullOrEmpty(s))
			return s;
		return null;
	}
	
	/// <summary>
	/// Returns false when no BuyScreenNew prefab is registered; the Ruby tab is assumed to exist in
	/// any BuyScreenNew, while other tabs need a tab control that reports them.
	/// </summary>
	public static bool ShopPopupExists(TabType tabType)
	{
		BuyScreenNew buyNew = GetPopup(typeof(BuyScreenNew), false) as BuyScreenNew;
		if (buyNew == null) return false;

		if (tabType == TabType.Ruby)
			return true;
	
		// Tab control = null
		if (buyNew.tabControl == null)
			return false;
        
		if (buyNew.tabControl.TabExists(tabType))
			return true;
		
		return false;
	}
	
    public static void OpenShopRuby(Action onClose = null)
    {
        // When the partner config disables real-money purchases, only a message with the current
        // ruby amount is shown instead of a shop.
        if (The.partnerSetup.currentPartnerConfig.realMoneyPurchaseDisabled)
        {
            string loc = Localization.Get("CompleteMissionsForGold");
            string message = string.Format(loc, Wealth.Get(WealthType.RUBIES)) + " [ruby]";
            SmallItemPopup.ShowPopup(Icons.Ruby, message, onClose);
        }
        else if (Payments.PaymentServiceExists())
        {
            BuyScreenNew.ShowPopup(TabType.Ruby, onClose);
        }
        else
        {
            Debug.LogError("Payment service is not initialized!");
            SmallItemPopup.ShowPopup(Icons.Warning, "Payment service is not initialized!", null);
        }
    }
    
	/// <summary>
	/// Order: an existing premium account gets a notice; with VIP enabled, the combined life and
	/// premium popup is preferred while lives are not full, then the premium popup while ads show,
	/// then the VIP popup; every other case falls back to the lives shop.
	/// </summary>
	public static void OpenShopPremiumAccount(Action onClose = null)
	{
		if (Wealth.IsPremiumAccount())
		{
			SmallItemPopup.ShowPopup(Icons.VIP, Localization.Get("AlreadyVip"));
		}
		else if (The.config.HasFlag(Flag.VIP_ENABLED))
		{
			if (!Wealth.IsLivesFull(true) && LifeAndPremiumPopup.PopupExists())
				LifeAndPremiumPopup.ShowPopup(onClose);
			else if (ZenmerexHelper.ShowAdsNow() && PremiumPopup.PopupExists())
				PremiumPopup.ShowPopup(onClose);
			else if (VipPopup.PopupExists())
				VipPopup.ShowPopup(onClose);
			else
				OpenShopLives(onClose);
		}
		else
		{
			OpenShopLives(onClose);
		}
	}

    public static void OpenShopPremiumAccountSell(Action onClose = null)
    {
        // Does nothing for premium accounts, when VIP is disabled, or when neither premium popup
        // is registered.
        if (!Wealth.IsPremiumAccount() && The.config.HasFlag(Flag.VIP_ENABLED))
        {

            if (ZenmerexHelper.ShowAdsNow() && PremiumPopup.PopupExists())
                PremiumPopup.ShowPopup(onClose);
            else if (VipPopup.PopupExists())
                VipPopup.ShowPopup(onClose);
        }
    }

	/// <summary>
	/// A premium account gets a notice and full lives get a message; otherwise a life popup opens,
	/// the combined one only when VIP is enabled and that popup is registered.
	/// </summary>
	public static void OpenShopLives(Action onClose = null)
	{
		if (Wealth.IsPremiumAccount())
		{
			SmallItemPopup.ShowPopup(Icons.VIP, Localization.Get("AlreadyVip"));
		}
		else if (!Wealth.IsLivesFull(true))
		{
			if (The.config.HasFlag(Flag.VIP_ENABLED) && LifeAndPremiumPopup.PopupExists())
				LifeAndPremiumPopup.ShowPopup(onClose);
			else
				LifePopup.ShowPopup();
		}
		else
		{
			SmallItemPopup.ShowPopup(Icons.Life, Localization.Get("ReceivedGiftsMaxDescr"), onClose);
		}
	}

    public static void OpenShopNoAds(Action onClose = null)
    {
        // Acts only while ads are being shown; otherwise it just logs which conditions hold.
        if (ZenmerexHelper.ShowAdsNow())
        {
	        if (PremiumPopup.PopupExists())
	            PremiumPopup.ShowPopup(onClose);
	        else if (NoAdsPopup.PopupExists())
	            NoAdsPopup.ShowPopup(onClose);
            else
            {
            	Debug.Log("No NoAdsPopup, calling purchase directly");
                // With no ad-removal popup registered, the ruby shop opens instead.
                OpenShop(ShopFocusType.Ruby, onClose);
            }
        }
        else
        {
            if (The.setup.ShowPremiumAndAdsPopup()) Debug.Log("Not show notAds - The.setup.ShowPremiumAndAdsPopup = true");
            if (Wealth.IsNoAdsAccount()) Debug.Log("Not show notAds - Wealth.IsNoAdsAccount = true");
            if (ZenmerexHelper.ShowAdsNow()) Debug.Log("Not show notAds - ZenmerexHelper.ShowAdsNow = true");
        }
    }
	
	// Method for opening the BuyScreenNew or determining the final result
	// The type argument defines the focus or opening category of the popup
    public static void OpenShop(ShopFocusType shopFocusType, System.Action onClose = null)
    {
        switch (shopFocusType)
        {
            case ShopFocusType.Ruby:
                
                // If the BuyScreenNew popup exists then open BuyScreenNew with the focus as TabType.Ruby
                if (ShopPopupExists(TabType.Ruby))
                    BuyScreenNew.ShowPopup(TabType.Ruby, onClose);
                else // Else open the other ruby screen popups
                    OpenShopRuby(onClose);
                break;

            case ShopFocusType.Life:
                if (ShopPopupExists(TabType.Lives))
                    BuyScreenNew.ShowPopup(TabType.Lives, onClose);
                else
                    OpenShopLives(onClose);
                break;

            case ShopFocusType.PremiumAccount:
                // PremiumAccount, PremiumAccountSell and RemoveAds all open the Lives tab when
                // BuyScreenNew has one, and use their own fallbacks only without it.
                if (ShopPopupExists(TabType.Lives))
                    BuyScreenNew.ShowPopup(TabType.Lives, onClose);
                else
                    OpenShopPremiumAccount(onClose);
                break;
                
            case ShopFocusType.PremiumAccountSell:
                if (ShopPopupExists(TabType.Lives))
                    BuyScreenNew.ShowPopup(TabType.Lives, onClose);
                else
                    OpenShopPremiumAccountSell(onClose);
                break;
            
            // Without a Stars tab, this branch loads an incomplete level instead of showing a
            // popup, and onClose is not used.
            case ShopFocusType.Star:
                if (ShopPopupExists(TabType.Stars))
                    BuyScreenNew.ShowPopup(TabType.Stars, onClose);
                else
                    The.scenesLogic.LoadIncompletedLevel();
                break;
            
            case ShopFocusType.Gold:
                if (ShopPopupExists(TabType.Gold))
                    BuyScreenNew.ShowPopup(TabType.Gold, onClose);
                else
                    BuyGoldBigScreenNew.ShowPopup();
                break;
            
            case ShopFocusType.RemoveAds:
                if (ShopPopupExists(TabType.Lives))
                    BuyScreenNew.ShowPopup(TabType.Lives, onClose);
                else
                    OpenShopNoAds(onClose);
                break;
        }
    }
}
