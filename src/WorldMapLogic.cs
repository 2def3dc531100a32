/*
 * Runs the world map scene. Awake registers this component as the static instance and sets up
 * levels, music, save data and integration callbacks. It also wires the close and play buttons,
 * picks the current campaign and raises OnWorldMapShow. Start sets the scroll bars by the map's
 * scroll type, resizes, scrolls to the next unlocked level and places the player and friend
 * avatars on level buttons. Friend placement keeps each friend's last level per campaign in a
 * static dictionary that outlives the scene, so a later call can move an avatar between buttons.
 * Map geometry and scrolling go through the CampaignMapUnity singleton, and cheat keys are polled
 * every frame.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class WorldMapLogic :MonoBehaviour
{
	public delegate void OnPressPlayHandler(Campaign campaign, int level);

	public delegate void OnWorldMapShowHandler(Campaign campaign, int maxUnlockedLevelIndex);

	/// <summary>
	/// Maps campaign to (friend uid to level index). Being static, it keeps positions across scene
	/// reloads; SetFriendLastKnownPosition writes it and GetFriendLastKnownPosition reads it to
	/// tell whether an avatar has to move from one button to another.
	/// </summary>
	private static Dictionary<Campaign, Dictionary<string, int>> friendsPositions = new Dictionary<Campaign, Dictionary<string, int>>();
	private static WorldMapLogic instance;

	public UIButton Close;
	public UIButton PlayButton;

	public WorldMapSimpleScript worldMapSimpleScript;

	[Required("Must be on scene WITH timer")]
	public SpecialSalesButton specialSalesButton;
	[Optional("Bubble - sample can be taken from Egypt")]
	public RubyTutorialBubble rubyTutorialBubble;
	public MailTutorialBubble mailTutorialBubble;

	public CampaignMapLevelListener campaignMapLevelListener;

	[Outdated("Remove also GAMEOBJECTS on scene!")]
	public UIScrollBar verticalScrollBar;
	[Outdated("Remove also GAMEOBJECTS on scene!")]
	public UIScrollBar horizontalScrollBar;

	/// <summary>
	/// When false, Start schedules the invite-friends flow and sets the flag back to true; being
	/// static, the flag survives scene reloads, so the flow is shown once until something resets
	/// it.
	/// </summary>
	public static bool shownInviteFriends = true;

	[Required("Or use: Engine/GUI/StandartGuiSet/MapFaceUnitySample.prefab")]
	public FriendButtonUnity MapFriendPrefab;
	[Required("Or use: Engine/GUI/StandartGuiSet/MapFaceUnityMySample.prefab")]
	public FriendButtonUnity MapMePrefab;

	internal Campaign currentCampaign;

	[Outdated("Now we must use PopupManager and MusicManager in GuiSetttings Prefab")]
	public List<PrefabConfig> prefabConfig;

	public bool scrollToLevelOnClick;

	/// <summary>
	/// While true, VerticalScroll and HorizonatalScroll ignore changes of the scroll bars.
	/// </summary>
	internal bool ignoreCallbacks;
	/// <summary>
	/// Lets the cheat fake-auth in AddFriendsToMap start at most once per instance, although
	/// AddFriendsToMap runs again from the integration callbacks.
	/// </summary>
	private bool firstRun = true;
	/// <summary>
	/// While false, the play button click does nothing.
	/// </summary>
	internal bool activeClickable = true;

	public static event OnWorldMapShowHandler OnWorldMapShow;
	public static event OnPressPlayHandler OnPressPlay;

	public static void SetInstance(WorldMapLogic newInstance)
	{
		instance = newInstance;
	}

	public static WorldMapLogic GetInstance()
	{
		return instance;
	}

	private void OnDestroy()
	{
		// Clears the static reference only if it still points to this object, so destroying an old
		// map after a new one has registered keeps the new instance.
		if (GetInstance() == this)
			SetInstance(null);
	}

	/// <summary>
	/// Looked up through the CampaignMapUnity singleton on every read, so it can be null; Start,
	/// AddFriendsToMap, ResizeScreen and ScrollToLevel check it before use.
	/// </summary>
	private CampaignMapUnity CampaignsMap
	{
		get
		{
			return CampaignMapUnity.GetInstance();
		}
	}

	/// <summary>
	/// Order matters: the instance is registered first, the integration callbacks are assigned
	/// before Integration.Init runs, and the save is loaded before the fallback level and the
	/// campaign are chosen from progress.
	/// </summary>
	private void Awake()
	{
		GlobalLogic.CheckGameKind();
		GlobalLogic.ResetPause();
        SetInstance(this);
        PrefabLibrary.Add(prefabConfig);

		AllLevels.InitializeLevels();

		Music.Play(MusicTrackKind.Map, false);
		LevelButtonNew.ClearFriendsOnMap();

		// These are assignments, not subscriptions, so each new map instance replaces the handlers
		// of the previous one.
		IntegrationCallbacks.OnProgressReady = OnAuthorizationSuccessSaveReady;
		IntegrationCallbacks.OnLoginFailed = OnLoginFailed;
		IntegrationCallbacks.OnConnectionFailed = OnConnectionFailed;
		IntegrationCallbacks.OnRubiesChanged = () => GuiBase.UpdateResourceListeners(ResourceType.Ruby, "IntegrationCallbacks.OnRubiesChanged - WorldMapLogic");
		IntegrationCallbacks.OnLoadFromBackup = OnLoadFromBackup;
		IntegrationCallbacks.OnFriendsReceived = OnFriendsReceived;
		IntegrationCallbacks.OnPaymentSystemInit = OnPaymentSystemInit;
		IntegrationCallbacks.ShowGiftsAndBonusesPopup = GlobalLogic.ShowGiftsAndBonusesPopup;

		Integration.Init();
		GlobalLogic.ClearTempBoosters();

		Saves.LoadSaveOrCreateNew();

		// NGUI's EventDelegate.Set replaces the button's existing handlers instead of appending to
		// them.
		EventDelegate.Set(Close.onClick, The.scenesLogic.LoadMenu);

		if (PlayButton != null)
		{
			AutoFocusButton.Set(PlayButton.gameObject);
			EventDelegate.Set(PlayButton.onClick, () =>
			{
				if (!activeClickable) return;

				if (OnPressPlay != null)
				{
					// With no selected level, listeners receive index 0 and Campaign.None.
					int levelIndex = The.levelAbstract == null ? 0 : The.levelAbstract.levelParameters.index;
					var campaign = The.levelAbstract == null ? Campaign.None : The.levelAbstract.levelParameters.campaign;

					OnPressPlay(campaign, levelIndex);
				}

				// Runs after OnPressPlay, so a popup opened by a listener keeps the next level
				// from loading.
				if (!IngamePopupGeneral.PopupsShown())
				{
					Debug.Log("Dolzhna bitj zagruzka novogo urovnja!");
					The.scenesLogic.LoadNextUnlockedLevel();
				}
			});
		}
		else
		{
			Debug.LogError("No play button for autoFocus!");
		}

		// Falls back to the next unlocked level so the play button has a level to report.
		if (The.levelAbstract == null)
			The.levelAbstract = ProgressLogic.GetNextUnlockedLevel();

		SetCurrentCampaign(The.scenesLogic.GetCurrentWorldmapCampaign());

		GuiBase.screenManager.onScreenSizeChanged += ResizeScreen;

		if (OnWorldMapShow != null)
		{
			var levelAndCampaign = ProgressLogic.GetMaxUnlockedLevelAndCampaign();
			// Listeners get a total index across campaigns, or 1 when progress has no unlocked
			// level.
			int levelIndex = levelAndCampaign == null ? 1 : levelAndCampaign.GetTotalIndex();
			OnWorldMapShow(currentCampaign, levelIndex);
		}
	}

	/// <summary>
	/// Does nothing when no scroll bar is assigned.
	/// </summary>
	private void SetVerticalScrollBarEnabled(bool newEnabled)
	{
		var scrollBar = verticalScrollBar;
		if (scrollBar != null)
		{
			NGUITools.SetActiveSelf(scrollBar.gameObject, newEnabled);
		}
	}

	private void SetHorizontalScrollBarEnabled(bool newEnabled)
	{
		var scrollBar = horizontalScrollBar;
		if (scrollBar != null)
		{
			NGUITools.SetActiveSelf(scrollBar.gameObject, newEnabled);
		}
	}

	private void Start()
	{
		if (CampaignsMap != null)
		{
			CampaignsMap.SetCollider();

			// None and Fill hide both bars, Horizontal hides only the vertical bar, Vertical only
			// the horizontal one; Both and BothVertical leave both as they are.
			switch (CampaignsMap.mapScrollType)
			{
				case MapScrollType.None:
					SetVerticalScrollBarEnabled(false);
					SetHorizontalScrollBarEnabled(false);
					break;
				case MapScrollType.Fill:
					SetVerticalScrollBarEnabled(false);
					SetHorizontalScrollBarEnabled(false);
					break;
				case MapScrollType.Horizontal:
					SetVerticalScrollBarEnabled(false);
					break;
				case MapScrollType.Vertical:
					SetHorizontalScrollBarEnabled(false);
					break;
				case MapScrollType.Both:
					break;
				case MapScrollType.BothVertical:
					break;
			}
		}

        // ResizeScreen runs first so the collider and bar sizes match the screen before the map
        // scrolls to the level.
        ResizeScreen();
		ScrollToNextLevel();
		AddFriendsToMap();

		if (!shownInviteFriends)
		{
			// After a delay of 1500 the invite popup opens, either from the login popup's callback
			// when login is possible or directly otherwise.
			UIUtils.SetTimeout(() =>
			{
				shownInviteFriends = true;
				if (Auth.CanLogin())
					LoginPopup.ShowPopup(() => InviteFriendsPopup.ShowPopup());
				else
					InviteFriendsPopup.ShowPopup();
			}, 1500, "AutoShownInviteFriends");
		}
	}

	/// <summary>
	/// Campaign.None is replaced by the highest unlocked normal campaign. The page script is then
	/// re-initialized, which rebinds its buttons and resets its button list, before it shows page 0
	/// of the campaign.
	/// </summary>
	public void SetCurrentCampaign(Campaign campaign)
	{
		if (campaign == Campaign.None)
		{
			// Now we should never goes here! Campaign will be init above!
			campaign = ProgressLogic.GetMaxUnlockedCampaign(LevelType.Normal);
			Debug.LogError("Have to search for max level in the worldmap");
		}

		currentCampaign = campaign;
		if (worldMapSimpleScript != null)
		{
			worldMapSimpleScript.Init();
			worldMapSimpleScript.SetCampaign(currentCampaign);
		}

		Debug.Log("Current worldmap campaign (retro):" + currentCampaign);
	}

	/// <summary>
	/// When the campaign of the max unlocked level is completed, or the game is, the map shows the
	/// final dot if there is one and the level before the max unlocked one otherwise, and the
	/// listener gets that previous index. In all other cases it scrolls to and marks the max
	/// unlocked level itself.
	/// </summary>
	private void ScrollToNextLevel()
	{
		if (The.progress != null)
		{
			var nextUnlocked = ProgressLogic.GetMaxUnlockedLevelAndCampaign();
			if (ProgressLogic.IsCampaignCompleted(nextUnlocked.campaign) || ProgressLogic.IsGameCompleted())
			{
				// Если кампания завершена, то всегда отображается посл. уровень
				var finalDot = CampaignsMap.FinalDot;
				var prevLevelIndex = CampaignLevelIndex.GetPrevLevelIndex(nextUnlocked.campaign, nextUnlocked.levelIndex);

				if (finalDot == null)
				{
					ScrollToLevel(prevLevelIndex, true);
				}
				else
				{
					CampaignsMap.SetScrollAbsolute(finalDot.transform.position, true);
				}

				if (campaignMapLevelListener != null)
				{
					campaignMapLevelListener.SetCurrentLevelIndex(prevLevelIndex);
				}
			}
			else
			{
				ScrollToLevel(nextUnlocked, true);

				if (campaignMapLevelListener != null)
				{
					campaignMapLevelListener.SetCurrentLevelIndex(nextUnlocked);
				}
			}
		}
	}

	/// <summary>
	/// Returns the button closest to the index among the map's level buttons, not only an exact
	/// match.
	/// </summary>
	internal LevelButtonNew GetLevelButton(CampaignLevelIndex campaignLevelIndex, int subIndex = 0)
	{
		return LevelButtonNew.FindButtonByClosestIndex(campaignLevelIndex, subIndex, CampaignsMap.GetLevelButtonList());
	}

	internal float GetCurrentMapXOffset()
	{
		return CampaignsMap.GetCurrentMapXOffset();
	}

	internal float GetCurrentMapYOffset()
	{
		return CampaignsMap.GetCurrentMapYOffset();
	}

	internal float GetCurrentMapWidth()
	{
		return CampaignsMap.GetCurrentMapWidth();
	}

	internal float GetCurrentMapHeight()
	{
		return CampaignsMap.GetCurrentMapHeight();
	}

	/// <summary>
	/// Places the player on the max unlocked level, then requests each friend's extra data and
	/// places that friend when the response arrives. It runs from Start and again from the
	/// progress-ready and friends-received callbacks, so repeated calls rely on the stored
	/// positions to move avatars.
	/// </summary>
	private void AddFriendsToMap()
	{
		if (GlobalSetup.cheats && firstRun && PlayerPrefs.GetInt("FakeFriends") == 1)
		{
			firstRun = false;
			StartCoroutine(Integration.FakeAuth());
		}

		if (CampaignsMap == null)
		{
			Debug.Log("Not adding friends to map!");
			return;
		}

		if (The.config.HasFlag(Flag.MapLog))
		{
			Debug.Log("Add Friends To Map");
		}

		if (The.progress != null && Friends.IsFriendsSupported())
		{
			var me = Friends.GetMyInfo();

			CampaignLevelIndex maxCampaignInfo = ProgressLogic.GetMaxUnlockedLevelAndCampaign();
			if (me == null)
			{
				Debug.LogError("My info is null!");
			}
			else
			{
				AddFriendToLevel(me, maxCampaignInfo, true);
			}

			if (The.config.HasFlag(Flag.MapLog))
			{
				Debug.Log("trying to add " + Friends.GetFriends().Count + " friends on map");
			}

			foreach (var friend in Friends.GetFriends())
			{
				if (friend == null)
				{
					Debug.Log("Friendinfo from friends is null!");
					continue;
				}

				if (The.config.HasFlag(Flag.MapLog))
				{
					Debug.Log("Friend: " + friend.name);
				}

				// Skips the entry with the player's own uid; when the player's info is null, every
				// friend is requested.
				if (me == null || friend.uid != me.uid)
				{
					// если друг
					friend.GetAdditionalData((response, thisFriendInfo) =>
					{
						if (response != null)
						{
							Debug.Log("Got friend info response! for " + thisFriendInfo.name + " uid: " + thisFriendInfo.uid + " " + response.campaigns);

							if (response.campaigns != null)
							{
								if (The.config.HasFlag(Flag.MapLog))
								{
									Debug.Log("Got friend info response:" + response);
								}

								var levels = response.campaigns.levels;
								AddFriendToCampaigns(thisFriendInfo, levels);
							}
						}
						else
						{
							Debug.LogError("response = null");
						}
					});
				}
				else
				{
					// если я
					if (The.config.HasFlag(Flag.MapLog))
					{
						Debug.Log("Not adding Friend: " + friend.name + " because its MY ID: " + friend.uid);
						Debug.Log(me);
					}
				}
			}
		}
	}

	/// <summary>
	/// Takes the friend's highest campaign among those returned and places the friend on the level
	/// after that campaign's lastLevel; if that campaign has no entry in the dictionary, nothing is
	/// placed.
	/// </summary>
	private void AddFriendToCampaigns(FriendInfo thisFriendInfo, Dictionary<Campaign, CampaignInfo> levels)
	{
		var maxCampaign = The.campaigns.GetMaxCampaignFromListWithLevels(levels);
		if (levels.ContainsKey(maxCampaign))
		{
			var campaignInfo = levels[maxCampaign];
			if (campaignInfo != null)
			{
				AddFriendToLevel(thisFriendInfo,
					CampaignLevelIndex.GetNextLevelConfig(maxCampaign, campaignInfo.lastLevel), false);
			}
			else
			{
				Debug.LogError("campaignInfo = null");
			}
		}
	}

	private static CampaignLevelIndex GetFriendLastKnownPosition(FriendInfo thisFriendInfo)
	{
		// Of the campaigns that hold this uid, the highest according to The.campaigns is used;
		// returns null when no campaign holds the uid.
		var maxCampaign = The.campaigns.GetMaxCampaignFromList(friendsPositions.Keys.Where(c => friendsPositions[c].ContainsKey(thisFriendInfo.uid)).ToList());

		if (friendsPositions.ContainsKey(maxCampaign) && friendsPositions[maxCampaign].ContainsKey(thisFriendInfo.uid))
		{
			var friendLevel = friendsPositions[maxCampaign][thisFriendInfo.uid];

			return CampaignLevelIndex.ConstructValidLevelIndex(maxCampaign, friendLevel);
		}

		return null;
	}

	/// <summary>
	/// Creates missing outer or inner dictionaries, then inserts or overwrites the uid's level
	/// index, so each uid keeps one level per campaign; an empty uid is logged and not stored.
	/// </summary>
	private static void SetFriendLastKnownPosition(FriendInfo thisFriendInfo, CampaignLevelIndex position)
	{
		var campaign = position.campaign;
		if (friendsPositions == null)
		{
			Debug.Log("Friend position " + campaign + " = null");
			friendsPositions = new Dictionary<Campaign, Dictionary<string, int>>();
		}

		if (!friendsPositions.ContainsKey(campaign))
			friendsPositions.Add(campaign, new Dictionary<string, int>());

		if (friendsPositions[campaign] == null)
		{
			Debug.Log("Friend position campaign " + campaign + " = null");
			friendsPositions[campaign] = new Dictionary<string, int>();
		}

		if (!string.IsNullOrEmpty(thisFriendInfo.uid))
        {
            if (friendsPositions[campaign].ContainsKey(thisFriendInfo.uid))
			    friendsPositions[campaign][thisFriendInfo.uid] = position.levelIndex;
            else
			    friendsPositions[campaign].Add(thisFriendInfo.uid, position.levelIndex);
        }
        else
        {
            Debug.LogError("FriendInfo uid is null or empty while setting last known friend position!");
            Debug.LogError(thisFriendInfo);
        }
	}

	private void AddFriendToLevel(FriendInfo friendInfo, CampaignLevelIndex levelIndex, bool me = false)
	{
		if (The.config.HasFlag(Flag.MapLog))
		{
			Debug.Log("Add Friend To Level:" + levelIndex + " -> " + friendInfo.GetName());
		}

		if (levelIndex == null) return;

        if (string.IsNullOrEmpty(friendInfo.uid))
        {
            Debug.LogError("friendInfo uid is null or empty while AddFriendToLevel: " + levelIndex + " " + me);
            Debug.LogError(friendInfo);
            return;
        }

		// The old position is read before the new one is stored; that order is what tells a move
		// apart from a first placement.
		var currentLevel = GetFriendLastKnownPosition(friendInfo);
		LevelButtonNew currentButton = null;
		SetFriendLastKnownPosition(friendInfo, levelIndex);
		if (currentLevel != null)
		{
			currentButton = GetLevelButton(currentLevel);
		}

		var levelButton = GetLevelButton(levelIndex);
		var prefab = MapFriendPrefab;
		// The player's avatar uses MapMePrefab, friends use MapFriendPrefab.
		if (me) prefab = MapMePrefab;

		if (levelButton != null)
		{
			// If the friend was last on a different button, the old button is called with true and
			// the new one with false; otherwise only the target button is called, with true.
			if (currentButton != null && currentButton != levelButton)
			{
				if (The.config.HasFlag(Flag.MapLog))
				{
					Debug.Log("Moving friend " + friendInfo.GetName() + " from button Old to button New");
				}

				currentButton.AddFriend(prefab, friendInfo, true, me);
				levelButton.AddFriend(prefab, friendInfo, false, me);
			}
			else
			{
				if (The.config.HasFlag(Flag.MapLog))
				{
					Debug.Log("Setting friend " + friendInfo.GetName() + " to button");
				}

				levelButton.AddFriend(prefab, friendInfo, true, me);
			}
		}
		else
		{
			if (The.config.HasFlag(Flag.MapLog))
			{
				Debug.Log("Not found buttonNew for friend  " + friendInfo.GetName() + " for level:" + levelIndex + "/" + currentLevel);
			}
		}
	}

	/// <summary>
	/// Recomputes the resize factor, refreshes the map collider and size, then sets the vertical
	/// bar size from percents.y and the horizontal one from percents.x.
	/// </summary>
	public void ResizeScreen()
	{
		GuiBase.UpdateResizeKoef();

		if (CampaignsMap != null)
		{
			CampaignsMap.SetCollider();
            CampaignsMap.Resize();

            Vector2 percents = CampaignsMap.GetScreenSizePercent();

			var verticalBar = verticalScrollBar;
			var horizontalBar = horizontalScrollBar;
			if (verticalBar != null) { verticalBar.barSize = percents.y; }
			if (horizontalBar != null) { horizontalBar.barSize = percents.x; }
		}
	}

	public void OnLoginFailed(string message)
	{
		Debug.Log("OnConnectionFailed");
	}

	public void OnConnectionFailed(string errorMessage)
	{
		Debug.Log("OnConnectionFailed");

		if (The.setup.fakeFriends)
		{
		}
	}

	public void OnAuthorizationSuccessSaveReady()
	{
		if (The.setup.fakeFriends)
		{
			Debug.Log("Sending friends");
		}

		// Places avatars again once progress is ready, because the player's position comes from
		// progress.
		AddFriendsToMap();
	}

	public void OnLoadFromBackup()
	{
		Debug.Log("OnLoadFromBackup");
	}
	
	public void OnFriendsReceived()
	{
		// Refreshes listeners of the friends resource, then places the newly received friends.
		GuiBase.UpdateResourceListeners(ResourceType.Friends, "OnFriendsReceived - WorldMapLogic");
		AddFriendsToMap();
	}

	public void OnPaymentSystemInit()
	{
		Debug.Log("OnPaymentSystemInit");
	}

	#region Cheats
	/// <summary>
	/// GlobalLogic.Cheats runs every frame even when cheats are off; the map's own keys only work
	/// when GlobalSetup.cheats is set.
	/// </summary>
	private void Update()
	{
		Cheats();
	}

	private void Cheats()
	{
		GlobalLogic.Cheats();

		if (!GlobalSetup.cheats)
			return;

		// F3 unlocks the level after the current one, F4 replaces progress with a default save, F6
		// saves, F11 and F12 complete or reset all levels; most of them reload the map so it shows
		// the new progress.
		if (Utils.GetKeyDown(KeyCode.F3))
		{
			var current = ProgressLogic.GetCurrentLevelAndCampaign();
			ProgressLogic.UnlockLevel(current.campaign, current.levelIndex + 1);
			The.scenesLogic.LoadWorldMapScene();
		}

		if (Utils.GetKeyDown(KeyCode.F4))
		{
			The.progress = The.setup.CreateDefaultSave();

			The.scenesLogic.LoadWorldMapScene();
		}

		if (Utils.GetKeyDown(KeyCode.F6))
		{
			Saves.SaveProgress();
		}

		// F10 reacts on key release: the first press turns fake friends on and starts fake auth,
		// later presses start the fake friends coroutine.
		if (Input.GetKeyUp(KeyCode.F10))
		{
			if (PlayerPrefs.GetInt("FakeFriends") == 0)
			{
				PlayerPrefs.SetInt("FakeFriends", 1);
				StartCoroutine(Integration.FakeAuth());
			}
			else
			{
				Integration.StartCoroutine(Integration.FakeFriends());
			}
		}

		if (Utils.GetKeyDown(KeyCode.F11))
		{
			CompleteAllLevels();
			The.scenesLogic.LoadWorldMapScene();
		}

		if (Utils.GetKeyDown(KeyCode.F12))
		{
			ResetAllLevels();
			The.scenesLogic.LoadWorldMapScene();
		}
	}

	public static void CompleteAllLevels()
	{
		// Copies the level list, then marks every level with a total index up to 999 as completed
		// with a score from 14723 to 24722, since Random.Range with ints excludes the upper bound
		// of 10000.
		var levels = new List<LevelConfigAbstract>(The.campaigns.GetAllLevels().ToArray());

		foreach (var level in levels)
		{
			if (level.levelParameters.indexTotal <= 999)
			{
				int score = 14723 + Random.Range(0, 10000);
				ProgressLogic.SetLevelCompleted(level.levelParameters.campaign, level.levelParameters.index, score);
			}
		}
	}

	public static void ResetAllLevels()
	{
		// Calls SetLevelCompleted with level index 1 and score 0 once per level config, so each
		// campaign gets that call as many times as it has levels.
		foreach (LevelConfigAbstract level in The.campaigns.GetAllLevels())
			ProgressLogic.SetLevelCompleted(level.levelParameters.campaign, 1, 0);

		Debug.Log("CHEAT reset all levels");
	}
	#endregion

	#region Scroll Logic
	public void VerticalScroll()
	{
		if (!ignoreCallbacks)
		{
			// The vertical bar value is inverted: a bar at 0.25 scrolls the map to 0.75; null is
			// passed for the horizontal axis.
			CampaignsMap.SetScrollPercent(null, 1 - UIProgressBar.current.value, false);
		}
	}

	public void HorizonatalScroll()
	{
		if (!ignoreCallbacks)
		{
			CampaignsMap.SetScrollPercent(UIProgressBar.current.value, null, false);
		}
	}

	/// <summary>
	/// Matches a button by exact level index and campaign, unlike the closest match of
	/// GetLevelButton; instant jumps to the button's position, otherwise the map scrolls to it, and
	/// no match means no scroll.
	/// </summary>
	private void ScrollToLevel(CampaignLevelIndex index, bool instant = false)
	{
		Debug.Log("ScrolltoLevel:" + index);

		if (CampaignsMap != null)
		{
			foreach (var levelButton in CampaignsMap.GetLevelButtonList())
			{
				if ((levelButton.levelIndex == index.levelIndex) && (levelButton.campaign == index.campaign))
				{
					if (instant)
					{
						CampaignsMap.SetScrollAbsolute(levelButton.transform.position, true);
					}
					else
					{
						CampaignsMap.ScrollToObject(levelButton.gameObject);
					}
					break;
				}
			}
		}
	}

	/// <summary>
	/// Static so other code can move the bar without a reference; does nothing with no instance or
	/// no bar.
	/// </summary>
	public static void SetHorizontalScrollValue(float f)
	{
		if (instance == null)
			return;

		var scrollBar = instance.horizontalScrollBar;
		if (scrollBar != null)
		{
			scrollBar.value = f;
		}
	}

	public static void SetVerticalScrollValue(float f)
	{
		if (instance == null)
			return;

		var scrollBar = instance.verticalScrollBar;
		if (scrollBar != null)
		{
			scrollBar.value = f;
		}
	}
	#endregion

	/// <summary>
	/// With GUI_BOUNCE_BUTTONS set, scales the map object to 1.5 over 0.2 seconds; Unpause tweens
	/// it back to 1 over the same time.
	/// </summary>
	public static void Pause()
	{
		if (The.config.HasFlag(Flag.GUI_BOUNCE_BUTTONS) && instance != null)
			TweenScale.Begin(instance.gameObject, .2f, Vector3.one * 1.5f).method = UITweener.Method.EaseOut;
	}

	public static void Unpause()
	{
		if (The.config.HasFlag(Flag.GUI_BOUNCE_BUTTONS) && instance != null)
			TweenScale.Begin(instance.gameObject, .2f, Vector3.one).method = UITweener.Method.EaseOut;
	}

#region Buttons logic
	public void OpenShopPopup()
    {
        PopupManager.OpenShop(ShopFocusType.Ruby);
    }

    /// <summary>
    /// Shows the selection popup for the campaign the world map currently uses.
    /// </summary>
    public void OpenCampaignPopup()
    {
        CampaignSelectionScreen.ShowPopup(The.scenesLogic.GetCurrentWorldmapCampaign());
    }
    #endregion
}
