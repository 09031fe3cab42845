/*
 * Drives the chapter list of one campaign episode: it marks chapters locked, unlocked, cleared or
 * selected, shows a special stage entry when the episode has one, and fills in the entry cost,
 * drop equipment and drop heroes of the current selection. Init_UI must run first, because the
 * other methods use the chapter slots and drop-hero slots it caches. Update_UI rebuilds the list
 * and picks a starting selection. After that, the selection moves between Select_Chapter_Update
 * for a normal chapter and Select_SpecialCampaign for the special stage, and mIsSelectSpecial and
 * currChapter record which one is active. Click_AdventureReady passes the selection to the
 * battle-ready screen.
 */
using UnityEngine;
using System.Collections.Generic;

public class Campaign_Chapter : MonoBehaviour
{
	#region Inspector

		[SerializeField] GameObject goChapterParent;
		[SerializeField] UIGrid gridDropParent;
		[SerializeField] UIButton btnStart;
		[SerializeField] UISprite spCostIcon;
		[SerializeField] UILabel lbCost;

		[SerializeField] GameObject goNormal;
		[SerializeField] GameObject goSpecial;

		[SerializeField] Campaign_Chapter_DropEquip scDropEquip;
		
		[SerializeField] UISprite spSpecialGetIcon;
		[SerializeField] UILabel lbRemainCount;

		[SerializeField] Campaign_Chapter_Special scSpecialItem;
		
	#endregion Inspector

		/// <summary>
		/// Number of chapter slots hidden on each refresh. Update_UI indexes the slot array up to
		/// this count, so the chapter parent needs at least this many items.
		/// </summary>
		readonly int MAX_CHAPTER_COUNT = 11;

		/// <summary>
		/// Slots are indexed by chapter number minus one and cached once by Init_UI, inactive
		/// children included.
		/// </summary>
		Campaign_Chapter_Item[] scChapterItemList;
		Campaign_Chapter_Item currChapter;
		Campaign_Chapter_DropHero[] scDropHeros;

		/// <summary>
		/// True while the special stage, not a chapter, is the selection. Click_AdventureReady and
		/// Click_GetItem read it to pick their branch.
		/// </summary>
		bool mIsSelectSpecial;
		/// <summary>
		/// Special stage for the shown episode and difficulty, or null. Update_UI and
		/// Update_SpecialCampaign refresh it.
		/// </summary>
		S_SpecialAdventure mSpecialInfo;

	public void Init_UI()
	{
		scChapterItemList = goChapterParent.GetComponentsInChildren<Campaign_Chapter_Item>(true);
		scDropHeros = gridDropParent.GetComponentsInChildren<Campaign_Chapter_DropHero>(true);
		// The chapter list starts hidden, and ShowChapter_UI toggles it.
		NGUITools.SetActive(goChapterParent, false);
	}

