/*
 * Compares a hero card before and after an upgrade in two columns of max level, level, attack,
 * defense and HP. Create writes the row titles once, and SetUI fills the values.
 */
using UnityEngine;

public class Result_Upgrade : MonoBehaviour
{
	[SerializeField] UISprite spBefore;
	[SerializeField] UISprite spAfter;

	[SerializeField] UILabel lbBeforeTitle;
	[SerializeField] UILabel lbAfterTitle;

	[SerializeField] UILabel lbBefore;
	[SerializeField] UILabel lbAfter;

	public void Create()
	{
		string title = string.Format("{0}\n{1}\n{2}\n{3}\n{4}",
			MessageManager.GetMessage(MessageID.eHero_MaxLv), MessageManager.GetMessage(MessageID.eHero_Level),
			MessageManager.GetMessage(MessageID.eHero_Atk), MessageManager.GetMessage(MessageID.eHero_Def),
			MessageManager.GetMessage(MessageID.eHero_Hp));

		lbBeforeTitle.text = title;
		lbAfterTitle.text = title;
	}

	public void SetUI(UserCardInfo after, int beforeIndex)
	{
		var before = CardTable.GetCardInfo(beforeIndex);

		// 좌 카드 스탯
		var statMax = before.stat[1];

		lbBefore.text = string.Format("{0}\n{1}\n{2}\n{3}\n{4}", 
			before.max_level, before.max_level, statMax.atk, statMax.def, statMax.hp);

		// 우 카드 스탯
		lbAfter.text = string.Format("{0}\n{1}\n{2}\n{3}\n{4}", 
			after.GetCardInfo.max_level, after.Level,
			after.Status.atk, after.Status.def, after.Status.hp);

		// 각 카드 별
		Utility.SetCardStar(spBefore, before, 3);
		Utility.SetCardStar(spAfter, after.GetCardInfo, 3);
	}
}
