/*
 * Runs the end-of-battle screen. A win lists rewards and animates card experience, and a loss
 * shows the retry cost. Each Show method locks the UI under "BattleResult". End_Animation unlocks
 * it after a delay, then auto-closes, starts a tutorial or waits for input. Event_ESC leaves by
 * battle type, and after a loss it sends a give-up packet and changes scene only on error code 0.
 * Create must run before any Show method because it fills the slot arrays they index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BattleResultUI : UIBase
{
	/// <summary>
	/// One reward entry. isHidden sends it to the hidden-reward display in BattleResult_Item, and
	/// sEquip is read only for equipment tooltips.
	/// </summary>
	public struct BattleItemData
	{
		public Adventure_EventType eventType;

		public bool isHidden;

		public int itemIndex;

		public int itemCount;

		public S_EquipInfo sEquip;
	}

	[SerializeField]
	private GameObject goWin;

	[SerializeField]
	private GameObject goLose;

	[SerializeField]
	private UIGrid gridItem;

	[SerializeField]
	private UIGrid gridExp;

	[SerializeField]
	private UILabel lbRetry;

	[SerializeField]
	private UILabel lbDmRetry;

	[SerializeField]
	private UISprite spRetryCost;

	[SerializeField]
	private UISprite spRetryCostDM;

	[SerializeField]
	private GameObject goContinue;

	[SerializeField]
	private UIButton btnStop;

	private AdventureResult_Exp[] expList;

	private BattleResult_Item[] itemList;

	/// <summary>
	/// wcPoint and wcMedal are set by SetWorldConquestResult and read only by Event_ESC for
	/// WORLD_CONQUEST battles.
	/// </summary>
	private int wcPoint;

	private int wcMedal;

	/// <summary>
	/// The retry cost is set only by ShowBattleLose for DUNGEON battles, and Click_Retry reads it.
	/// </summary>
	private int retryItemIndex;

	private int retryItemCount;

	/// <summary>
	/// Records win or loss, and decides the branch taken in End_Animation, Event_ESC and
	/// RestartBattle.
	/// </summary>
	private bool mIsClear;

	/// <summary>
	/// Holds the auto-close coroutine so Event_ESC can stop it; otherwise a manual close followed
	/// by the timer would run Event_ESC twice.
	/// </summary>
	private Coroutine mClearCR;

	public override void Create()
	{
		base.Create();
		// Passing true also collects inactive children, so slots hidden by an earlier result are
		// still found. Slot positions matter: slots 0 and 1 hold items, and slot 2 holds gold.
		expList = gridExp.GetComponentsInChildren<AdventureResult_Exp>(true);
		itemList = gridItem.GetComponentsInChildren<BattleResult_Item>(true);
	}

	public void ShowBattleWin(bool[] isCardLevelUp, List<BattleItemData> getItems, int gold, int exp)
	{
		MonoSingleton<UIManager>.Instance.Lock("BattleResult");
		NGUITools.SetActive(goWin, true);
		NGUITools.SetActive(goLose, false);
		if (TempValue.IsAutoPlay && TempValue.CurrBattleType == BattleType.DUNGEON)
		{
			MonoSingleton<AutoPlayManager>.Instance.WinCount++;
		}
		mIsClear = true;
		MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.bgm_battle_win);
		Set_RewardItem(getItems, gold);
		Set_Exp(isCardLevelUp, exp);
		if (!TempValue.IsAutoPlay && OptionConfig.IsOptionActive(SaveDataType.VIBRATE_BATTLE_END))
		{
			Handheld.Vibrate();
		}
		// Keeps the UI locked for 2.167 seconds before End_Animation unlocks it.
		StartCoroutine(End_Animation(2.167f));
	}

	public void ShowHeroTowerWin(List<KeyValuePair<int, int>> rbList)
	{
		MonoSingleton<UIManager>.Instance.Lock("BattleResult");
		NGUITools.SetActive(goWin, true);
		NGUITools.SetActive(goLose, false);
		mIsClear = true;
		MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.bgm_battle_win);
		Set_HeroTowerReward(rbList);
		// A null level-up array makes Set_Exp show the cards without the experience animation.
		Set_Exp(null, 0);
		if (!TempValue.IsAutoPlay && OptionConfig.IsOptionActive(SaveDataType.VIBRATE_BATTLE_END))
		{
			Handheld.Vibrate();
		}
		StartCoroutine(End_Animation(2.167f));
	}

	public void SetWorldConquestResult(int getPoint, int getMedal)
	{
		wcPoint = getPoint;
		wcMedal = getMedal;
	}

	/// <summary>
	/// Slots 0 and 1 take the items in list order, any remaining slot below 2 is hidden, and slot 2
	/// shows gold only when gold is above 0. For example, one item and 500 gold shows slots 0 and
	/// 2, so shownCount is 2 and cellHeight is 160; two items plus gold gives 3 and 130.
	/// </summary>
	private void Set_RewardItem(List<BattleItemData> data, int gold)
	{
		int shownCount = 0;
		int slot = 0;
		if (data != null)
		{
			while (slot < data.Count)
			{
				NGUITools.SetActive(itemList[slot].gameObject, true);
				itemList[slot].Set_Item(data[slot]);
				shownCount++;
				slot++;
			}
		}
		while (slot < 2)
		{
			NGUITools.SetActive(itemList[slot].gameObject, false);
			slot++;
		}
		if (gold > 0)
		{
			NGUITools.SetActive(itemList[2].gameObject, true);
			itemList[2].Set_Gold(gold);
			shownCount++;
		}
		else
		{
			NGUITools.SetActive(itemList[2].gameObject, false);
		}
		gridItem.cellHeight = ((shownCount < 3) ? 160 : 130);
		gridItem.Reposition();
	}

	/// <summary>
	/// Slots follow the order of the tower's reward table. Type 0 hides a slot. Type 5 takes the
	/// front entry of rbList and removes it, which changes the caller's list. Other types use the
	/// table's own index and value. With two type 5 rewards and one rbList entry, slot 0 shows it
	/// and slot 1 is hidden.
	/// </summary>
	private void Set_HeroTowerReward(List<KeyValuePair<int, int>> rbList)
	{
		HerotowerRewardInfo[] reward = TempValue.SelectHeroTowerInfo.reward;
		for (int i = 0; i < reward.Length; i++)
		{
			HerotowerRewardInfo herotowerRewardInfo = reward[i];
			if (herotowerRewardInfo.type == 0)
			{
				NGUITools.SetActive(itemList[i].gameObject, false);
			}
			else
			{
				NGUITools.SetActive(itemList[i].gameObject, true);
				if (herotowerRewardInfo.type == 5)
				{
					if (rbList.Count == 0)
					{
						NGUITools.SetActive(itemList[i].gameObject, false);
					}
					else
					{
						itemList[i].Set_HeroTower_Item(herotowerRewardInfo.type, rbList[0].Key, rbList[0].Value);
						rbList.RemoveAt(0);
					}
				}
				else
				{
					itemList[i].Set_HeroTower_Item(herotowerRewardInfo.type, herotowerRewardInfo.index, herotowerRewardInfo.value);
				}
			}
		}
		// Slot 2 is hidden after the loop, whatever the reward table held.
		NGUITools.SetActive(itemList[2].gameObject, false);
		gridItem.cellHeight = 160f;
		gridItem.Reposition();
	}

	private void Set_Exp(bool[] isCardLevelUp, int addexp)
	{
		List<long> deck = null;
		// WORLD_CONQUEST uses deck 200 plus the selected region (region 3 gives deck 203),
		// ABYSS_TOWER uses 400, HERO_TOWER uses 500, and every other type uses the base deck.
		deck = ((TempValue.CurrBattleType != BattleType.WORLD_CONQUEST) ? ((TempValue.CurrBattleType != BattleType.ABYSS_TOWER) ? ((TempValue.CurrBattleType != BattleType.HERO_TOWER) ? MonoSingleton<UserInfo>.Instance.GetBaseDeck() : MonoSingleton<UserInfo>.Instance.GetDeck(500)) : MonoSingleton<UserInfo>.Instance.GetDeck(400)) : MonoSingleton<UserInfo>.Instance.GetDeck(200 + (int)MonoSingleton<UserInfo>.Instance.WCInfo.SelectRegion));
		for (int i = 0; i < deck.Count; i++)
		{
			// A card id of 0 marks an empty deck position, so its slot is hidden.
			if (deck[i] == 0L)
			{
				NGUITools.SetActive(expList[i].gameObject, false);
				continue;
			}
			NGUITools.SetActive(expList[i].gameObject, true);
			UserCardInfo cardInfo = MonoSingleton<UserInfo>.Instance.GetCard(deck[i]);
			if (isCardLevelUp == null)
			{
				expList[i].SetExp(cardInfo, false, 0);
				continue;
			}
			// isCardLevelUp is indexed by deck position, and each card's animation runs as a
			// coroutine on this component.
			expList[i].SetExp(cardInfo, isCardLevelUp[i], addexp);
			StartCoroutine(expList[i].Play_ExpAnim(2.5f));
		}
		gridExp.Reposition();
	}

	public void ShowBattleLose()
	{
		MonoSingleton<UIManager>.Instance.Lock("BattleResult");
		NGUITools.SetActive(goWin, false);
		NGUITools.SetActive(goLose, true);
		if (TempValue.IsAutoPlay && TempValue.CurrBattleType == BattleType.DUNGEON)
		{
			MonoSingleton<AutoPlayManager>.Instance.LoseCount++;
		}
		mIsClear = false;
		MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.bgm_battle_lose);
		switch (TempValue.CurrBattleType)
		{
		case BattleType.DUNGEON:
		{
			retryItemIndex = TempValue.SelectDungeonInfo.continue_item_index;
			retryItemCount = TempValue.SelectDungeonInfo.continue_item_value;
			ItemInfo itemInfo = ItemTable.GetItemInfo(retryItemIndex);
			spRetryCost.spriteName = itemInfo.icon_name;
			spRetryCostDM.spriteName = itemInfo.icon_name;
			// A cost of 2 shows as "-2" on both the normal and the animated cost label.
			lbRetry.text = "-" + retryItemCount;
			lbDmRetry.text = "-" + retryItemCount;
			break;
		}
		case BattleType.ABYSS_TOWER:
		case BattleType.HERO_TOWER:
			NGUITools.SetActive(goContinue, false);
			// Tower battles hide the continue option and move the stop button 100 units down.
			btnStop.transform.localPosition = Vector3.down * 100f;
			break;
		}
		StartCoroutine(End_Animation(0.833f));
	}

	/// <summary>
	/// After the delay it unlocks the UI and clears the chat broadcast delay. In auto play it waits
	/// 1 more second and closes. After a cleared CAMPAIGN or SPECIAL_CAMPAIGN with IsADAuto it
	/// starts the 4 second auto-close. After a loss it starts the MissionFail tutorial. A cleared
	/// battle of any other type waits for input.
	/// </summary>
	private IEnumerator End_Animation(float time)
	{
		yield return new WaitForSeconds(time);
		MonoSingleton<UIManager>.Instance.UnLock("BattleResult");
		MonoSingleton<ChattingManager>.Instance.IsDelayMyBroadCast = false;
		if (TempValue.IsAutoPlay)
		{
			yield return new WaitForSeconds(1f);
			Event_ESC();
		}
		else if (mIsClear)
		{
			if ((TempValue.CurrBattleType == BattleType.CAMPAIGN || TempValue.CurrBattleType == BattleType.SPECIAL_CAMPAIGN) && OptionConfig.IsADAuto)
			{
				mClearCR = StartCoroutine(DelayAutoClose());
			}
		}
		else
		{
			MonoSingleton<TutorialManager>.Instance.StartTutorial(TutorialType.MissionFail, false);
		}
	}

	private IEnumerator DelayAutoClose()
	{
		yield return new WaitForSeconds(4f);
		Event_ESC();
	}

	public override void Event_ESC()
	{
		if (mClearCR != null)
		{
			StopCoroutine(mClearCR);
			mClearCR = null;
		}
		if (TempValue.CurrBattleType == BattleType.DUNGEON)
		{
			// Dungeon types other than EQUIP, DAILY and STONE keep LOGIN as the loading type.
			LoadingType loadingType = LoadingType.LOGIN;
			switch (TempValue.SelectDungeonInfo.type)
			{
			case DungeonType.EQUIP:
				loadingType = LoadingType.EQUIP_DUNGEON;
				break;
			case DungeonType.DAILY:
				loadingType = LoadingType.DAILY_DUNGEON;
				break;
			case DungeonType.STONE:
				loadingType = LoadingType.STONE_DUNGEON;
				break;
			}
			if (TempValue.IsAutoPlay)
			{
				RestartBattle();
			}
			else if (mIsClear)
			{
				TempValue.FirstOpenType = TempValue.OpenUIType.DUNGEON;
				MonoSingleton<SceneManager>.Instance.ChangeScene(SceneManager.SceneType.MainScene, true, loadingType);
			}
			else
			{
				GiveupDungeonPacket packet = new GiveupDungeonPacket();
				// The scene changes only when the give-up reply has error code 0; on any other
				// code the screen stays open.
				MonoSingleton<NetworkManager>.Instance.Send(packet, delegate(Packet Getpacket)
				{
					GiveupDungeonPacket giveupDungeonPacket = new GiveupDungeonPacket(Getpacket);
					if (giveupDungeonPacket.ErrorCode == 0)
					{
						TempValue.FirstOpenType = TempValue.OpenUIType.DUNGEON;
						MonoSingleton<SceneManager>.Instance.ChangeScene(SceneManager.SceneType.MainScene, true, loadingType);
					}
				});
			}
		}
		else if (TempValue.CurrBattleType == BattleType.ABYSS_TOWER)
		{
			if (mIsClear)
			{
				TempValue.FirstOpenType = TempValue.OpenUIType.ABYSS_TOWER;
				MonoSingleton<SceneManager>.Instance.ChangeScene(SceneManager.SceneType.MainScene, true, LoadingType.ABYSS_TOWER);
			}
			else
			{
				GiveupAbyssTowerPacket packet2 = new GiveupAbyssTowerPacket();
				MonoSingleton<NetworkManager>.Instance.Send(packet2, delegate(Packet Getpacket)
				{
					GiveupAbyssTowerPacket giveupAbyssTowerPacket = new GiveupAbyssTowerPacket(Getpacket);
					if (giveupAbyssTowerPacket.ErrorCode == 0)
					{
						TempValue.FirstOpenType = TempValue.OpenUIType.ABYSS_TOWER;
						MonoSingleton<SceneManager>.Instance.ChangeScene(SceneManager.SceneType.MainScene, true, LoadingType.ABYSS_TOWER);
					}
				});
			}
		}
		else if (TempValue.CurrBattleType == BattleType.HERO_TOWER)
		{
			if (mIsClear)
			{
				TempValue.FirstOpenType = TempValue.OpenUIType.HERO_TOWER;
				MonoSingleton<SceneManager>.Instance.ChangeScene(SceneManager.SceneType.MainScene, true, LoadingType.HERO_TOWER);
			}
			else
			{
				GiveupHeroTowerPacket packet3 = new GiveupHeroTowerPacket();
				MonoSingleton<NetworkManager>.Instance.Send(packet3, delegate(Packet Getpacket)
				{
					GiveupHeroTowerPacket giveupHeroTowerPacket = new GiveupHeroTowerPacket(Getpacket);
					if (giveupHeroTowerPacket.ErrorCode == 0)
					{
						TempValue.FirstOpenType = TempValue.OpenUIType.HERO_TOWER;
						MonoSingleton<SceneManager>.Instance.ChangeScene(SceneManager.SceneType.MainScene, true, LoadingType.HERO_TOWER);
					}
				});
			}
		}
		else if (TempValue.CurrBattleType == BattleType.WORLD_CONQUEST)
		{
			WorldBattleResultUI worldBattleResultUI = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.WorldBattleResultUI) as WorldBattleResultUI;
			// Always passes WIN with the stored point and medal values, then closes this screen.
			worldBattleResultUI.Set_Result(S_WorldConquest.ResultType.WIN, wcPoint, wcMedal);
			MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.BattleResultUI);
		}
		else
		{
			MonoSingleton<SceneManager>.Instance.ChangeScene(SceneManager.SceneType.AdventureScene, false);
		}
	}

	/// <summary>
	/// Reached only from Event_ESC during dungeon auto play. Auto play stops when no runs are left
	/// or when keys are short; for example, 4 keys against an enter_value of 5 stops it. A win then
	/// reloads through TempScene, and a loss first gives up the dungeon and reloads only on error
	/// code 0.
	/// </summary>
	private void RestartBattle()
	{
		bool stopAuto = false;
		if (TempValue.AutoPlayCount <= 0)
		{
			stopAuto = true;
			MonoSingleton<UIManager>.Instance.ShowDialog(MessageID.eEnd_Auto_Play);
		}
		else if (TempValue.CurrBattleType == BattleType.DUNGEON && MonoSingleton<UserInfo>.Instance.Key < TempValue.SelectDungeonInfo.enter_value)
		{
			stopAuto = true;
			MonoSingleton<UIManager>.Instance.ShowDialog(MessageID.eEnd_Auto_Play_By_NotEnough_Key);
		}
		if (stopAuto)
		{
			TempValue.IsAutoPlay = false;
			MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.AutoPlayStateUI);
			MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.AutoPlayUI);
		}
		else if (mIsClear)
		{
			MonoSingleton<SceneManager>.Instance.ChangeScene(SceneManager.SceneType.TempScene, false);
		}
		else
		{
			GiveupDungeonPacket packet = new GiveupDungeonPacket();
			MonoSingleton<NetworkManager>.Instance.Send(packet, delegate(Packet Getpacket)
			{
				GiveupDungeonPacket giveupDungeonPacket = new GiveupDungeonPacket(Getpacket);
				if (giveupDungeonPacket.ErrorCode == 0)
				{
					MonoSingleton<SceneManager>.Instance.ChangeScene(SceneManager.SceneType.TempScene, false);
				}
			});
		}
	}

	public void Click_Retry()
	{
		// If the player lacks the retry items, only a warning dialog appears.
		if (MonoSingleton<UserInfo>.Instance.CheckItemCount(retryItemIndex, retryItemCount))
		{
			ItemInfo itemInfo = ItemTable.GetItemInfo(retryItemIndex);
			string message = MessageManager.GetMessage(MessageID.eIsContinue, itemInfo.GetItemName, retryItemCount);
			MonoSingleton<UIManager>.Instance.ShowDialog(message, delegate(bool ok)
			{
				if (ok)
				{
					MonoSingleton<UIManager>.Instance.Lock("Retry");
					NGUITools.SetActive(spRetryCostDM.gameObject, true);
					// The cost icon rises 40 units over 0.7 seconds while it fades after 0.15
					// seconds. The fade ends at 0.85 seconds, after the rise, so End_RetryAnim
					// runs once both are done. ignoreTimeScale keeps both moving while timeScale
					// is 0.
					TweenPosition tweenPosition = TweenPosition.Begin(spRetryCostDM.gameObject, 0.7f, Vector3.up * 40f);
					tweenPosition.method = UITweener.Method.EaseInOut;
					tweenPosition.ignoreTimeScale = true;
					TweenAlpha tweenAlpha = TweenAlpha.Begin(spRetryCostDM.gameObject, 0.7f, 0f);
					tweenAlpha.method = UITweener.Method.EaseInOut;
					tweenAlpha.delay = 0.15f;
					tweenAlpha.SetOnFinished(End_RetryAnim);
					tweenAlpha.ignoreTimeScale = true;
				}
			}, true);
		}
		else
		{
			MonoSingleton<UIManager>.Instance.ShowDialog(MessageID.eNotEnough_Continue_Goods);
		}
	}

	private void End_RetryAnim()
	{
		// The lock is released before the packet is sent. The battle restarts and this screen
		// closes only on error code 0.
		MonoSingleton<UIManager>.Instance.UnLock("Retry");
		RetryDungeonPacket packet = new RetryDungeonPacket();
		MonoSingleton<NetworkManager>.Instance.Send(packet, delegate(Packet Getpacket)
		{
			RetryDungeonPacket retryDungeonPacket = new RetryDungeonPacket(Getpacket);
			if (retryDungeonPacket.ErrorCode == 0)
			{
				MonoSingleton<BattleManager>.Instance.BattleRetry();
				MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.BattleResultUI);
			}
		});
	}
}
