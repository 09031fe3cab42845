/*
 * Builds one label line for each usable set effect of a region's originals. Labels made on earlier
 * calls are reused, and the ones left over are hidden.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Lists the set effects of a region's originals: how many of an original's heroes in the deck
/// give which effect.
/// </summary>
public class OriginalUI : UIBase
{
	[SerializeField] UIGrid gridRoot = null;
	[SerializeField] UILabel prefEffect = null;

	List<UILabel> mLabels = new List<UILabel>();

	public void Set_Type(RegionType region)
	{
		int count = 0;
		foreach (CardOriginalInfo oInfo in CardOriginalTable.GetDictionary(region).Values)
		{
			List<CardOriginalEffectInfo> oeList = CardOriginalEffectTable.GetOriginalEffectList(oInfo.index);
			// Originals turned off or with no effect list are skipped, as are effects with no
			// skill sub row, so count can end below the number of listed effects.
			if (oInfo.use == false || oeList == null)
				continue;

			for (int i = 0; i < oeList.Count; ++i)
			{
				SkillSubInfo skillSubInfo = SkillSubTable.GetSkillSubInfo(oeList[i].effect_type);
				if (skillSubInfo == null)
					continue;

				string conditionMsg = string.Format(MessageManager.GetMessage(MessageID.eOriginal_Condition), oeList[i].condition);
				string skillMsg = string.Format(MessageManager.GetMessage(MessageID.eOriginal_Value), MessageManager.GetMessage(skillSubInfo.name_id), oeList[i].effect_value);

				UILabel label = GetLabel(count++);
				label.text = string.Format("{0} - {1} : {2}", oInfo.GetOriginalName, conditionMsg, skillMsg);
			}
		}

		// Labels past count are left over from an earlier, longer list and are hidden, not
		// destroyed.
		for (int i = count; i < mLabels.Count; ++i)
			NGUITools.SetActive(mLabels[i].gameObject, false);

		gridRoot.Reposition();
	}

	UILabel GetLabel(int index)
	{
		// index never exceeds Count here, since count rises by one per call, so a new label lands
		// at exactly that position.
		if (index >= mLabels.Count)
			mLabels.Add(UIInvert.AddChild(gridRoot.gameObject, prefEffect.gameObject).GetComponent<UILabel>());

		NGUITools.SetActive(mLabels[index].gameObject, true);
		return mLabels[index];
	}
}
