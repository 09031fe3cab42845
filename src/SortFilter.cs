/*
 * Keeps one sort-and-filter state per hero list type, created on first request and cached for
 * later requests. Each state starts sorted by grade, descending, with every filter item checked.
 * It then takes the user's saved list of longs if the length matches, and writes the same layout
 * back on save. Sorting first copies the cards that pass every filter group into the result, then
 * orders them by the chosen key with fixed tie-breaks.
 */
using System.Collections.Generic;

/// <summary>
/// How each hero list (HeroSortFilterType) is sorted and filtered, kept per user through
/// SaveDataManager.
/// </summary>
public class SortFilter
{
	/// <summary>
	/// The sort key, ascending or not per key, and per filter group a bit mask of the checked
	/// items (grade 0-5, army type 0-3, original by its filter value).
	/// </summary>
	public class HeroSortFilterData
	{
		// Saved in SaveDataManager's deck slots (SAVE_DECK_BASE + type)
		const int SAVE_DECK_BASE = 1000;

		public HeroSortType SelectType = HeroSortType.GRADE;
		public Dictionary<HeroFilterType, long> FilterList = new Dictionary<HeroFilterType, long>();

		private HeroSortFilterType mType;
		/// <summary>
		/// Holds one flag per HeroSortType up to and including END. All flags are packed into one
		/// long when saved, so at most 64 types fit.
		/// </summary>
		private bool[] mAscending = new bool[(int)HeroSortType.END + 1];

		public HeroSortFilterData(HeroSortFilterType type)
		{
			mType = type;
			SetDefaultSort();
			SetDefaultFilter();

			// [SelectType, ascending bits, filter masks...]
			List<long> save = MonoSingleton<SaveDataManager>.Instance.GetUserData_Deck(SAVE_DECK_BASE + (int)type);
			// A saved list of any other length, such as an empty one, leaves the defaults set
			// above in place.
			if (save.Count == 2 + (int)HeroFilterType.END)
			{
				SelectType = (HeroSortType)save[0];
				for (int i = 0; i < mAscending.Length; ++i)
					mAscending[i] = (save[1] & (1L << i)) != 0;
				for (int i = 0; i < (int)HeroFilterType.END; ++i)
					FilterList[(HeroFilterType)i] = save[2 + i];
			}
		}

		public void SaveHeroSortFilterData()
		{
			List<long> save = new List<long>();
			save.Add((long)SelectType);
			long ascending = 0;
			for (int i = 0; i < mAscending.Length; ++i)
			{
				if (mAscending[i])
					ascending |= 1L << i;
			}
			save.Add(ascending);
			for (int i = 0; i < (int)HeroFilterType.END; ++i)
				save.Add(FilterList[(HeroFilterType)i]);
			// The slot is SAVE_DECK_BASE plus this list's type, the same slot the constructor
			// reads.
			MonoSingleton<SaveDataManager>.Instance.SetUserData_Deck(SAVE_DECK_BASE + (int)mType, save);
		}

		public bool IsAscending(HeroSortType type)			{ return mAscending[(int)type]; }
		public void SetAscending(HeroSortType type, bool value)	{ mAscending[(int)type] = value; }

		public void SetAscendingAll(bool value)
		{
			for (int i = 0; i < mAscending.Length; ++i)
				mAscending[i] = value;
		}

		/// <summary> By grade, highest first </summary>
		public void SetDefaultSort()
		{
			SelectType = HeroSortType.GRADE;
			SetAscendingAll(false);
		}

		/// <summary> Show all </summary>
		public void SetDefaultFilter()
		{
			// long.MaxValue sets bits 0-62, so every item index in that range starts checked.
			for (int i = 0; i < (int)HeroFilterType.END; ++i)
				FilterList[(HeroFilterType)i] = long.MaxValue;
		}

		/// <summary> Some item is filtered out </summary>
		public bool IsFilterOn
		{
			get
			{
				// Any group whose mask differs from long.MaxValue counts as filtered; for example,
				// unchecking grade 3 clears bit 2 and makes this true.
				foreach (long mask in FilterList.Values)
				{
					if (mask != long.MaxValue)
						return true;
				}
				return false;
			}
		}

		public bool IsFilterChecked(HeroFilterType type, int index)
		{
			// The constructor adds a key for every HeroFilterType below END, so this lookup finds
			// one for each of those types.
			return (FilterList[type] & (1L << index)) != 0;
		}

		public void SetFilter(HeroFilterType type, int index, bool isChecked)
		{
			if (isChecked)
				FilterList[type] |= 1L << index;
			else
				FilterList[type] &= ~(1L << index);
		}

		/// <summary> Puts the heroes of list that pass the filter into result, sorted </summary>
		public void SortFilterHeroList(List<UserCardInfo> list, ref List<UserCardInfo> result)
		{
			SortFilterList(list, result, (UserCardInfo card) => card);
		}

		public void SortFilterHeroList(List<EmpireConquestReadyUI.MyHeroSortInfo> list, ref List<EmpireConquestReadyUI.MyHeroSortInfo> result)
		{
			SortFilterList(list, result, (EmpireConquestReadyUI.MyHeroSortInfo info) => info.userCardInfo);
		}

