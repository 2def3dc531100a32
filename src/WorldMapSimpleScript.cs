/*
 * Shows a campaign's levels as pages of NGUI level buttons in a grid and lets the player step
 * through pages, crossing into the next or previous campaign at either end. Init must run first:
 * it binds the page and selection buttons and hides the template prefab. SetCampaign updates the
 * title and reuses or creates one button per slot, giving each its level number on the page.
 */
using System.Collections.Generic;
using UnityEngine;

public class WorldMapSimpleScript : MonoBehaviour
{
	public LevelButtonNewNGUI levelButtonPrefab;

	public int perRow = 4;
	public int perPage = 20;
	public int buttonWidth = 156;
	public int buttonHeight = 156;
	public GameObject levelButtonParent;
	public UILabel campaignName;
	public UIButton nextPage;
	public UIButton prevPage;
	public UIButton campaignSelectionButton;

	private int currentPage;
	private Campaign currentCampaign;
	private List<LevelButtonNewNGUI> levelButtons = new List<LevelButtonNewNGUI>();

	public void Init()
	{
		EventDelegate.Set(nextPage.onClick, NextPage);
		EventDelegate.Set(prevPage.onClick, PrevPage);
		EventDelegate.Set(campaignSelectionButton.onClick, SelectCampaign);

		levelButtons = new List<LevelButtonNewNGUI>();

		NGUITools.SetActiveSelf(levelButtonPrefab.gameObject, false);
	}

	/// <summary>
	/// Zero-based index of the last page: with 45 levels and perPage 20, (45 - 1) / 20 = 2, so
	/// pages 0 to 2; 20 levels give 0, a single page.
	/// </summary>
	private int MaxPages(Campaign campaign)
	{
		int totalLevelCount = The.campaigns.GetLevelCount(campaign);
		return (totalLevelCount - 1) / perPage;
	}

	/// <summary>
	/// Past the last page it moves to page 0 of the next campaign; with no next campaign it stays
	/// on the last page.
	/// </summary>
	private void NextPage()
	{
		int nextPage = currentPage + 1;
		Campaign nextCampaign = currentCampaign;

		// Подсчитаем максимальное кол-во страниц в текущей кампании
		int pages = MaxPages(nextCampaign);

		// Если страница больше максимально возможной, то открываем следующую кампанию
		if (nextPage > pages)
		{
			Campaign campaign = The.campaignSetup.GetNextCampaign(nextCampaign);
			if (campaign != Campaign.None)
			{
				nextCampaign = campaign;
				nextPage = 0;
			}
			else
			{
				nextPage = pages;
			}
		}

		SetCampaign(nextCampaign, nextPage);
	}

	private void SelectCampaign()
	{
		CampaignSelectionScreen.ShowPopup(currentCampaign, SetCampaign);
	}

	/// <summary>
	/// Before page 0 it moves to the last page of the previous campaign, or stays on page 0 when
	/// there is none.
	/// </summary>
	private void PrevPage()
	{
		int targetPage = currentPage - 1;
		Campaign targetCampaign = currentCampaign;
		if (targetPage < 0)
		{
			Campaign campaign = The.campaignSetup.GetPrevCampaign(targetCampaign);
			if (campaign != Campaign.None)
			{
				targetCampaign = campaign;
				targetPage = MaxPages(targetCampaign);
			}
			else
			{
				targetPage = 0;
			}
		}

		SetCampaign(targetCampaign, targetPage);
	}

	public void SetCampaign(Campaign campaign)
	{
		SetCampaign(campaign, 0);
	}

	private void SetCampaign(Campaign campaign, int page)
	{
		// Asking for the campaign and page already shown changes nothing.
		if (currentCampaign == campaign && currentPage == page)
		{
			// Уже находимся в нужной позиции, обновлять не нужно
			return;
		}

		CampaignColor.SyncAllColorsCampaigns(campaign);

		currentCampaign = campaign;
		currentPage = page;

		var pages = MaxPages(currentCampaign);
		if (pages == 0)
		{
			campaignName.text = Localization.Get("Campaign" + (int)campaign + "Name");
		}
		else
		{
			// Multi-page campaigns show page/total, e.g. page index 1 with MaxPages 2 reads 2/3.
			campaignName.text = Localization.Get("Campaign" + (int)campaign + "Name") + " " + (page + 1) + "/" + (pages + 1);
		}

		for (int i = 0; i < perPage; ++i)
		{
			LevelButtonNewNGUI levelButton = null;
			// Slot i sits in column i % perRow and row i / perRow, going down: with perRow 4 and
			// 156-pixel buttons, slot 5 is at (156, -156).
			Vector3 pos = new Vector3(buttonWidth*(i % perRow), -buttonHeight*(i/perRow),  0);
			if (levelButtons.Count <= i)
			{
				levelButton = NGUITools.AddChild(levelButtonParent, levelButtonPrefab.gameObject).GetComponent<LevelButtonNewNGUI>();
				NGUITools.SetActiveSelf(levelButton.gameObject, true);
				levelButtons.Add(levelButton);
				// Level numbers are 1-based across pages: with perPage 20, slot 0 of page 1 is
				// level 21. New buttons fly in, reused ones fly away to the slot position.
				levelButton.PreSetCampaignAndLevelIndex(currentCampaign, (currentPage*perPage) + i + 1, 0);
				levelButton.FlyIn(pos);
			}
			else
			{
				levelButton = levelButtons[i];
				levelButton.PreSetCampaignAndLevelIndex(currentCampaign, (currentPage*perPage) + i + 1, 0);
				levelButton.FlyAway(pos);
			}

		}


	}

}
