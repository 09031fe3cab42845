/// <summary>
/// Skill tooltips, kept apart from the plain messages since they read the skill table's rows.
/// </summary>
public static partial class MessageManager
{
    /// <summary>
    /// The skill's tooltip with, for each sub effect in turn, its value, rate and duration at that
    /// level: {0} {1} {2} for the first, {3} {4} {5} for the second, and so on.
    /// </summary>
    public static string GetSkillTooltip(SkillInfo skillInfo, int skillLevel)
    {
        object[] args = new object[skillInfo.subEffectInfo.Length * 3];
        for (int i = 0; i < skillInfo.subEffectInfo.Length; i++)
        {
            args[i * 3] = skillInfo.GetSubValue(i, skillLevel);
            args[i * 3 + 1] = skillInfo.GetSubRate(i, skillLevel);
            args[i * 3 + 2] = skillInfo.subEffectInfo[i].duration;
        }
        return GetMessage(skillInfo.tooltip, args);
    }
}
