/*
 * Holds a player's saved progress and repairs it after loading. OnDeserialized unlocks the first
 * level of the first campaign, upgrades a version-0 save by deriving level states from scores, and
 * then reapplies the unlock rules in UnlockNewLevels. When Auth.currentAuth is set, it also starts
 * MigrateStars, which completes the step from version 1 to 2 asynchronously by filling missing
 * level stars. Serialization is left to subclasses.
 */
using System;
using UnityEngine;
using System.Runtime.Serialization;
using Core;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using Random = System.Random;


public enum LevelStatus
{
	Completed,
	Unlocked,
	Locked
}

public abstract class ProgressAbstract
{
	/// <summary>
	/// OnDeserialized raises SaveVersion from 0 to 1, and MigrateStars raises it from 1 to this
	/// value.
	/// </summary>
	public const int CurrentSaveFormat = 2;
	//Serialized
	public int SaveVersion;
	public int bonusGold;
	public int bonusStars;
	
	// Game info
	public Dictionary<SpellKind, pint> Boosters = new Dictionary<SpellKind, pint>();

	public Dictionary<Campaign, CampaignProgress> ProgressByCampaign = new Dictionary<Campaign, CampaignProgress>();

	public List<Artifact> Artifacts = new List<Artifact>();

	public List<Challenge> Challenges = new List<Challenge>();
	
	public Dictionary<BonusKind, RewardsStatus> RewardStatus = new Dictionary<BonusKind, RewardsStatus>();

	public Dictionary<string, FriendInvitation> InvitedFriends = new Dictionary<string, FriendInvitation>();
	
	public Mailbox mailbox = new Mailbox();
	
	public Dictionary<string, HiddenBonus> hiddenBonuses = new Dictionary<string, HiddenBonus>();
	
	//Shortcut
	public bool SetBonusReceived(string bonusId)
	{
		// Returns true only on the first receipt: an unknown id is added as Received, while an
		// entry that is already Received returns false and keeps its original time.
		HiddenBonus hb;
		if (!hiddenBonuses.TryGetValue(bonusId, out hb))
		{
			hb = new HiddenBonus();
			hiddenBonuses.Add(bonusId, hb);
		}
		else
		{
			//already received
			if (hb.status == BonusStatus.Received)
				return false;
		}
		hb.status = BonusStatus.Received;
		hb.receivedAt = DateTime.Now;
		return true;
	}
	
	//Shortcut
	public BonusStatus GetBonusStatus(string bonusId)
	{
		HiddenBonus hb;
		if (hiddenBonuses.TryGetValue(bonusId, out hb)) return hb.status;
		else return BonusStatus.None;
	}
	
	public virtual void AddGold(int amount)
	{
		bonusGold += amount;
	}
	
	public virtual int GetCurrentGold()
	{
		return bonusGold;
	}
	
	public virtual void Check()
	{
	}
	
	public string GetPackedNiceDescription()
	{
		StringBuilder sb = new StringBuilder();
		
		Utils.AppendSemicolon(sb, string.Format("{0:yyyy-MM-dd HH:mm}", DateTime.Now));
		Utils.AppendSemicolon(sb, Utils.GetDeviceName());
		Utils.AppendSemicolon(sb, ProgressLogic.GetTotalCompletedLevelsCount(this).ToString());
		
		return sb.ToString();
	}
	
	public string GetDescription()
	{
		return "Completed: " + ProgressLogic.GetTotalCompletedLevelsCount(this);
	}
	
	public RewardsStatus GetRewardStatus(BonusKind bonusKind)
	{
		if (RewardStatus.ContainsKey(bonusKind))
		{
			return RewardStatus[bonusKind];
		}
		
		Debug.Log("No reward state for " + bonusKind);
		// A missing kind gets a fresh empty status, which is not stored in RewardStatus.
		return RewardsStatus.GetEmpty();
	}
	

	//Shortcut
	public int GetInvitedFriendsCount()
	{
		return InvitedFriends.Count;
	}
	
	//Shortcut
	public bool CanInvite(string uid)
	{
		FriendInvitation friendInvitation;
		bool already = InvitedFriends.TryGetValue(uid, out friendInvitation);
		if(!already)
			return true;
		
		// The comparison is strictly greater; with InviteOnceInDays at 7, an invite from 7.5 days
		// ago allows a new one, but one from exactly 7 days ago does not.
		long ticksSinceInvite = DateTime.Now.Ticks - friendInvitation.invitedOn;
		if (new TimeSpan(ticksSinceInvite).TotalDays > GlobalSetup.InviteOnceInDays)
			return true;
		return false;
	}