		private void SortFilterList<T>(List<T> list, List<T> result, System.Func<T, UserCardInfo> getCard)
		{
			// Emptied first, so the old contents of result are replaced rather than added to.
			result.Clear();
			for (int i = 0; i < list.Count; ++i)
			{
				if (IsShow(getCard(list[i])))
					result.Add(list[i]);
			}

			// Read once so that every comparison uses the same direction.
			bool isAscending = IsAscending(SelectType);
			result.Sort((T a, T b) =>
			{
				UserCardInfo x = getCard(a);
				UserCardInfo y = getCard(b);
				int ret = GetSortValue(x, SelectType).CompareTo(GetSortValue(y, SelectType));
				// Ties on the chosen key fall to card index, then to UniqueIndex, so the unstable
				// order of List.Sort only matters when both of those also match.
				if (ret == 0)
					ret = GetSortValue(x, HeroSortType.CARD_INDEX).CompareTo(GetSortValue(y, HeroSortType.CARD_INDEX));
				if (ret == 0)
					ret = x.UniqueIndex.CompareTo(y.UniqueIndex);
				// Descending order negates the whole result, tie-breaks included, so among equal
				// keys the higher card index comes first.
				return isAscending ? ret : -ret;
			});
		}

		private bool IsShow(UserCardInfo card)
		{
			CardInfo info = card.GetCardInfo;
			// Cards without a CardInfo are hidden, so the sort never reads GetCardInfo on them.
			if (info == null)
				return false;
			// Grade 1 maps to bit 0, so a grade 3 card needs bit 2 checked.
			if (!IsFilterChecked(HeroFilterType.GRADE, info.grade - 1))
				return false;
			// Army types are counted from ArmyType.Foot, which maps to bit 0.
			if (!IsFilterChecked(HeroFilterType.ARMY_TYPE, info.army_index - (int)ArmyType.Foot))
				return false;
			CardOriginalInfo original = CardOriginalTable.GetCardOriginalInfo(info.original_index);
			// A card whose original has no table row passes this group.
			return original == null || IsFilterChecked(HeroFilterType.ORIGINAL, original.filter);
		}

		private static long GetSortValue(UserCardInfo card, HeroSortType type)
		{
			switch (type)
			{
			case HeroSortType.GRADE:		return card.GetCardInfo.grade;
			case HeroSortType.LEVEL:		return card.Level;
			case HeroSortType.BIRTH:		return card.GetCardInfo.birth_grade;
			case HeroSortType.BREAK_LIMIT:	return card.BreakLimitCount;
			case HeroSortType.NEW:			return card.UniqueIndex;
			case HeroSortType.ATK:			return card.TotalStatus.atk;
			case HeroSortType.DEF:			return card.TotalStatus.def;
			case HeroSortType.HP:			return card.TotalStatus.hp;
			case HeroSortType.ATK_SPD:		return card.TotalStatus.atk_speed;
			}
			// CARD_INDEX and any type without a case sort by CardIndex.
			return card.CardIndex;
		}
	}

	/// <summary>
	/// Static, so each list type keeps one state shared by every caller.
	/// </summary>
	private static Dictionary<HeroSortFilterType, HeroSortFilterData> mDataList = new Dictionary<HeroSortFilterType, HeroSortFilterData>();

	/// <summary> The sort and filter of that list (the saved one at first) </summary>
	public static HeroSortFilterData GetHeroSortFilterData(HeroSortFilterType type = HeroSortFilterType.HERO_SORT_BASE)
	{
		HeroSortFilterData data;
		// The first request for a type builds its state, and building it reads the saved settings.
		if (!mDataList.TryGetValue(type, out data))
		{
			data = new HeroSortFilterData(type);
			mDataList.Add(type, data);
		}
		return data;
	}

	public static string GetHeroSortTypeName(HeroSortType type)
	{
		switch (type)
		{
		case HeroSortType.GRADE:		return MessageManager.GetMessage(MessageID.eHero_Sort_Grade);
		case HeroSortType.LEVEL:		return MessageManager.GetMessage(MessageID.eHero_Sort_Level);
		case HeroSortType.BIRTH:		return MessageManager.GetMessage(MessageID.eHero_Birth_Grade);
		case HeroSortType.BREAK_LIMIT:	return MessageManager.GetMessage(MessageID.eHero_Break_Limit);
		case HeroSortType.NEW:			return MessageManager.GetMessage(MessageID.eHero_Sort_New);
		case HeroSortType.ATK:			return MessageManager.GetMessage(MessageID.eHero_Sort_Atk);
		case HeroSortType.DEF:			return MessageManager.GetMessage(MessageID.eHero_Sort_Def);
		case HeroSortType.HP:			return MessageManager.GetMessage(MessageID.eHero_Sort_HP);
		case HeroSortType.ATK_SPD:		return MessageManager.GetMessage(MessageID.eHero_Sort_Atk_Spd);
		}
		// Types without a name, including END and CARD_INDEX, give an empty string.
		return string.Empty;
	}
}
