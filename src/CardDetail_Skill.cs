/*
 * Lists a hero card's skills as icons and details the selected one. Create must run first: it
 * routes icon clicks through the static delegate to this instance and collects the icon
 * components, including inactive ones. SetUI shows one icon per slot whose skill index resolves in
 * SkillTable and hides the others. It then selects the first shown icon, or clears the labels if
 * none resolve.
 */
using System.Text;
using UnityEngine;

public class CardDetail_Skill : MonoBehaviour
{
	public delegate void OnSkillClickDelegate(Card_Skill_Item item);

	public static CardDetail_Skill.OnSkillClickDelegate onClickDelegate = null;

	[SerializeField]
	private GameObject goSkillRoot;

	[SerializeField]
	private UILabel lbSkillName;

	[SerializeField]
	private UILabel lbSkillTurn;

	[SerializeField]
	private UILabel lbSkillExplain;

	[SerializeField]
	private UILabel lbSkillLevelExplain;

	[SerializeField]
	private UIScrollView scrSkillExplain;

	private Card_Skill_Item[] mSkillUI;

	private Card_Skill_Item mSelectUI;

	public void Create()
	{
		CardDetail_Skill.onClickDelegate = new CardDetail_Skill.OnSkillClickDelegate(this.OnClick_SkillIcon);
		this.mSkillUI = this.goSkillRoot.GetComponentsInChildren<Card_Skill_Item>(true);
	}

	public void SetUI(UserCardInfo unit)
	{
		Card_Skill_Item card_Skill_Item = null;
		for (int i = 0; i < this.mSkillUI.Length; i++)
		{
			SkillInfo skillInfo = SkillTable.GetSkillInfo(unit.SkillIndex[i]);
			if (skillInfo != null)
			{
				this.mSkillUI[i].SetSkill(skillInfo, (int)unit.SkillLevel[i]);
				NGUITools.SetActive(this.mSkillUI[i].gameObject, true);
				// Keeps only the first resolved slot, so later valid slots don't change the
				// default selection.
				if (card_Skill_Item == null)
				{
					card_Skill_Item = this.mSkillUI[i];
				}
			}
			else
			{
				NGUITools.SetActive(this.mSkillUI[i].gameObject, false);
			}
		}
		if (card_Skill_Item != null)
		{
			this.OnClick_SkillIcon(card_Skill_Item);
		}
		else
		{
			this.Clear();
		}
	}

	private void Clear()
	{
		this.lbSkillName.text = string.Empty;
		this.lbSkillTurn.text = string.Empty;
		this.lbSkillExplain.text = string.Empty;
		this.lbSkillLevelExplain.text = string.Empty;
	}

	private void OnClick_SkillIcon(Card_Skill_Item item)
	{
		if (this.mSelectUI != null)
		{
			this.mSelectUI.IsSelect = false;
		}
		this.mSelectUI = item;
		this.mSelectUI.IsSelect = true;
		SkillInfo getSkillInfo = item.GetSkillInfo;
		int getSkillLevel = item.GetSkillLevel;
		this.lbSkillName.text = getSkillInfo.GetSkillName;
		// Passive and leader skills show a fixed label; every other type shows its cooldown.
		if (getSkillInfo.skill_type == SkillInfo.SkillType.PASSIVE)
		{
			this.lbSkillTurn.text = MessageManager.GetMessage(MessageID.eNormal_Skill_Passive);
		}
		else if (getSkillInfo.skill_type == SkillInfo.SkillType.LEADER)
		{
			this.lbSkillTurn.text = MessageManager.GetMessage(MessageID.eHero_LeaderSkill);
		}
		else
		{
			this.lbSkillTurn.text = MessageManager.GetMessage(MessageID.eNormal_Skill_Cool_3, new object[]
			{
				getSkillInfo.cooldown
			});
		}
		this.lbSkillExplain.text = MessageManager.GetSkillTooltip(getSkillInfo, 1);
		StringBuilder stringBuilder = new StringBuilder();
		// Reads at most seven upgrade entries and stops at the first one with option type 0. Each
		// line is labelled with level i + 2, so the first entry reads as level 2.
		for (int i = 0; i < 7; i++)
		{
			SkillInfo.UpgradeInfo upgradeInfo = getSkillInfo.upgradeInfo[i];
			if (upgradeInfo.option_type == 0)
			{
				break;
			}
			string message = MessageManager.GetMessage(upgradeInfo.text_id, new object[]
			{
				upgradeInfo.value
			});
			string message2 = MessageManager.GetMessage(MessageID.eFriend_Lv, new object[]
			{
				i + 2
			});
			if (i > 0)
			{
				stringBuilder.AppendLine();
			}
			// Reached levels are wrapped in [c]...[/c]. At skill level 3, the entries for levels 2
			// and 3 (i = 0 and 1) are wrapped, and level 4 onward is plain.
			if (getSkillLevel - 1 > i)
			{
				stringBuilder.AppendFormat("[c]{0} : {1}[/c]", message2, message);
			}
			else
			{
				stringBuilder.AppendFormat("{0} : {1}", message2, message);
			}
		}
		this.lbSkillLevelExplain.text = stringBuilder.ToString();
		Vector3 localPosition = this.lbSkillExplain.transform.localPosition;
		// Places the level list under the explanation using its printed height plus an 8-unit gap,
		// then resets the scroll view to the new content.
		localPosition.y -= (float)this.lbSkillExplain.printedSize.y;
		localPosition.y -= 8f;
		this.lbSkillLevelExplain.transform.localPosition = localPosition;
		this.scrSkillExplain.ResetPosition();
	}
}
