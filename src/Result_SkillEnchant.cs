/*
 * Shows a skill's icon, name, before and after level, and the description for the level just
 * reached, all from SkillTable; an unknown skill index leaves the panel as it was.
 */
using UnityEngine;

public class Result_SkillEnchant : MonoBehaviour
{
    [SerializeField] UITexture texSkillIcon;
    [SerializeField] UILabel lbBefore_level, lbBefore_level_max;
    [SerializeField] UILabel lbAfter_level,  lbAfter_level_max;
    [SerializeField] UILabel lbSkillName, lbTooltip;

    public void SetUI(int skillIndex, int beforeLevel, int afterLevel, int maxLevel)
    {
        var tSkillInfo = SkillTable.GetSkillInfo(skillIndex);
        if (tSkillInfo == null)
            return;

        // skill icon
        ImageManager.LoadImage(texSkillIcon, ImageManager.ImageType.SkillIcon, tSkillInfo.skill_icon);

        // skill title
        lbBefore_level.text = MessageManager.GetMessage(MessageID.eFriend_Lv, beforeLevel);
        lbBefore_level_max.text = "/" + maxLevel;
        
        lbAfter_level.text = MessageManager.GetMessage(MessageID.eFriend_Lv, afterLevel);
        lbAfter_level_max.text = "/" + maxLevel;

        lbSkillName.text = MessageManager.GetMessage(tSkillInfo.name_id);

        // skill description
        // 합연산으로 처리 않하고, 매번 새로 Build하는것은, 각 language별 표기 순서가 다를 수 있기 때문에
        var upInfo = tSkillInfo.upgradeInfo[afterLevel - 2];
        string desc = MessageManager.GetMessage(upInfo.text_id, upInfo.value);
        lbTooltip.text = desc;
    }
}