	public void Update_UI(DifficultyType currDiff, int episodeNum)
	{
		mIsSelectSpecial = false;

		// Every slot is hidden first, so slots for chapters that are not in this episode stay
		// hidden.
		for(int i = 0; i < MAX_CHAPTER_COUNT; ++i)
		{
			NGUITools.SetActive(scChapterItemList[i].gameObject, false);
		}
		
		List<CampaignInfo> list = CampaignTable.GetChapterList(currDiff, episodeNum);
		
		if(list == null)
			return;
		
		bool isActveEpisode = UserInfo.Instance.IsActiveEpisode(currDiff, episodeNum);
		int selected = 0;
		
		for(int i = 0; i < list.Count; ++i)
		{
			CampaignInfo ci = list[i];
			// A chapter goes into the slot that matches its chapter number, not its position in
			// the list.
			Campaign_Chapter_Item chapter = scChapterItemList[ci.chapter_num - 1];

			NGUITools.SetActive(chapter.gameObject, true);

			// SetItem resets the slot to locked and not cleared, so only cleared chapters get
			// unlocked here.
			chapter.SetItem(ci, currDiff);

			if(UserInfo.Instance.IsCampaignClear(ci.difficulty, episodeNum, ci.chapter_num) == true)
			{
				// Ends up holding the chapter number of the last cleared chapter met in list
				// order.
				selected = ci.chapter_num;
				chapter.SetLock = false;
				chapter.SetClear = true;
			}
		}

		// The special stage is found by the episode and difficulty of the first chapter in the
		// list.
		mSpecialInfo = UserInfo.Instance.SpecialAdventureList.Find(x => x.GetSpecialInfo != null 
				&& x.GetSpecialInfo.episode_num == list[0].episode_num
				&& x.GetSpecialInfo.difficulty == list[0].difficulty);

		if(mSpecialInfo != null)
		{
			NGUITools.SetActive(scSpecialItem.gameObject, true);
			scSpecialItem.SetSpecialStage(mSpecialInfo, Select_SpecialCampaign);
		}
		else
		{
			NGUITools.SetActive(scSpecialItem.gameObject, false);
		}

		Campaign_Chapter_Item selectdTarget = null;

		if(selected > 0)
		{
			// Slots are zero-based, so slot "selected" holds the chapter after the last cleared
			// one. With 5 chapters and chapter 3 cleared, slot 3 (chapter 4) is chosen and
			// unlocked. With all 5 cleared, selected equals the count, so slot 4 (chapter 5) is
			// chosen.
			int max = selected < list.Count?selected : selected - 1;
			selectdTarget = scChapterItemList[max];
			selectdTarget.SetLock = false;
		}
		else if(isActveEpisode == true)
		{
			// If nothing is cleared, an active episode opens at its first chapter; otherwise
			// nothing is selected.
			selectdTarget = scChapterItemList[0];
			selectdTarget.SetLock = false;
		}

		// An open type between NONE and LIMIT_CAMPAIGN may carry a chapter number in
		// FirstOpenType_Extra, and that chapter replaces the default selection. An open type
		// between LIMIT_CAMPAIGN and LIMIT_SPECIAL_CAMPAIGN selects the special stage when the
		// episode has one.
		if(TempValue.FirstOpenType > TempValue.OpenUIType.NONE && TempValue.FirstOpenType < TempValue.OpenUIType.LIMIT_CAMPAIGN)
		{
			if(TempValue.FirstOpenType_Extra > 0)
			{
				selectdTarget = scChapterItemList[TempValue.FirstOpenType_Extra - 1];
				selectdTarget.SetLock = false;
			}
		}
		else if(TempValue.FirstOpenType > TempValue.OpenUIType.LIMIT_CAMPAIGN 
			&& TempValue.FirstOpenType < TempValue.OpenUIType.LIMIT_SPECIAL_CAMPAIGN
			&& mSpecialInfo != null)
		{
			mIsSelectSpecial = true;
			selectdTarget = null;
		}

		// The extra value is used up here, so a later refresh does not jump to the same chapter
		// again.
		TempValue.FirstOpenType_Extra = 0;

		if(mIsSelectSpecial == true)
		{
			scSpecialItem.SetOn(true);
			Select_SpecialCampaign();
		}
		else
		{
			if(selectdTarget != null)
			{
				selectdTarget.SetOn = true;
			}
			// Also called with null, which clears the cost and disables the start button.
			Select_Chapter_Update(selectdTarget);
		}

		// Any open type other than HOME goes straight on to the battle-ready screen with the
		// selection just made.
		if(TempValue.FirstOpenType != TempValue.OpenUIType.HOME)
			Click_AdventureReady();
	}

	// 게임 중 특수 스테이지 종료, 출현을 체크하는 부분
	public void Update_SpecialCampaign(int currDiff, int episodeNum)
	{
		mSpecialInfo = UserInfo.Instance.SpecialAdventureList.Find(x => x.GetSpecialInfo != null 
				&& x.GetSpecialInfo.episode_num == episodeNum
				&& x.GetSpecialInfo.difficulty == currDiff);

		if(mSpecialInfo != null)
		{
			NGUITools.SetActive(scSpecialItem.gameObject, true);
			scSpecialItem.SetSpecialStage(mSpecialInfo, Select_SpecialCampaign);
		}
		else
		{
			NGUITools.SetActive(scSpecialItem.gameObject, false);
			

			// If the special stage that disappeared was selected, the selection falls back to none
			// and the start button is disabled.
			if(mIsSelectSpecial == true)
			{
				Select_Chapter_Update(null);
			}

			scSpecialItem.Close ();

			if(TutorialManager.Instance.IsTutorialPlaying == false)
			{
				UIManager.Instance.ShowDialog(MessageID.eNotice_End_SpecialCampaign, null, false);
			}
		}
	}

