/*
 * Holds another user's card detail: levels, three skill levels and equipment.
 */
using System.Collections.Generic;

public class S_DetailCardInfo
{
    public int card_level;
    public int break_limit_level;
    public int[] skill_level = new int[3];
    public List<S_EquipInfo> equipList = new List<S_EquipInfo>();
}
