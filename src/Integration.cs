/*
 * Bootstraps and runs the game's online services from one persistent GameObject. Init does the
 * one-time setup: analytics SDKs, statistics, and the hidden host object with its OnlineSaves and
 * Server components. It then starts InitSystemCoroutine, which picks a lobby server, creates the
 * payment service and waits for authorization, possibly twice if a partner login swaps the
 * service, before loading saves, custom prices and a store version check. PingCoroutine then polls
 * the server for bonuses, gifts and a statistics level. Static state lasts across scenes until
 * Deactivate clears it, after which Init runs the full setup again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON;
using UnityEngine;

public class Integration : MonoBehaviour
{
	/// <summary>
	/// Set by Init once setup is under way; a later Init only refreshes callbacks and the ping loop
	/// until Deactivate clears it.
	/// </summary>
	private static bool initialized;

	/// <summary>
	/// The single host component; every service component and coroutine in this class is attached
	/// to its GameObject.
	/// </summary>
	public static Integration instance;

	/// <summary>
	/// Filled by ProcessCustomPrices with unexpired entries; it is only emptied by Deactivate.
	/// </summary>
	public static List<CustomPrice> customPrices = new List<CustomPrice>();

	/// <summary>
	/// True while the server has reported overload; PingCoroutine then pings every 120 s instead of
	/// the partner's pingDelay.
	/// </summary>
	private bool lightMode;

	/// <summary>
	/// Last FAST_REFILL event passed to ApplySpecialEvent, or null if none has arrived.
	/// </summary>
	private static SpecialEvent fastRefill;

	/// <summary>
	/// Returns false until a FAST_REFILL event has been applied, then defers to that event's own
	/// Active check.
	/// </summary>
	public static bool FastRefillActive()
	{
		if (fastRefill == null)
		{
			return false;
		}
		return fastRefill.Active();
	}

	/// <summary>
	/// Resets to the pre-Init state so the next Init repeats the full setup.
	/// </summary>
	public static void Deactivate()
	{
		initialized = false;
		Auth.currentAuth = null;
		customPrices.Clear();
		// Destroying the host GameObject also removes the OnlineSaves, Server and payment
		// components added to it, and stops coroutines running on it.
		if (instance != null)
		{
			UnityEngine.Object.Destroy(instance.gameObject);
			instance = null;
		}
	}

	/// <summary>
	/// A repeat call does no setup; it re-raises progress-ready for campaigns with loaded saves,
	/// restarts the ping loop, syncs login buttons and shows the gifts popup.
	/// </summary>
	public static void Init()
	{
		if (initialized)
		{
			if (The.gameKind == GameKind.Campaign && Saves.isReady)
			{
				IntegrationCallbacks.OnProgressReady();
			}
			OnAuthorizationSuccessSaveReady();
			IntegrationCallbacks.SyncAllLoginButtons();
			ShowGiftsAndBonusesPopup();
			return;
		}
		// SDK start-up failures are caught and logged inside these helpers, so they never abort
		// Init.
		InitializeAdjust();
		InitializeIxty();
		// In the editor this throws before initialized is set, so the next Init tries the whole
		// setup again.
		CheckCallbacks();
		initialized = true;
		CommonScript.SetDeviceID();
		StatisticCollector.Init();
		// The instance must exist before the two lines below attach components to its GameObject.
		CreateInstance();
		OnlineSaves.SetInstance(instance.gameObject.AddComponent<OnlineSaves>());
		Server.SetInstance(instance.gameObject.AddComponent<Server>());
		// Uses this class's static StartCoroutine, which creates the instance if it is missing.
		StartCoroutine(instance.InitSystemCoroutine());
	}

	/// <summary>
	/// Starts Adjust only when a token is configured; exceptions are logged, not rethrown.
	/// </summary>
	private static void InitializeAdjust()
	{
		try
		{
			if (!string.IsNullOrEmpty(The.config.adjustToken))
			{
				com.adjust.sdk.Adjust.Init(The.config.adjustToken);
			}
		}
		catch (Exception exception)
		{
			UnityEngine.Debug.Log("Error while initializing Adjust sdk: " + exception);
		}
	}

	/// <summary>
	/// Starts the Ixty SDK and logs a session start when a key is configured.
	/// </summary>
	private static void InitializeIxty()
	{
		try
		{
			if (!string.IsNullOrEmpty(The.config.ixtyKey))
			{
				Ixty.Init(The.config.ixtyKey, The.config.ixtySecret, true, null);
				Ixty.LogSessionStart();
			}
		}
		catch (Exception exception)
		{
			UnityEngine.Debug.LogError("Error initializing IXTY " + exception);
			// Clearing the key makes the configuration read as having no Ixty key after a failed
			// start.
			The.config.ixtyKey = null;
		}
	}

	/// <summary>
	/// Runs only in the editor: it throws if either required callback has been set to null.
	/// </summary>
	private static void CheckCallbacks()
	{
		if (!UnityEngine.Application.isEditor)
		{
			return;
		}
		if (IntegrationCallbacks.ShowGiftsAndBonusesPopup == null)
		{
			UnityEngine.Debug.LogError("IntegrationCallbacks.ShowGiftsAndBonusesPopup is not set");
			throw new Exception("IntegrationCallbacks.ShowGiftsAndBonusesPopup is not set");
		}
		if (IntegrationCallbacks.OnRubiesChanged == null)
		{
			UnityEngine.Debug.LogError("IntegrationCallbacks.OnRubiesChanged is not set");
			throw new Exception("IntegrationCallbacks.OnRubiesChanged is not set");
		}
	}

	/// <summary>
	/// Creates the host lazily; DontDestroyOnLoad keeps it and its components alive across scene
	/// loads.
	/// </summary>
	public static void CreateInstance()
	{
		if (instance == null)
		{
			GameObject target = new GameObject("IntegrationService");
			UnityEngine.Object.DontDestroyOnLoad(target);
			instance = target.AddComponent<Integration>();
		}
	}

	/// <summary>
	/// Runs the startup sequence in order: lobby, payment service, authorization wait, optional
	/// partner switch, then saves, prices and version check.
	/// </summary>
	private IEnumerator InitSystemCoroutine()
	{
		DeviceUniqueIdentifier.Get();
		// The lobby fetch finishes before the payment service is created.
		yield return StartCoroutine(FetchLobbyUrlCoroutine());
		Payments.CreatePaymentService(instance.gameObject);
		Wealth.Init();
		Payments.InitPaymentService();
		if (IntegrationCallbacks.OnPaymentSystemInit != null)
		{
			IntegrationCallbacks.OnPaymentSystemInit();
		}
		// If the payment service, player wealth or partner config is missing, the error is logged
		// and the coroutine ends without authorization, saves or prices.
		if (The.paymentService == null)
		{
			UnityEngine.Debug.LogError("Payment Service = null");
		}
		else if (Wealth.playerWealth == null)
		{
			UnityEngine.Debug.LogError("playerWealth = null");
		}
		else if (The.partnerSetup.currentPartnerConfig == null)
		{
			UnityEngine.Debug.LogError("The.partnerSetup.currentPartnerConfig = null");
		}
		else
		{
			// Polls once per frame until the service's auth timeout runs out, an auth object
			// appears, or Auth reports ready; the progress bar is shown only when the wait will
			// actually happen.
			RealTimer authTimeout = new RealTimer(The.paymentService.GetAuthTimeout());
			bool progressShown = false;
			if (!authTimeout.IsEnded() && Auth.currentAuth == null && !Auth.isReady)
			{
				GuiBase.ShowProgress();
				progressShown = true;
			}
			while (!authTimeout.IsEnded() && Auth.currentAuth == null && !Auth.isReady)
			{
				GuiBase.SetProgress(authTimeout.GetCompletePercent());
				yield return null;
			}
			if (progressShown)
			{
				GuiBase.HideProgress();
				progressShown = false;
			}
			if (authTimeout.IsEnded())
			{
				UnityEngine.Debug.Log("Auth timeout from " + The.paymentService.GetType() + " timeout:" + The.paymentService.GetAuthTimeout());
			}
			if (Auth.isReady)
			{
				UnityEngine.Debug.Log("Payments initialised");
			}
			// After a partner login, the auth state is cleared and the partner's payment service
			// replaces the current one, so a second wait is needed for that service to authorize.
			if (Auth.HasLogedInWithPartner())
			{
				Auth.currentAuth = null;
				Auth.isReady = false;
				SwitchPaymentSystem(Auth.GetAuthorizationInfo().GetPartnerKind());
				// The new service may have a different timeout, so the timer restarts with its
				// value.
				authTimeout = new RealTimer(The.paymentService.GetAuthTimeout());
				if (!authTimeout.IsEnded() && Auth.currentAuth == null && !Auth.isReady)
				{
					GuiBase.ShowProgress();
					progressShown = true;
				}
				while (!authTimeout.IsEnded() && Auth.currentAuth == null && !Auth.isReady)
				{
					GuiBase.SetProgress(authTimeout.GetCompletePercent());
					yield return null;
				}
				if (progressShown)
				{
					GuiBase.HideProgress();
					progressShown = false;
				}
				if (authTimeout.IsEnded())
				{
					UnityEngine.Debug.Log("Auth timeout partner from " + The.paymentService.GetType() + " timeout:" + The.paymentService.GetAuthTimeout());
				}
			}
			else
			{
				UnityEngine.Debug.Log("Auth.HasLogedInWithPartner = false");
			}
			// If authorization fails while it is enabled, the failure is reported and Auth is
			// marked ready anyway; ProcessSpecialEvents then takes its unauthorized branch and
			// applies the built-in events.
			if (Auth.currentAuth == null && Auth.IsAuthEnabled())
			{
				UnityEngine.Debug.Log(Localization.Get("ServerAuthorizationFailed"));
				IntegrationCallbacks.OnConnectionFailed("Failed to authorize");
				Auth.SetReady();
				StatisticCollector.Error(LogType.Warning, "FailedToAuthorize", null, true);
				ProcessSpecialEvents();
			}
			Wealth.OnAuthorized();
			if (The.gameKind == GameKind.Campaign)
			{
				UnityEngine.Debug.Log("Initializing saves...");
				OnlineSaves.Init();
			}
			ProcessCustomPrices();
			CheckVersion();
			IntegrationCallbacks.SyncAllLoginButtons();
		}
	}

	/// <summary>
	/// Leaves The.config.lobbyServerAddress unchanged when no list URL is set, the request fails,
	/// or the response cannot be parsed.
	/// </summary>
	private IEnumerator FetchLobbyUrlCoroutine()
	{
		if (string.IsNullOrEmpty(The.setup.LobbyServersUrl))
		{
			UnityEngine.Debug.LogWarning("Lobby servers URL not present, using default: " + The.setup.LobbyServerAddress);
			yield break;
		}
		// The random number becomes a bare query key, so the URL differs on each call.
		string url = string.Format("{0}?{1}&version={2}&package={3}&device={4}", The.setup.LobbyServersUrl, UnityEngine.Random.Range(int.MinValue, int.MaxValue), The.config.Version, The.config.bundleID, GlobalSetup.deviceID);
		UnityEngine.Debug.Log("Fetching lobbies from url: " + url);
		WWW www = new WWW(url);
		yield return www;
		if (!string.IsNullOrEmpty(www.error))
		{
			UnityEngine.Debug.LogWarning("Failed to fetch list of lobbies, using default: " + The.setup.LobbyServerAddress);
			yield break;
		}
		try
		{
			Hashtable response = (Hashtable)JSON.JsonDecode(www.text);
			ArrayList lobbies = (ArrayList)response["s"];
			if (lobbies.Count > 0)
			{
				// The same device always maps to the same lobby while the list is unchanged. For
				// example, a hash of -7 with 3 lobbies gives 7 % 3 = 1, the second entry.
				Hashtable lobby = (Hashtable)lobbies[Mathf.Abs(Encryption.Sha1ToInt(GlobalSetup.deviceID)) % lobbies.Count];
				The.config.lobbyServerAddress = (string)lobby["url"];
				UnityEngine.Debug.Log("Used lobby:" + The.config.lobbyServerAddress);
			}
		}
		catch (Exception)
		{
			UnityEngine.Debug.LogError("Lobby exception error!");
		}
	}

	/// <summary>
	/// When authorized, it fetches events from the server; otherwise it applies a fixed built-in
	/// list of video-ad events.
	/// </summary>
	public void ProcessSpecialEvents()
	{
		UnityEngine.Debug.Log("Process special events");
		if (Auth.IsAuthorized())
		{
			Server.SendPostRequest(SpecialEventRequest.CreateRequest(GlobalSetup.gameId), delegate(WWWRequest request)
			{
				// A null decode returns before InvalidateChallenges, so the current challenges
				// stay as they were.
				List<SpecialEvent> list = WWWRequestEncoder.DecodeResponseArray<SpecialEvent>(request, null);
				if (list == null)
				{
					return;
				}
				// Invalidate runs before and Cleanup after the re-adds, so challenges missing from
				// this response can be dropped.
				ProgressLogic.InvalidateChallenges();
				foreach (SpecialEvent item in list)
				{
					if (!item.Expired())
					{
						ApplySpecialEvent(item);
					}
				}
				ProgressLogic.CleanupChallenges();
			});
			return;
		}
		// These built-in events are applied without an expiry check.
		string offlineEventsJson = "[{\"_t\":\"VideoAdEvent\",\"id\":0,\"gameId\":\"cla\",\"eventType\":\"VIDEO_AD\",\"startFrom\":1444309477000,\"startTo\":1491051885000,\"args\":\"\",\"place\":\"BeforeLose\",\"filter\":\"every\",\"rewardType\":\"BOOSTER\",\"rewardName\":\"AddMoves\",\"rewardAmount\":0,\"cooldownSeconds\":10,\"adType\":\"UnityAds\",\"data\":null,\"limitPerDay\":300,\"limitAtOnce\":1,\"showPeriod\":0},{\"_t\":\"VideoAdEvent\",\"id\":3,\"gameId\":\"cla\",\"eventType\":\"VIDEO_AD\",\"startFrom\":1444309477000,\"startTo\":1491051885000,\"args\":null,\"place\":\"WorldMapAndShop\",\"filter\":\"every\",\"rewardType\":\"RUBIES\",\"rewardName\":null,\"rewardAmount\":5,\"cooldownSeconds\":600,\"adType\":\"UnityAds\",\"data\":null,\"limitPerDay\":15,\"limitAtOnce\":0,\"showPeriod\":0},{\"_t\":\"VideoAdEvent\",\"id\":146,\"gameId\":\"cla\",\"eventType\":\"VIDEO_AD\",\"startFrom\":1444309477000,\"startTo\":2509051885000,\"args\":null,\"place\":\"WinLevelAuto\",\"filter\":\"every\",\"rewardType\":\"RUBIES\",\"rewardName\":null,\"rewardAmount\":0,\"cooldownSeconds\":0,\"adType\":\"AdMobInterstitial\",\"data\":null,\"limitPerDay\":0,\"limitAtOnce\":0,\"showPeriod\":2},{\"_t\":\"VideoAdEvent\",\"id\":147,\"gameId\":\"cla\",\"eventType\":\"VIDEO_AD\",\"startFrom\":1444309477000,\"startTo\":2509051885000,\"args\":null,\"place\":\"LoseLevelAuto\",\"filter\":\"every\",\"rewardType\":\"RUBIES\",\"rewardName\":null,\"rewardAmount\":0,\"cooldownSeconds\":0,\"adType\":\"AdMobInterstitial\",\"data\":null,\"limitPerDay\":0,\"limitAtOnce\":0,\"showPeriod\":2}]";
		foreach (JSONValue value in JSONArray.Parse(offlineEventsJson))
		{
			UnityEngine.Debug.Log("Event:" + value.ToString());
			SpecialEvent specialEvent = JsonObject.Deserialize<SpecialEvent>(value.ToString());
			ApplySpecialEvent(specialEvent);
		}
	}

	/// <summary>
	/// Only iOS and Android get a store URL; on other platforms the coroutine ends at once on the
	/// null url.
	/// </summary>
	private void CheckVersion()
	{
		string url = null;
		if (UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer)
		{
			url = "https://itunes.apple.com/app/id" + The.config.iOSAppID;
		}
		else if (UnityEngine.Application.platform == RuntimePlatform.Android)
		{
			url = "https://play.google.com/store/apps/details?id=" + The.config.bundleID;
		}
		StartCoroutine(CheckVersionCoroutine(url));
	}

	/// <summary>
	/// Scrapes the store page for the text after softwareVersion"&gt; and offers an update popup
	/// when it is newer than The.config.Version.
	/// </summary>
	private IEnumerator CheckVersionCoroutine(string url)
	{
		if (string.IsNullOrEmpty(url))
		{
			yield break;
		}
		WWW www = new WWW(url);
		yield return www;
		if (!string.IsNullOrEmpty(www.error))
		{
			UnityEngine.Debug.LogWarning("CheckVersionCoroutine : " + www.error);
		}
		else if (string.IsNullOrEmpty(www.text))
		{
			UnityEngine.Debug.LogWarning("Nothing found at all");
		}
		else
		{
			if (!www.text.Contains("softwareVersion\">"))
			{
				yield break;
			}
			// 17 is the length of the marker softwareVersion">, so versionStart points just past
			// it.
			int versionStart = www.text.IndexOf("softwareVersion\">") + 17;
			int versionEnd = www.text.IndexOf("<", versionStart);
			// If no closing '<' follows, the result is empty. For example, " 1.2.3 </div>" yields
			// "1.2.3" after the spaces are removed.
			string latestVersion = versionEnd < 0 ? string.Empty : www.text.Substring(versionStart, versionEnd - versionStart).Replace(" ", string.Empty);
			if (string.IsNullOrEmpty(latestVersion))
			{
				UnityEngine.Debug.LogWarning("No version extracted");
				yield break;
			}
			string currentVersion = The.config.Version;
			System.Version latest, current;
			// Numeric comparison when both parse, so "1.10" is newer than "1.9"; if either fails
			// to parse, plain string comparison is used, where "1.10" sorts below "1.9".
			int comparison = System.Version.TryParse(latestVersion, out latest) && System.Version.TryParse(currentVersion, out current) ? latest.CompareTo(current) : latestVersion.CompareTo(currentVersion);
			if (comparison == 0)
			{
				UnityEngine.Debug.Log("You have latest version: " + latestVersion);
			}
			else if (comparison > 0)
			{
				UnityEngine.Debug.LogWarning("You have " + currentVersion + ", where latest version is " + latestVersion);
				SmallItemPopup.ShowPopup(IconsHelper.Get(Icons.Warning, IconSize.Normal), Localization.Get("UpdateAvailableTitle"), Localization.Get("UpdateAvailableBody"), Localization.Get("UpdateAvailableButton"), delegate
				{
					UnityEngine.Application.OpenURL(url);
				}, string.Empty, null);
			}
			else
			{
				UnityEngine.Debug.LogWarning("Your version (" + currentVersion + ") is higher than latest: " + latestVersion);
			}
		}
	}

	/// <summary>
	/// The eventType field chooses the concrete subclass that each cast expects.
	/// </summary>
	public void ApplySpecialEvent(SpecialEvent specialEvent)
	{
		switch (specialEvent.eventType)
		{
		// Stored for FastRefillActive; lives are rechecked at once so the faster refill takes
		// effect.
		case SpecialEventType.FAST_REFILL:
			fastRefill = specialEvent;
			Wealth.CheckAndGiveLives();
			break;
		case SpecialEventType.ITEM_BONUS:
			ProgressLogic.AddChallenge((ChallengeEvent)specialEvent);
			break;
		case SpecialEventType.SALE_POPUP:
			SpecialSaleManager.SetConfig((SaleEvent)specialEvent);
			break;
		case SpecialEventType.VIDEO_AD:
			UnityAdManager.SetConfig(specialEvent.place, (VideoAdEvent)specialEvent);
			break;
		default:
			UnityEngine.Debug.LogWarning("Unknown event type: " + specialEvent.eventType);
			break;
		}
	}

	/// <summary>
	/// Asynchronous; expired entries are skipped, and the rest are appended to customPrices without
	/// removing earlier ones.
	/// </summary>
	private void ProcessCustomPrices()
	{
		Server.SendPostRequest(CustomPricesRequest.CreateRequest(GlobalSetup.gameId), delegate(WWWRequest request)
		{
			List<CustomPrice> list = WWWRequestEncoder.DecodeResponseArray<CustomPrice>(request, CustomPrice.DeserializeJson);
			if (list != null)
			{
				foreach (CustomPrice item in list)
				{
					if (item.Expired())
					{
						continue;
					}
					customPrices.Add(item);
					UnityEngine.Debug.Log("Custom price added: " + item.originProductId + " -> " + item.targetProductId);
				}
			}
			else
			{
				UnityEngine.Debug.Log("Prices are NULL on ProcessCustomPrices");
			}
		});
	}

	/// <summary>
	/// Replaces The.paymentService with a partner component on the host object; the previous
	/// service is handed to the new one through SetPaymentService. Requires instance to exist.
	/// </summary>
	public static void SwitchPaymentSystem(PartnerKind partnerKind)
	{
		UnityEngine.Debug.Log("Switching payment system to: " + partnerKind);
		switch (partnerKind)
		{
		// Facebook and Google+ also receive the locally loaded save and its hash; both stay null
		// when there is no save.
		case PartnerKind.Facebook:
		{
			AbstractPaymentService paymentService = The.paymentService;
			ProgressAbstract progressAbstract = Saves.LoadSave(false);
			string hash = null;
			if (progressAbstract != null)
			{
				Saves.GetSaveTextAndHash(progressAbstract, out hash);
			}
			The.paymentService = instance.gameObject.AddComponent<FacebookPlugin>();
			((FacebookPlugin)The.paymentService).SetProgress(progressAbstract, hash);
			((FacebookPlugin)The.paymentService).SetPaymentService(paymentService);
			The.paymentService.Init(null);
			break;
		}
		case PartnerKind.GooglePlus:
		{
			AbstractPaymentService paymentService = The.paymentService;
			ProgressAbstract progressAbstract = Saves.LoadSave(false);
			string hash = null;
			if (progressAbstract != null)
			{
				Saves.GetSaveTextAndHash(progressAbstract, out hash);
			}
			The.paymentService = instance.gameObject.AddComponent<GooglePlus>();
			((GooglePlus)The.paymentService).localProgress = progressAbstract;
			((GooglePlus)The.paymentService).localHash = hash;
			((GooglePlus)The.paymentService).SetPaymentService(paymentService);
			The.paymentService.Init(null);
			break;
		}
		case PartnerKind.Kakao:
		{
			AbstractPaymentService paymentService = The.paymentService;
			ProgressAbstract progressAbstract = Saves.LoadSave(false);
			string hash = null;
			if (progressAbstract != null)
			{
				Saves.GetSaveTextAndHash(progressAbstract, out hash);
			}
			The.paymentService = instance.gameObject.AddComponent<KakaoPaymentServiceUnity>();
			((KakaoPaymentServiceUnity)The.paymentService).SetPaymentService(paymentService);
			The.paymentService.Init(null);
			break;
		}
		case PartnerKind.Amazon:
		{
			AbstractPaymentService paymentService = The.paymentService;
			ProgressAbstract progressAbstract = Saves.LoadSave(false);
			string hash = null;
			if (progressAbstract != null)
			{
				Saves.GetSaveTextAndHash(progressAbstract, out hash);
			}
			The.paymentService = instance.gameObject.AddComponent<AmazonPaymentService>();
			((AmazonPaymentService)The.paymentService).SetPaymentService(paymentService);
			The.paymentService.Init(null);
			break;
		}
		// Unlike the partner cases, the old service is destroyed and the partner setup is switched
		// to Cheats before the replacement is added.
		case PartnerKind.Cheats:
			UnityEngine.Object.Destroy(The.paymentService);
			The.partnerSetup.SetPartner(PartnerKind.Cheats);
			The.paymentService = instance.gameObject.AddComponent<CheatsPaymentService>();
			The.paymentService.Init(string.Empty);
			break;
		default:
			UnityEngine.Debug.LogError("!!!!!!!!!!PartnerKind: " + partnerKind + " does not exists!");
			break;
		}
	}

	/// <summary>
	/// Stopping by name first keeps only one ping loop running; this needs instance and works only
	/// because the loop is started by name.
	/// </summary>
	public static void OnAuthorizationSuccessSaveReady()
	{
		instance.StopCoroutine("PingCoroutine");
		instance.StartCoroutine("PingCoroutine");
	}

	public static void NotifyWhenLivesFull(bool onlyWhenEmpty)
	{
		if (Payments.PaymentServiceExists())
		{
			The.paymentService.NotifyWhenLivesFull(onlyWhenEmpty);
		}
	}

	public static bool EnabledLeaderboards()
	{
		if (!Payments.PaymentServiceExists())
		{
			return false;
		}
		return The.paymentService.EnabledLeaderboards();
	}

	public static void ShowLeaderboard(Campaign campaign, int levelIndex)
	{
		UnityEngine.Debug.Log("showing eleaderboard for:" + campaign + " " + levelIndex);
		The.paymentService.ShowLeaderboard(campaign, levelIndex);
	}

	public static void ReportCampaignCompleted(Campaign campaign)
	{
		The.paymentService.ReportCampaignCompleted(campaign);
	}

	/// <summary>
	/// Runs forever on the host object. Each pass waits 1 s, skips unauthorized states, sends one
	/// ping, waits for its reply, then sleeps for an interval chosen by light mode.
	/// </summary>
	public IEnumerator PingCoroutine()
	{
		Timer lightModetimer = null;
		while (true)
		{
			yield return new WaitForSeconds(1f);
			if (!Auth.IsAuthorized())
			{
				continue;
			}
			PingRequest pingRequest = PingRequest.GetPingRequest();
			yield return StartCoroutine(Server.instance.SendPostRequestCoroutine(pingRequest, delegate(WWWRequest request)
			{
				try
				{
					if (string.IsNullOrEmpty(request.ResponseText()))
					{
						return;
					}
					P p = WWWRequestEncoder.DecodeResponse<P>(request, P.Deserialize);
					if (p != null)
					{
						if (p.bonuses != null && p.bonuses.Count > 0)
						{
							// With LOCAL_BONUSES set, server bonuses are not stored, but the popup
							// is still shown.
							if (!The.config.HasFlag(Flag.LOCAL_BONUSES))
							{
								Auth.loginData.bonuses.AddRange(p.bonuses);
							}
							ShowGiftsAndBonusesPopup();
						}
						// A zero sl leaves the statistics level unchanged; 10 also turns on
						// logging of every HTTP request.
						if (p.sl != 0)
						{
							The.setup.levelOfStatistic = p.sl;
							if (p.sl == 10)
							{
								HTTP.Request.LogAllRequests = true;
								HTTP.Request.VerboseLogging = true;
							}
						}
						// Clearing the shown-popup list lets popups appear for the new gifts.
						if (p.gifts != null && p.gifts.Count > 0)
						{
							GuiBase.shownGiftPopupsList.Clear();
							Friends.AddGifts(p.gifts);
							foreach (GiftResponse gift in p.gifts)
							{
								The.paymentService.ProcessGift(gift);
							}
						}
					}
				}
				catch (ErrorException ex)
				{
					// Each overload error restarts the 600 s light-mode timer.
					if (ex.error == "ServerOverloaded")
					{
						UnityEngine.Debug.Log("LightMode active");
						lightMode = true;
						lightModetimer = new Timer(600f);
					}
				}
				catch (Exception exception)
				{
					UnityEngine.Debug.LogError(exception);
				}
			}));
			// Example: after an overload, pings come about every 121 s (1 + 120). The first check
			// after 600 s ends light mode, waits 20 s, and returns to the normal delay.
			if (lightMode)
			{
				if (lightModetimer != null && lightModetimer.IsEnded())
				{
					UnityEngine.Debug.Log("LightMode inactive");
					lightMode = false;
					yield return new WaitForSeconds(20f);
					continue;
				}
				yield return new WaitForSeconds(120f);
			}
			else
			{
				yield return new WaitForSeconds(The.partnerSetup.currentPartnerConfig.pingDelay);
			}
		}
	}

	/// <summary>
	/// Hides MonoBehaviour.StartCoroutine, so unqualified calls in this class, including static
	/// ones, run on the shared instance and create it if needed.
	/// </summary>
	public new static Coroutine StartCoroutine(IEnumerator routine)
	{
		if (instance == null)
		{
			CreateInstance();
		}
		return ((MonoBehaviour)instance).StartCoroutine(routine);
	}

	/// <summary>
	/// Runs every frame: income is rechecked and all local notifications are removed.
	/// </summary>
	public void Update()
	{
		Wealth.CheckCurrentIncome();
		Notifications.RemoveAllLocalNotifications();
	}

	/// <summary>
	/// True only once CreateInstance or Init has created the host.
	/// </summary>
	public static bool CanStartCoroutine()
	{
		return instance != null;
	}

	public static void ActivateGiftCard(string value)
	{
		UnityEngine.Debug.LogError("Activating giftcard:" + value);
	}

	/// <summary>
	/// Logs an error instead of throwing when the callback has been set to null.
	/// </summary>
	public static void ShowGiftsAndBonusesPopup()
	{
		if (IntegrationCallbacks.ShowGiftsAndBonusesPopup != null)
		{
			IntegrationCallbacks.ShowGiftsAndBonusesPopup();
		}
		else
		{
			UnityEngine.Debug.LogError("GuiCallbacks.ShowGiftsAndBonusesPopup not set");
		}
	}

	/// <summary>
	/// Fails without consuming anything if rubyCount &lt;= 0 or Consume refuses. For example, 5
	/// rubies at a ratio of 10 add 50 gold, then progress is saved to the server.
	/// </summary>
	public static bool ConvertRubies(int rubyCount)
	{
		if (rubyCount > 0 && Wealth.Consume(WealthType.RUBIES, rubyCount, TransactionType.ConvertRubies))
		{
			The.progress.AddGold(rubyCount * The.rubySetup.RubiesToGoldRatio);
			Saves.SaveProgressToServer();
			return true;
		}
		return false;
	}

	/// <summary>
	/// A null pack config returns false before any rubies are consumed.
	/// </summary>
	public static bool ConvertRubiesToGold(GoldPack goldKey)
	{
		GoldPackConfig goldExchangeRate = The.rubySetup.GetGoldExchangeRate(goldKey);
		if (goldExchangeRate != null && Wealth.Consume(WealthType.RUBIES, goldExchangeRate.Ruby, TransactionType.ConvertRubiesWithBonus))
		{
			The.progress.AddGold(goldExchangeRate.Gold);
			Saves.SaveProgressToServer();
			return true;
		}
		return false;
	}

	/// <summary>
	/// starKey sets the ruby price and is also passed as the star count to AssignBoughtStars.
	/// </summary>
	public static bool ConvertRubiestoStarsWithBonus(int starKey)
	{
		int starsExchangeRate = The.rubySetup.GetStarsExchangeRate(starKey);
		if (starsExchangeRate > 0 && Wealth.Consume(WealthType.RUBIES, starsExchangeRate, TransactionType.PurchaseStars))
		{
			ProgressLogic.AssignBoughtStars(starKey);
			Saves.SaveProgressToServer();
			return true;
		}
		return false;
	}

	/// <summary>
	/// Integer division: 25 rubies at a StarToRubyRatio of 10 consume all 25 and assign 2 stars.
	/// </summary>
	public static bool ConvertRubiesToStars(int rubyCount)
	{
		if (rubyCount > 0 && Wealth.Consume(WealthType.RUBIES, rubyCount, TransactionType.PurchaseStars))
		{
			ProgressLogic.AssignBoughtStars(rubyCount / The.rubySetup.StarToRubyRatio);
			Saves.SaveProgressToServer();
			return true;
		}
		return false;
	}

	/// <summary>
	/// Creates ten TEST_ accounts, each authenticated in turn with 1 to 14 random level wins
	/// reported, then authenticates as TEST_MASTER and syncs those ten as its friends.
	/// </summary>
	public static IEnumerator FakeFriends()
	{
		UnityEngine.Debug.Log("Generate friend button pressesd.");
		string[] FriendIDs = new string[10];
		for (int i = 0; i <= FriendIDs.Length - 1; i++)
		{
			FriendIDs[i] = "TEST_" + UnityEngine.Random.Range(1, 9999);
			AuthRequest ar = new AuthRequest(FriendIDs[i], "dua");
			yield return StartCoroutine(The.paymentService.RequestAuthCoroutine(ar));
			int randomLevelProgress = UnityEngine.Random.Range(1, 15);
			Dictionary<SpellKind, int> emptyBoosters = new Dictionary<SpellKind, int>();
			for (int j = 1; j <= randomLevelProgress; j++)
			{
				Server.ReportLevelWin(Campaign.FirstCampaign, j, 0, 0, UnityEngine.Random.Range(1000, 10000), 0, 0, 1, emptyBoosters);
			}
		}
		// The master account is authenticated last, so the friend sync below is sent as that
		// account.
		AuthRequest masterAuthRequest = new AuthRequest("TEST_MASTER", "dua");
		yield return StartCoroutine(The.paymentService.RequestAuthCoroutine(masterAuthRequest));
		List<AbstractRequest> syncFriends = new List<AbstractRequest>();
		for (int k = 0; k <= FriendIDs.Length - 1; k++)
		{
			syncFriends.Add(new SyncFriend(FriendIDs[k], "Dummy_" + (k + 1), string.Empty, string.Empty, null));
		}
		Server.SendPostRequestArray(SyncFriendsRequest.CreateSyncFriendsRequest(null), syncFriends, delegate(WWWRequest request)
		{
			UnityEngine.Debug.Log("Sync my friends done: " + request.ResponseText());
			GetFriendsResponse response = WWWRequestEncoder.DecodeResponse<GetFriendsResponse>(request, GetFriendsResponse.Deserialize);
			Friends.UpdateFriends(response != null ? response.friends : null);
		}, delegate
		{
			UnityEngine.Debug.Log("SyncFriendsRequest Failed");
		});
	}

	/// <summary>
	/// Authenticates as TEST_MASTER and only then requests the friend list.
	/// </summary>
	public static IEnumerator FakeAuth()
	{
		AuthRequest ar = new AuthRequest("TEST_MASTER", "dua");
		yield return StartCoroutine(The.paymentService.RequestAuthCoroutine(ar));
		Friends.StartFriendsRequest();
	}

	/// <summary>
	/// Draws a fully transparent 1×1 button at the top-left corner on each GUI pass.
	/// </summary>
	private void OnGUI()
	{
		GUI.color = Color.clear;
		GUI.Button(new Rect(0f, 0f, 1f, 1f), string.Empty);
	}
}
