/// <summary>
/// One skill slot of a card: the skill and the level it can be raised to.
/// </summary>
public class CardSkillData
{
    public int skill_index;
    public int skill_maxup;
}