	//Shortcut
	public CampaignProgress GetCampaignProgress(Campaign campaign)
	{
		// An unseen campaign gets a new empty progress that is stored, so this call can add to
		// ProgressByCampaign.
		CampaignProgress campaignProgress;
		if (!ProgressByCampaign.TryGetValue(campaign, out campaignProgress))
		{
			campaignProgress = new CampaignProgress();
			ProgressByCampaign.Add(campaign, campaignProgress);
		}
		return campaignProgress;
	}
	
	public abstract string Serialize();

	public bool IsBetterThan(ProgressAbstract otherProgress)
	{
		// Equal completed-level counts return false.
		return ProgressLogic.GetTotalCompletedLevelsCount(this) > ProgressLogic.GetTotalCompletedLevelsCount(otherProgress);
	}
	
	public void OnDeserialized()
	{
		CampaignProgress campaignProgress = GetCampaignProgress(Campaign.FirstCampaign);
		// This runs on every load, so the first level of the first campaign is unlocked even in an
		// empty save.
		campaignProgress.UnlockLevel(1);
		
		if(SaveVersion == 0)
		{
			Debug.Log("Migrating save from version 0 to 1");
			SaveVersion = 1;
			
			foreach(KeyValuePair<Campaign ,CampaignProgress> cpitem in ProgressByCampaign)
			{
				// Iterating a copy keeps the loop valid if UnlockLevel changes levelProgress.
				var levelProgressCopy = new Dictionary<int, LevelProgress>(cpitem.Value.levelProgress);
				
				foreach(KeyValuePair<int, LevelProgress> lpitem in levelProgressCopy)
				{
					// In a version-0 save, any score means completed; completing the campaign's
					// last level opens level 1 of the next campaign, and otherwise the following
					// level opens when it has no requirements.
					if(lpitem.Value.MaxScores > 0)
					{
						lpitem.Value.state = LevelStatus.Completed;
						
						if(The.campaigns.GetLevelCount(cpitem.Key) == lpitem.Key)
						{
							Campaign nextcampaign = The.campaignSetup.GetNextCampaign(cpitem.Key);
							if(nextcampaign != Campaign.None)
							{
								CampaignProgress nextCampaignProgress = null;
								if(!ProgressByCampaign.TryGetValue(nextcampaign, out nextCampaignProgress))
								{
									nextCampaignProgress = new CampaignProgress();
									ProgressByCampaign.Add(nextcampaign, nextCampaignProgress);
								}
								
								nextCampaignProgress.UnlockLevel(1);
							}
						}
						else if(ProgressLogic.GetRequirements(cpitem.Key, lpitem.Key + 1).IsEmpty())
						{
							cpitem.Value.UnlockLevel(lpitem.Key + 1);
						}
					}
					else if(cpitem.Value.maxUnlockedLevelIndex > lpitem.Key)
					{
						lpitem.Value.state = LevelStatus.Unlocked;
						Debug.Log("Level "+lpitem.Key+" unlocked");
					}
				}
			}
		}
		
		UnlockNewLevels();
		
		// Star migration needs a server request, so it starts only when Auth.currentAuth is set;
		// otherwise SaveVersion stays as it is.
		if (Auth.currentAuth != null) 
		{
  			Debug.Log("Migrate stars from OnDeserialized");
  			MigrateStars();
		}
    }
	
