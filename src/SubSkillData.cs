using UnityEngine;

/// <summary>
/// One sub-effect held by a battle card: a buff, a debuff, a passive or a campaign/leader bonus.
/// </summary>
public class SubSkillData
{
	/// <summary>
	/// Key of the card that gave the effect; -1 when no card gave it.
	/// </summary>
	public int caster = -1;
	public SkillInfo skillInfo = null;
	public SkillSubInfo subInfo = null;
	public int value = 0;
	public int rate = 0;
	public int remainTurn = 0;
	/// <summary>
	/// Real time of the last application, so later effects sort after earlier ones.
	/// </summary>
	public float order = 0f;

	/// <summary>
	/// Shows the name of the passive that gave this effect above its caster. Returns whether a name
	/// was shown; effects of active skills, and effects whose caster has left the field, show none.
	/// </summary>
	public bool ShowSubEffectName()
	{
		if (skillInfo == null || skillInfo.skill_type != SkillInfo.SkillType.PASSIVE)
			return false;

		BattleCard card;
		if (!MonoSingleton<BattleManager>.Instance.GetCardList.TryGetValue(caster, out card) || card.HudItem == null)
			return false;

		bool isBuff = (subInfo == null || subInfo.buff_type == SkillSubInfo.BuffType.BUFF);
		card.HudItem.ShowSubEffectName(isBuff, skillInfo.GetSkillName);
		return true;
	}
}
