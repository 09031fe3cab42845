/// <summary>
/// A hero card row. stat[0] holds the stats at level 1 and stat[1] those at max_level.
/// </summary>
public class CardInfo
{
    public int index;
    public int name_id;
    public int group_id;
    public int original_index;
    public int grade;
    public int birth_grade;
    public int max_level;
    public int army_index;
    public CardProperty property;
    public int sex;
    public int character;
    public string image_name;

    public CardStatInfo[] stat = new CardStatInfo[2];
    public int base_skill_index;
    public CardSkillData[] skill_data = new CardSkillData[3];

    public int skill_enchant_item_index;
    public int[] skill_enchant_item_count = new int[7];

    public int break_limit_index;
    public int upgrade_link_index;
    public int upgrade_result_index;

    public string GetName
    {
        get { return MessageManager.GetMessage(name_id); }
    }
}