	private void UnlockNewLevels()
	{
		// Next campaigns are collected and unlocked after the loop, because GetCampaignProgress
		// can add to ProgressByCampaign, and changing a dictionary during its enumeration throws.
		var campaignsForUnlock = new List<Campaign>();
								
		if(ProgressByCampaign == null)
		{
			Debug.LogError("ProgressByCampaign is null");
			return;
		}
		
		if(The.config.levelCountDict == null)
		{
			Debug.LogError("The.config.levelCountDict is null");
			return;
		}
		
		foreach (KeyValuePair<Campaign, CampaignProgress> campaignProgress in ProgressByCampaign)
		{
			if(campaignProgress.Value.levelProgress == null)
			{
				Debug.LogError("campaignProgress.Value.levelProgress is null");
				continue;
			}
			
			int maxCompletedLevel = 0;
			var levelsForUnlock = new List<int>();
			var levelProgressCopy = new Dictionary<int, LevelProgress>(campaignProgress.Value.levelProgress);

			
			foreach (KeyValuePair<int, LevelProgress> levelProgress in levelProgressCopy)
			{
				if (levelProgress.Value.state == LevelStatus.Completed)
				{
					maxCompletedLevel = Mathf.Max(maxCompletedLevel, levelProgress.Key);

					// A completed level numbered at least the campaign's level count queues the
					// next campaign; otherwise the next level is queued if it has no requirements,
					// which is the only rule applied to campaigns missing from levelCountDict.
					if(The.config.levelCountDict.ContainsKey(campaignProgress.Key)
						&& The.config.levelCountDict[campaignProgress.Key] < levelProgress.Key + 1)
					{
						Campaign nextCampain = The.campaignSetup.GetNextCampaign(campaignProgress.Key);
						if (nextCampain != Campaign.None)
							campaignsForUnlock.Add(nextCampain);
				
					}
					else if (ProgressLogic.GetRequirements(campaignProgress.Key, levelProgress.Key + 1).IsEmpty())
					{
						levelsForUnlock.Add(levelProgress.Key + 1);
					}
				}
			}
			
			// Also opens every level from 1 up to the highest completed one, capped by the level
			// count; for example, with a count of 30 and levels 3 and 7 completed, levels 1 to 7
			// open, plus 8 if it has no requirements.
			if (The.config.levelCountDict.ContainsKey(campaignProgress.Key))
				for (int i = 1; i <= The.config.levelCountDict[campaignProgress.Key] && i <= maxCompletedLevel; i++)
				{
					levelsForUnlock.Add(i);
				}
			
			foreach (int levelForUnlock in levelsForUnlock)
			{
				// Levels that are already unlocked are skipped, so duplicates in levelsForUnlock
				// are not unlocked twice.
				if (!campaignProgress.Value.IsLevelUnlocked(levelForUnlock))
				{
					Debug.Log("Unlocking: " + levelForUnlock); 
					campaignProgress.Value.UnlockLevel(levelForUnlock);
				}
			}
		}
		
		foreach (Campaign campaign in campaignsForUnlock)
		{
			// The next campaign opens only when its first level has no requirements.
			if (ProgressLogic.GetRequirements(campaign, 1).IsEmpty())
			{
				CampaignProgress campaignProgress = GetCampaignProgress(campaign);
				if(campaignProgress == null)
				{
					Debug.LogError("campaignProgress is null");
					continue;
				}
				campaignProgress.UnlockLevel(1);
			}
		}
	}
	
	public void MigrateStars()
	{
		// Only a version-1 save is migrated; the request is asynchronous, and the work runs in its
		// callback.
		if (SaveVersion != 1) return;
		Server.SendPostRequest(GetStarsRequest.GetGetStarsRequest(), delegate(WWWRequest req)
		{
			GetStarsResponse response = WWWRequestEncoder.DecodeResponse<GetStarsResponse>(req, GetStarsResponse.Deserialize);
			// Any non-null response sets version 2, while a null response leaves version 1 so that
			// a later call tries again.
			if (response != null)
			{
				Debug.Log(string.Format("SAVE: Migrating save from version {0} to 2", SaveVersion));
				SaveVersion = 2;
				foreach (KeyValuePair<Campaign, CampaignProgress> campaignProgress in ProgressByCampaign)
				{
					CampaignProgress cp = campaignProgress.Value;
					if (cp == null) continue;
					foreach (KeyValuePair<int, LevelProgress> levelProgress in cp.levelProgress)
					{
						LevelProgress lp = levelProgress.Value;
						if (lp == null) continue;
						// Only completed levels whose stars are not yet initialized are filled:
						// positive server stars are used as they are, and zero or missing server
						// data fall back to ProgressLogic.GetStars computed from MaxScores.
						if (lp.state != LevelStatus.Completed) continue; // do nothing
						if (lp.StarsInitialized()) continue; // already OK
						if (response.stars.ContainsKey(campaignProgress.Key) && response.stars[campaignProgress.Key].ContainsKey(levelProgress.Key))
						{
							int serverStars = response.stars[campaignProgress.Key][levelProgress.Key];
							if (serverStars > 0)
							{
								Debug.Log("Set server stars: " + serverStars);
								lp.stars = serverStars;
							}
							else
							{
								Debug.Log("Set new stars: " + ProgressLogic.GetStars(campaignProgress.Key, levelProgress.Key, lp.MaxScores));
								lp.stars = ProgressLogic.GetStars(campaignProgress.Key, levelProgress.Key, lp.MaxScores);
							}
						}
						else
						{
							Debug.Log("Set new stars (no server info): " + ProgressLogic.GetStars(campaignProgress.Key, levelProgress.Key, lp.MaxScores));
							lp.stars = ProgressLogic.GetStars(campaignProgress.Key, levelProgress.Key, lp.MaxScores);
						}
					}
				}
			}
			else
			{
				Debug.Log("SAVE: GetGetStarsRequest response is empty");
			}
		});
	}
}