	public void ShowChapter_UI(bool show)
	{
		NGUITools.SetActive(goChapterParent, show);
	}

	public void Select_Chapter(Campaign_Chapter_Item chapter)
	{
		// Picking a chapter by hand advances a running tutorial before the selection changes.
		if(TutorialManager.Instance.IsTutorialPlaying == true)
		{
			TutorialManager.Instance.NextTutorial();
		}
		Select_Chapter_Update(chapter);
	}

	/// <summary>
	/// Shared by user taps and refreshes. It switches the panel to normal mode and clears the drop
	/// display. For a non-null chapter it then moves the highlight from the old chapter to the new
	/// one and shows that chapter's cost and drops.
	/// </summary>
	void Select_Chapter_Update(Campaign_Chapter_Item chapter)
	{
		mIsSelectSpecial = false;

		NGUITools.SetActive(goNormal, !mIsSelectSpecial);
		NGUITools.SetActive(goSpecial, mIsSelectSpecial);

		if(mSpecialInfo != null)
			scSpecialItem.SetOn(false);

		// The cost icon may still show the special stage's entry item, so it is reset for
		// chapters.
		spCostIcon.spriteName = "icon_cp";

		for(int i = 0; i < scDropHeros.Length; ++i)
		{
			NGUITools.SetActive(scDropHeros[i].gameObject, false);
		}
		
		NGUITools.SetActive(scDropEquip.gameObject, false);
		
		if(chapter == null)
		{
			currChapter = null;
			lbCost.text = string.Empty;
			btnStart.isEnabled = false;
			return;
		}

		if(currChapter != null)
		{
			currChapter.SetOn = false;
		}
		
		currChapter = chapter;
		currChapter.SetOn = true;
		lbCost.text = "-" + currChapter.GetCampaignInfo.enter_point;
		btnStart.isEnabled = true;
		
		for(int i = 0; i < scDropHeros.Length; ++i)
		{
			NGUITools.SetActive(scDropHeros[i].gameObject, false);
		}

		if(scDropEquip.SetDropEquip(currChapter.GetCampaignInfo.drop_equip_index, currChapter.GetCampaignInfo.drop_equip_tooltip) == true)
		{
			NGUITools.SetActive(scDropEquip.gameObject, true);
		}
		
		// Drop heroes come from a chain of table lookups: the chapter's boss battle, that battle's
		// boss, then the boss's drop entries. If any link is missing, only the equipment is shown.
		CampaignBattleInfo battleInfo = CampaignBattleTable.GetCampaignBattleInfo(currChapter.GetCampaignInfo.link_boss_battle);
		
		if(battleInfo == null)
			return;
		
		CampaignBossInfo bossInfo = CampaignBossTable.GetCampaignBossInfo(battleInfo.link_boss_index);
		
		if(bossInfo == null)
			return;
		
		// Five drop entries are read. Only entries with drop_type 1 name a card drop list, and a
		// missing list stops the scan. Each list fills hero slots starting from slot 0, so its
		// card count must not exceed the number of slots.
		for(int i = 0; i < 5; ++i)
		{	
			if(bossInfo.dropData[i].drop_type == 1)
			{
				CardDropInfo cardDrop = CardDropTable.GetCradDropInfo(CardDropTable.CardDropType.Campaign, bossInfo.dropData[i].drop_value);
				
				if(cardDrop == null)
					break;
				
				for(int j = 0, max = cardDrop.cardIndex.Length; j < max; ++j)
				{		
					if(scDropHeros[j].SetDropHero(cardDrop.cardIndex[j]) == true)
					{
						NGUITools.SetActive(scDropHeros[j].gameObject, true);
					}
				}
			}
		}
		
		// Repositions the grid after its slots were shown or hidden.
		gridDropParent.Reposition();
	}

