/// <summary>
/// A skill row: up to three sub effects, two damage coefficients and seven upgrade steps (skill
/// levels 2 to 8).
/// </summary>
public partial class SkillInfo
{
    public enum SkillType
    {
        NONE = 0,
        ACTIVE = 1,
        PASSIVE = 2,
        LEADER = 3,
    }

    public enum TargetType
    {
        NONE = 0,
        ENEMY = 1,
        PARTY = 2,
        PARTY_ONLY = 3,
        SELF = 4,
    }

    public enum AIType
    {
        NONE = 0,
        All_ACTIVE = 1,
        HEAL = 2,
        CURE = 3,
        REVIVE = 4,
        BERSERKER = 5,
        HARDCODING = 6,
    }

    /// <summary>
    /// What an upgrade step raises; None ends the list of steps.
    /// </summary>
    public enum SkillOptionType
    {
        None = 0,
        Damage = 1,
        CoolDown = 2,
        SubValue = 3,
        SubRate = 4,
    }

    public class SubEffectInfo
    {
        public int link_index;
        public int value;
        public int rate;
        public int duration;
    }

    /// <summary>
    /// coefficient_type is the attacker's stat (SubSkillType eAtk to eEffectRes) and
    /// coefficient_value its percentage; type 0 marks a skill that deals no damage.
    /// </summary>
    public class CoefficientInfo
    {
        public int coefficient_type;
        public int coefficient_value;
    }

    /// <summary>
    /// sub_num is the sub effect slot that a SubValue or SubRate step raises.
    /// </summary>
    public class UpgradeInfo
    {
        public SkillOptionType option_type;
        public int sub_num;
        public int value;
        public int text_id;
    }

    public int index;
    public int original_index;
    public int name_id;
    public int tooltip;
    public string skill_icon;
    public string effect_name;
    public SkillType skill_type;
    public TargetType target_type;
    public int target_count;
    public AIType ai_type;
    public int ai_value;
    public int priority;
    public int cooldown;
    public int link_sound_index;

    public CoefficientInfo[] coefficientInfo = new CoefficientInfo[2];
    public SubEffectInfo[] subEffectInfo = new SubEffectInfo[3];
    public UpgradeInfo[] upgradeInfo = new UpgradeInfo[7];

    public string GetSkillName
    {
        get { return MessageManager.GetMessage(name_id); }
    }

    /// <summary>
    /// Sum of the upgrade steps of one kind reached at this skill level: step i belongs to level
    /// i + 2.
    /// </summary>
    int GetUpgradeValue(int level, SkillOptionType type, int subNum)
    {
        int sum = 0;
        for (int i = 0; i < upgradeInfo.Length && i < level - 1; ++i)
        {
            UpgradeInfo info = upgradeInfo[i];
            if (info.option_type == type && (subNum < 0 || info.sub_num == subNum))
                sum += info.value;
        }
        return sum;
    }

    public int GetCoolDown(int level)
    {
        return cooldown - GetUpgradeValue(level, SkillOptionType.CoolDown, -1);
    }

    public int GetSubValue(int num, int level)
    {
        return subEffectInfo[num].value + GetUpgradeValue(level, SkillOptionType.SubValue, num);
    }

    public int GetSubRate(int num, int level)
    {
        return subEffectInfo[num].rate + GetUpgradeValue(level, SkillOptionType.SubRate, num);
    }
}
