// Stand-in for the game server's account store: the account's equipment (in the bag or worn on a
// card) and the bag's size.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

public class ServerEquip
{
    // The stand-in's amounts, which no table of the client holds: the bag's size, a new piece's main
    // option value, what an upgrade adds to it, the sub options a piece opens at +3, +6 and +9 and
    // their value and step.
    public const int EquipSlots = 30, StartMain = 10, MainStep = 5, StartSub = 3, SubStep = 2;
    static readonly int[] SubTypes = { (int)SubSkillType.eCriticalRate, (int)SubSkillType.eCriticalDamage, (int)SubSkillType.eEffectHit };

    public long Uid;
    public int Index;
    public int Level;                   // ul, the upgrade count
    public long CardUid;                // the card wearing it, 0 in the bag
    public int MainType;
    public int MainValue;
    public readonly int[] SubType = new int[3];
    public readonly int[] SubValue = new int[3];

    /// <summary>
    /// A new piece: its main option is the stat numbered as its type in EquipTable (a sword's
    /// attack, a shield's defence, an armour's hp).
    /// </summary>
    public ServerEquip(long uid, int index)
    {
        Uid = uid;
        Index = index;
        string[] row = ServerTables.Row("EquipTable", index);
        MainType = row == null ? (int)SubSkillType.eAtk : int.Parse(row[2]);
        MainValue = StartMain;
    }

    /// <summary>
    /// One level up, as EquipUpgradeUI tells it beforehand: from +2, +5 and +8 a sub option opens,
    /// from +9 the main option and the open sub options rise, from the others the main option.
    /// </summary>
    public void Upgrade()
    {
        if (Level % 3 == 2)
        {
            SubType[Level / 3] = SubTypes[Level / 3];
            SubValue[Level / 3] = StartSub;
        }
        else
        {
            MainValue += MainStep;
            for (int i = 0; Level == 9 && i < 3; i++)
                SubValue[i] += SubStep;
        }
        Level++;
    }

    /// <summary> The piece's keys, as S_EquipInfo.CreateEquip reads them, written into o. </summary>
    public JsonObject Write(JsonObject o)
    {
        o["euid"] = Uid;
        o["ei"] = Index;
        o["cuid"] = CardUid;
        return WriteOptions(o);
    }

    /// <summary> Its level and options, as UpgradeEquipPacket reads them. </summary>
    public JsonObject WriteOptions(JsonObject o)
    {
        o["ul"] = Level;
        o["mot"] = MainType;
        o["mov"] = MainValue;
        for (int i = 0; i < 3; i++)
        {
            string n = i == 0 ? "" : (i + 1).ToString();
            o["sot" + n] = SubType[i];
            o["sov" + n] = SubValue[i];
        }
        return o;
    }
}

public partial class ServerAccount
{
    public int EquipSlot = ServerEquip.EquipSlots;
    public readonly List<ServerEquip> Equips = new List<ServerEquip>();

    /// <summary> A new piece of equipment of that EquipTable index, in the bag. </summary>
    public ServerEquip AddEquip(int index)
    {
        ServerEquip equip = new ServerEquip(NextUid++, index);
        Equips.Add(equip);
        return equip;
    }

    public ServerEquip GetEquip(long uid)
    {
        return Equips.Find(e => e.Uid == uid);
    }

    /// <summary> The pieces in the bag (not worn). </summary>
    public int BagCount
    {
        get { return Equips.Count(e => e.CardUid == 0); }
    }
}
