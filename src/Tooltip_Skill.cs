/*
 * Fills the skill tooltip for a skill index and level. An index of 0, or one with no table entry,
 * sets mTarget to 0. Otherwise the header shows the name, plus either the leader or passive label,
 * or the level and cooldown. The tooltip text follows, and the background height grows with it
 * before the size is reported.
 */
using UnityEngine;


public class Tooltip_Skill : MonoBehaviour
{
    #region Unity_Value

    [SerializeField]
    private UISprite spBG   = null;
    [SerializeField]
    private UILabel  lbName = null;
    [SerializeField]
    private UILabel  lbCool = null;
    [SerializeField]
    private UILabel  lbTip  = null;

    #endregion

    #region Function_Tooltip

    public void SetSkillTip(UITooltip instance, int skillIndex, int skillLevel, Transform tf)
    {
        lbTip.text = string.Empty;

        // Index 0 is treated as no skill in the slot.
        if (skillIndex == 0)
        {
            instance.mTarget = 0;
            return;
        }

        SkillInfo info = SkillTable.GetSkillInfo(skillIndex);

        if (info == null)
        {
            instance.mTarget = 0;
            return;
        }
        
        instance.mTarget = 1;

        // Leader and passive skills show no level or cooldown; every other type shows both,
        // computed for skillLevel.
        if (info.skill_type == SkillInfo.SkillType.LEADER)
        {
            lbName.text = info.GetSkillName;
            lbCool.text = MessageManager.GetMessage(MessageID.eHero_LeaderSkill);
        }
        else if (info.skill_type == SkillInfo.SkillType.PASSIVE)
        {
            lbName.text = info.GetSkillName;
            lbCool.text = MessageManager.GetMessage(MessageID.eNormal_Skill_Passive);
        }
        else
        {
            // The level message is used as a format string with the level as its argument, then
            // placed after the skill name.
            string levelmessage = string.Format(MessageManager.GetMessage(MessageID.eFriend_Lv), skillLevel);
            lbName.text = string.Format("{0} {1}", info.GetSkillName, levelmessage);
            int coolDown = info.GetCoolDown(skillLevel);
            lbCool.text = string.Format(MessageManager.GetMessage(MessageID.eNormal_Skill_Cool), coolDown);
        }

        lbTip.text = MessageManager.GetSkillTooltip(info, skillLevel);

        // Without tooltip text, the background keeps a fixed 53 px height for the header alone.
        if (string.IsNullOrEmpty(lbTip.text))
        {
            spBG.height = 53;
        }
        else
        {
            // Example: a tip that prints 40 px high gives 75 + 40 = 115 px.
            spBG.height = 75 + (int)lbTip.printedSize.y;
        }

        instance.mSize = spBG.localSize;
    }

    #endregion
}
