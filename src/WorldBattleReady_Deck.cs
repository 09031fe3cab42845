/*
 * Fills a five-slot deck panel from either the player's own card ids or a world-conquest
 * opponent's stored deck, then derives two tooltips from it. Awake clones a slot prefab under each
 * child of the card root and caches the resulting Card_Slot_Item components, so deck index i maps
 * to the i-th slot. Each SetDeck overload clears or fills the slots, checks the first card for a
 * leader skill, and hands all five card indices to SetOriginalEffect, which finds the most common
 * original group and looks up its set bonus. Show_LeaderTip and Show_SetTip only display the text
 * cached by those earlier calls.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorldBattleReady_Deck : MonoBehaviour {
	[SerializeField]
	private UILabel lbName;

	[SerializeField]
	private GameObject goLeaderOn;
	[SerializeField]
	private GameObject goSetOn;

	[SerializeField]
	private GameObject goCardRoot;
	[SerializeField]
	private GameObject prefSlot;
	/// <summary>
	/// Filled once in Awake. SetDeck indexes it 0..4, so the card root needs at least five
	/// children.
	/// </summary>
	private Card_Slot_Item[]	mCardList;

	private string mLeaderTip = string.Empty;

	private string mSetNameTip = string.Empty;
	private string mSetValueTip = string.Empty;


	// Init
	void Awake()
	{
		// With includeInactive true this also returns inactive children and the root's own
		// Transform, which is why the root is skipped below.
		Transform[] tfs = goCardRoot.GetComponentsInChildren<Transform>(true);
		for(int i = 0 ; i < tfs.Length ; ++i)
		{
			// 부모는 넣지 않는다.
			if(tfs[i].gameObject == goCardRoot)		continue;

			GameObject go = UIInvert.AddChild(tfs[i].gameObject, prefSlot);
			go.GetComponent<Card_Slot_Item>().SetClickCallBack(SlotType.MY_DECK_ABYSS);
		}
		// Collected after cloning so it holds the new slot components, in hierarchy order.
		mCardList = goCardRoot.GetComponentsInChildren<Card_Slot_Item>(true);
	}

	/// <summary>
	///  기본 덱 세팅
	/// </summary>
	public void SetDeck(GameObject call, List<long> deck)
	{
		NGUITools.SetActive(goLeaderOn, false);
		lbName.text = MonoSingleton<UserInfo>.Instance.NickName;

		// Card indices are gathered for the set-effect count. Empty slots stay 0, and
		// SetOriginalEffect skips them.
		int[] original = new int[5];
		for(int i = 0 ; i < 5 ; ++i)
		{
			if(deck[i] == 0)
			{
				mCardList[i].Clear_UI();
			}
			else
			{
				UserCardInfo userC = MonoSingleton<UserInfo>.Instance.GetCard(deck[i], false);
				mCardList[i].Set_Hero(userC, false, true);

				original[i] = userC.CardIndex;
				if(i == 0)
					SetLeaderEffect(userC.CardIndex);
			}
			mCardList[i].SetCallUI = call;
		}
		SetOriginalEffect(original);
	}

	/// <summary>
	/// 월드정벌 컨퀘스트 용 덱 세팅
	/// </summary>
	public void SetDeck(int selectEnemy, RegionType region)
	{
		NGUITools.SetActive(goLeaderOn, false);

		// A negative selectEnemy takes the opponent already stored as SelectOpponent instead of an
		// entry from the region's list.
		S_WorldConquest.OpponentData data = 
			  selectEnemy < 0 
			? MonoSingleton<UserInfo>.Instance.WCInfo.SelectOpponent 
			: MonoSingleton<UserInfo>.Instance.WCInfo.GetOpponent(region, selectEnemy);

		lbName.text = data.user_name;
		for(int i = 0 ; i < 5 ; ++i)
		{
			if(data.cards[i] == 0)
			{
				mCardList[i].Clear_UI();
			}
			else
			{
				mCardList[i].Set_Hero(data.cards[i], data.card_level[i], data.break_limit[i]);

				if(i == 0)
					SetLeaderEffect(data.cards[i]);
			}
		}
		SetOriginalEffect(data.cards);
	}


	//////////////////////////////////////////////////////////////////////
	/// 효과 UI 세팅

	/// <summary> 원소기본 세팅 </summary>
	private void SetOriginalEffect(int[] cards)
	{
		NGUITools.SetActive(goSetOn, false);

		// 1. 원본 수치 구해서 dic에 넣기
		Dictionary<int, int> dic = new Dictionary<int, int>();
		// Counts cards per original_index. For example, originals 3, 3, 3, 7 plus one empty slot
		// give {3:3, 7:1}.
		for(int i = 0 ; i < 5 ; ++i)
		{
			if(cards[i] == 0)			continue;

			CardInfo cardInfo = CardTable.GetCardInfo(cards[i]);
			int key = cardInfo.original_index;
			if(dic.ContainsKey(key))
				++dic[key];
			else
				dic.Add(key, 1);
		}

		// 2. 제일 많은 수 찾기
		int max = 0;
		int maxIndex = 0;
		// Strict > keeps the first key that reaches the highest count, in dictionary enumeration
		// order. {3:3, 7:1} gives maxIndex 3 and max 3. With all slots empty, both stay 0.
		foreach(KeyValuePair<int, int> elem in dic)
		{
			if(elem.Value > max)
			{
				maxIndex = elem.Key;
				max = elem.Value;
			}
		}


		// 3. Table에서 데이터 검사하기
		CardOriginalEffectInfo effectInfo = CardOriginalEffectTable.GetOriginalEffect(maxIndex, max);
		// Each failed lookup returns with goSetOn still hidden and the previous tip strings left
		// unchanged.
		if(effectInfo == null)		return;

		CardOriginalInfo originalInfo = CardOriginalTable.GetCardOriginalInfo(effectInfo.os_index);
		if(originalInfo == null)	return;

		SkillSubInfo subInfo = SkillSubTable.GetSkillSubInfo(effectInfo.effect_type);
		if(subInfo == null)			return;


		NGUITools.SetActive(goSetOn, true);

		mSetNameTip = MessageManager.GetMessage(originalInfo.name_id);
		string effect = MessageManager.GetMessage(subInfo.name_id);
		mSetValueTip = string.Format(MessageManager.GetMessage(MessageID.eOriginal_Value), effect, effectInfo.effect_value);
	}
	
	/// <summary> 리더 스킬에 해당하는 이펙트 올리기 </summary>
	private void SetLeaderEffect(int cardIndex)
	{
		CardInfo cardInfo = CardTable.GetCardInfo(cardIndex);
		if(cardInfo == null)		return;

		// Checks the first three skill entries and stops at the first LEADER skill. If there is
		// none, goLeaderOn stays hidden.
		for(int i = 0 ; i < 3 ; ++i)
		{
			int skillIndex = cardInfo.skill_data[i].skill_index;
			
			SkillInfo info = SkillTable.GetSkillInfo(skillIndex);
			if(info != null && info.skill_type == SkillInfo.SkillType.LEADER)
			{
				mLeaderTip = MessageManager.GetSkillTooltip(info, 1);
				NGUITools.SetActive(goLeaderOn, true);
				break;
			}
		}
	}

	/// <summary> 리더 스킬 tip </summary>
	public void Show_LeaderTip(Transform tf)
	{
		UITooltip.ShowSimpleText(mLeaderTip, tf);
	}

	/// <summary> 세트 Tip </summary>
	public void Show_SetTip(Transform tf)
	{
		UITooltip.ShowItemText(mSetNameTip, mSetValueTip, tf);
	}
	//////////////////////////////////////////////////////////////////////
}
