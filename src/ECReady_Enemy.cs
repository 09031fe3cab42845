/*
 * Shows one enemy slot from a battle table entry and builds a card record for the detail view.
 * Set_Enemy returns false and changes nothing for a zero link index or a missing entry. Otherwise
 * it enables the button, sets the card visuals and copies the level, eight stats and three skills.
 * Clear_UI drops the record and disables the button.
 */
using UnityEngine;

public class ECReady_Enemy : MonoBehaviour
{
	[SerializeField] private UIButton			btnEnemy		= null;
	[SerializeField] private Card_Slot_Item		scCard			= null;


	UserCardInfo	mEnemyCardInfo = null;


	public void Clear_UI()
	{
		mEnemyCardInfo = null;
		btnEnemy.enabled = false;
		scCard.Clear_UI();
	}

	public bool Set_Enemy(int enemy_link_index)
	{
		if (enemy_link_index == 0)
			return false;

		ECBattleInfo bInfo = ECBattleTable.GetECBattleInfo(enemy_link_index);
		if (bInfo == null)
			return false;

		// The record is reused across calls, so each stat below overwrites the previous enemy's
		// value.
		if (mEnemyCardInfo == null)
			mEnemyCardInfo = new UserCardInfo();

		mEnemyCardInfo.SetCardIndex = bInfo.card_index;
		btnEnemy.enabled = true;
		scCard.Set_Hero(bInfo.card_index, bInfo.level, 0);

		mEnemyCardInfo.InitLevel(bInfo.level);
		mEnemyCardInfo.TotalStatus.atk			= bInfo.stat.atk;
		mEnemyCardInfo.TotalStatus.def			= bInfo.stat.def;
		mEnemyCardInfo.TotalStatus.hp			= bInfo.stat.hp;
		mEnemyCardInfo.TotalStatus.atk_speed	= bInfo.stat.atk_speed;
		mEnemyCardInfo.TotalStatus.cri_rate		= bInfo.stat.cri_rate;
		mEnemyCardInfo.TotalStatus.cri_damage	= bInfo.stat.cri_damage;
		mEnemyCardInfo.TotalStatus.effect_hit	= bInfo.stat.effect_hit;
		mEnemyCardInfo.TotalStatus.effect_res	= bInfo.stat.effect_res;

		for (int i = 0; i < 3; ++i)
		{
			mEnemyCardInfo.SkillIndex[i]	= bInfo.skill_data[i].skill_index;
			// Enemy skills take the table's skill_maxup value as their level.
			mEnemyCardInfo.SkillLevel[i]	= bInfo.skill_data[i].skill_maxup;
		}

		return true;
	}

	public void Click_ShowDetail()
	{
		CardDetailUI rootUI = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.CardDetailUI) as CardDetailUI;
		if (rootUI != null)
			rootUI.SetHero(true, mEnemyCardInfo, transform, true);
	}
}
