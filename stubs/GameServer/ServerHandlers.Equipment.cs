// Stand-in for the game server's request handling: the account's equipment (the list, wearing,
// taking off, upgrading and selling), from the account and the client's equipment tables.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

public partial class ServerHandlers
{
    void AddEquipmentHandlers()
    {
        mTable[PacketType.Req_Get_User_Equipments] = UserEquipments;
        mTable[PacketType.Req_Wear_Equipment] = WearEquipment;
        mTable[PacketType.Req_TakeOff_Equipment] = TakeOffEquipment;
        mTable[PacketType.Req_Upgrade_Equipment] = UpgradeEquipment;
        mTable[PacketType.Req_Sell_Equipment] = (s, req, res) => res["get_gold"] = SellEquip(s.Account, (long)req["euid"]);
        mTable[PacketType.Req_Sell_Equipments] = SellEquipments;
    }

    /// <summary> An account's equipment in one page: type 2 asks for the bag's only, 0 for all. </summary>
    void UserEquipments(ServerSession s, JsonObject req, JsonObject res)
    {
        ServerAccount a = Find((long)req["user_index"]);
        IEnumerable<ServerEquip> equips = (int)req["type"] == 2 ? a.Equips.Where(e => e.CardUid == 0) : a.Equips;
        res["equipments"] = new JsonArray(equips.Select(e => (JsonNode)e.Write(new JsonObject())).ToArray());
    }

    /// <summary> The piece put on the card; the one it replaces goes back to the bag. </summary>
    void WearEquipment(ServerSession s, JsonObject req, JsonObject res)
    {
        ServerEquip equip = s.Account.GetEquip((long)req["equipment_uid"]);
        ServerEquip existing = s.Account.GetEquip((long)req["existing_equipment_uid"]);
        if (equip == null || s.Account.GetCard((long)req["card_uid"]) == null)
        {
            res["status"] = 1;
            return;
        }
        if (existing != null)
            existing.CardUid = 0;
        equip.CardUid = (long)req["card_uid"];
    }

    /// <summary>
    /// A worn piece back to the bag for EquipReleasePriceTable's gold, or free (fef) while the
    /// free-release event runs: status 1 when asked free with no such event running, 2 when asked
    /// to pay while it runs, 3 for too little gold, 4 for a full bag.
    /// </summary>
    void TakeOffEquipment(ServerSession s, JsonObject req, JsonObject res)
    {
        ServerAccount a = s.Account;
        ServerEquip equip = a.GetEquip((long)req["euid"]);
        bool free = (bool)req["fef"];
        int price = free ? 0 : ServerTables.EquipReleasePrice(equip.Index);
        if (free && !Runs(S_EventListInfo.EventType.EQUIP_RELEASE))
            res["status"] = 1;
        else if (!free && Runs(S_EventListInfo.EventType.EQUIP_RELEASE))
            res["status"] = 2;
        else if (a.Gold < price)
            res["status"] = 3;
        else if (a.BagCount >= a.EquipSlot)
            res["status"] = 4;
        else
        {
            a.Gold -= price;
            equip.CardUid = 0;
            res["use_gold"] = price;
        }
    }

    /// <summary>
    /// One level up for EquipUpgradePriceTable's gold; it always succeeds (s), and is refused (s
    /// false, nothing spent) at the top level or for too little gold.
    /// </summary>
    void UpgradeEquipment(ServerSession s, JsonObject req, JsonObject res)
    {
        ServerAccount a = s.Account;
        ServerEquip equip = a.GetEquip((long)req["euid"]);
        int price = equip.Level < ServerTables.MaxEquipUpgradeLevel() ? ServerTables.EquipUpgradePrice(equip.Index, equip.Level) : -1;
        res["use_gold"] = 0;
        res["s"] = price >= 0 && a.Gold >= price;
        if (!(bool)res["s"])
            return;
        a.Gold -= price;
        equip.Upgrade();
        EquipAlarm(a, S_ChatInfo.EventType.eUpgradeEquip, equip);
        equip.WriteOptions(res);
        res["use_gold"] = price;
    }

    /// <summary> A piece of the bag sold for its sell price; the gold it brings. </summary>
    static int SellEquip(ServerAccount a, long uid)
    {
        ServerEquip equip = a.GetEquip(uid);
        if (equip == null || equip.CardUid != 0)
            return 0;
        int price = ServerTables.EquipSellPrice(equip.Index, equip.Level);
        a.Equips.Remove(equip);
        a.Gold += price;
        return price;
    }

    /// <summary> Several pieces sold at once; status 1 when one of them is not in the bag. </summary>
    void SellEquipments(ServerSession s, JsonObject req, JsonObject res)
    {
        List<long> uids = ((JsonArray)req["euid"]).Select(u => (long)u).ToList();
        if (uids.Any(u => s.Account.GetEquip(u)?.CardUid != 0))
        {
            res["status"] = 1;
            return;
        }
        res["get_gold"] = uids.Sum(u => SellEquip(s.Account, u));
    }

    /// <summary> A shop's equipment entry or box: that many pieces picked from those EquipTable indices. </summary>
    JsonArray BuyEquips(ServerAccount a, int count, List<int> equips)
    {
        JsonArray got = new JsonArray();
        for (int i = 0; i < count; i++)
        {
            ServerEquip equip = a.AddEquip(equips[mRandom.Next(equips.Count)]);
            got.Add(equip.Write(new JsonObject { ["ii"] = equip.Index }));
        }
        return got;
    }
}