	/// <summary>
	/// Needs mSpecialInfo to be set; it is registered as the special item's click callback only
	/// when it is. Switches to special mode and removes the chapter highlight.
	/// </summary>
	void Select_SpecialCampaign()
	{
		mIsSelectSpecial = true;

		NGUITools.SetActive(goNormal, !mIsSelectSpecial);
		NGUITools.SetActive(goSpecial, mIsSelectSpecial);

		if(currChapter != null)
		{
			currChapter.SetOn = false;
		}
		
		currChapter = null;

		spSpecialGetIcon.spriteName = mSpecialInfo.GetSpecialInfo.GetDisplayIconName;
		spSpecialGetIcon.MakePixelPerfect();

		ItemInfo itemInfo = ItemTable.GetItemInfo(mSpecialInfo.GetSpecialInfo.enter_item_index);

		if(itemInfo != null)
		{
			// If the entry item is not in the table, the cost icon and label keep their previous
			// values.
			spCostIcon.spriteName = itemInfo.icon_name;
			lbCost.text = "-" + mSpecialInfo.GetSpecialInfo.enter_item_count;
		}

		lbRemainCount.text = MessageManager.GetMessage(MessageID.eBattleReady_Special_Remain_Count
				, mSpecialInfo.ClearCount, mSpecialInfo.GetSpecialInfo.limit_enter_count);
	}

	public void Click_AdventureReady()
	{
		// The normal branch needs a selected chapter, because it reads currChapter's campaign
		// info.
		BattleReadyUI ui = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.BattleReadyUI, UI_ID.CampaignUI) as BattleReadyUI;
		
		if(mIsSelectSpecial == true)
		{
			ui.Set_SpecialAdventure(mSpecialInfo);
		}
		else
		{
			ui.Set_Campaign(currChapter.GetCampaignInfo);
		
			if(TutorialManager.Instance.IsTutorialPlaying == true)
			{
				TutorialManager.Instance.NextTutorial();
			}
		}
	}
	
	public void Click_GetItem(Transform tf)
	{
		if(mIsSelectSpecial == true)
		{
			// Each special type maps to an event grade entry whose name and tooltip are shown. Any
			// other type hides the tooltip.
			switch(mSpecialInfo.GetSpecialInfo.type)
			{
			case CampaignSpcAdvInfo.SpcAdvType.GOLD:
				CampaignEventGradeInfo goldEvent = CampaignEventGradeTable.GetCampaignEventGradeInfo(Adventure_EventType.eGold);
				UITooltip.ShowItemText(goldEvent.GetName, goldEvent.GetTooltip, tf);
				break;
			case CampaignSpcAdvInfo.SpcAdvType.XP:
				CampaignEventGradeInfo xpEvent = CampaignEventGradeTable.GetCampaignEventGradeInfo(Adventure_EventType.eExp);
				UITooltip.ShowItemText(xpEvent.GetName, xpEvent.GetTooltip, tf);
				break;
			case CampaignSpcAdvInfo.SpcAdvType.EQUIP:
				CampaignEventGradeInfo equipEvent = CampaignEventGradeTable.GetCampaignEventGradeInfo(Adventure_EventType.eSpecial_Equip);
				UITooltip.ShowItemText(equipEvent.GetName, equipEvent.GetTooltip, tf);
				break;
			case CampaignSpcAdvInfo.SpcAdvType.BUFF:
				CampaignEventGradeInfo buffEvent  = CampaignEventGradeTable.GetCampaignEventGradeInfo(Adventure_EventType.eSpecial_Buff);
				UITooltip.ShowItemText(buffEvent.GetName, buffEvent.GetTooltip, tf);
				break;
			case CampaignSpcAdvInfo.SpcAdvType.STONE:
				CampaignEventGradeInfo stoneEvent  = CampaignEventGradeTable.GetCampaignEventGradeInfo(Adventure_EventType.ePbBattle);
				UITooltip.ShowItemText(stoneEvent.GetName, stoneEvent.GetTooltip, tf);
				break;
			default:
				UITooltip.Hide();
				break;
			}
		}
		else
		{
			if(currChapter == null)
			{
				UITooltip.Hide();
				return;
			}
			
			// In normal mode the tapped transform's name must be a numeric message ID; int.Parse
			// throws otherwise.
			int messageID = int.Parse(tf.name);
			string msg = MessageManager.GetMessage(messageID);
			UITooltip.ShowSimpleText(msg, tf);
		}
	}
}
