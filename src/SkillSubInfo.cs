/// <summary>
/// A sub effect row: what it changes (sub_type, a SubSkillType value), whether it is a buff or a
/// debuff, and its display name and icon.
/// </summary>
public class SkillSubInfo
{
    public enum BuffType
    {
        NONE = 0,
        BUFF = 1,
        DEBUFF = 2,
    }

    public int index;
    public int name_id;
    public int sub_type;
    public BuffType buff_type;
    public int value;
    public string sub_icon_name;
}
