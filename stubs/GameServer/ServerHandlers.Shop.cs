// Stand-in for the game server's shop: the shop's list from the client's ShopTable and
// PackageTable, a purchase of each product type, real-money transactions (register, cancel, and
// verify or settle an incomplete one for a purchase the billing stand-in reports paid), VIP points,
// the black market (hidden shop), the special hire's and the heroic hire's information and the
// starter package's sale.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

public partial class ServerHandlers
{
    // The stand-in's amounts, which no table of the client holds: the VIP points and mileage a
    // real-money purchase gives a unit of its price, the black market's open time, its slots'
    // prices in gold and diamonds, the energy's next charge after a black market recharge, and the
    // special hire's time a lineup (from midnight UTC, the heroic hire's chance-up hero's the same),
    // its heroes and the lineups it schedules, the chance in a hundred that a heroic hire draws its
    // chance-up hero, and the gifts of an entry to send to another player that a purchase of it
    // gives (the shop list's bi[].ap) where the mailbox hands out what it sells (an item, a hero or
    // a buff), the grades an equipment entry and the black market's equipment give (the equipment
    // gacha's, 801, as its entry shows them), and the starter package's sale from its first offer.
    public const int HiddenShopTime = 3600;
    const int VipPointsPerCashUnit = 100, MileagePerCashUnit = 10, HiddenShopGold = 2000, HiddenShopCash = 50, EnergyEta = 300;
    const int SpecialHireTime = 86400, SpecialHireHeroes = 6, SpecialHireSchedules = 2, HeroicHireChance = 30, GiftsPerPurchase = 1;
    const int EquipGachaMinGrade = 3, EquipGachaMaxGrade = 5;
    public const int StarterPackageTime = 3 * 86400;

    void AddShopHandlers()
    {
        mTable[PacketType.Req_Get_Shop_Item_List] = ShopItemList;
        mTable[PacketType.Req_Purchase_Shop_Item] = PurchaseShopItem;
        mTable[PacketType.Req_Register_Transaction] = RegisterTransaction;
        mTable[PacketType.Req_Cancel_Transaction] = (s, req, res) => s.Account.Transactions.Remove((long)req["tuid"]);
        mTable[PacketType.Req_Verify_Transaction] = (s, req, res) => SettleTransaction(s.Account, (long)req["tuid"], (string)req["pid"], res);
        mTable[PacketType.Req_Process_Incomplete_Transaction] = IncompleteTransaction;
        mTable[PacketType.Req_Get_Hiddenshop_Items] = HiddenShopItems;
        mTable[PacketType.Req_Buy_Hiddenshop_Item] = BuyHiddenShopItem;
        mTable[PacketType.Req_Refresh_Hiddenshop_Item] = RefreshHiddenShop;
        mTable[PacketType.Req_Get_Special_Hire_Thumbnail_Info] = SpecialHireThumbnail;
        mTable[PacketType.Req_Get_Special_Hire_Info] = SpecialHireInfo;
    }

    /// <summary> A ShopTable row sold for real money (price type 999). </summary>
    static bool IsCash(string[] row)
    {
        return row[15] == "999";
    }

    /// <summary> A real-money price's VIP points. </summary>
    static int CashVipPoints(float price)
    {
        return (int)Math.Round(price * VipPointsPerCashUnit);
    }

    /// <summary>
    /// The shop's entries (ShopTable: index, category, VIP points, a real-money price's points for
    /// the charge entries; a limited entry's time to its limit's reset), the mileage shop's only
    /// while its event runs and until it ends, what the account bought of them and the gifts of
    /// them it can send, and the packages on sale (the starter's until its sale ends, with its time
    /// left once it is new).
    /// </summary>
    void ShopItemList(ServerSession s, JsonObject req, JsonObject res)
    {
        int mileageShop = MileageShopSeconds;
        string mileage = ((int)ShopType.eMileage).ToString();
        res["si"] = new JsonArray(ServerTables.ShopRows().Where(r => r[1] != mileage || mileageShop > 0).Select(r => {
            JsonObject entry = new JsonObject {
                ["ic"] = int.Parse(r[1]), ["ii"] = int.Parse(r[0]),
                ["vp"] = IsCash(r) ? CashVipPoints(float.Parse(r[16])) : int.Parse(r[11]),
            };
            DateTime now = DateTime.UtcNow, end;
            if (ServerTables.ShopPeriod(int.Parse(r[0]), now, out end) != DateTime.MinValue)
                entry["eli"] = (int)Math.Ceiling((end - now).TotalSeconds);
            if (r[1] == mileage)
                entry["ee"] = mileageShop;
            return (JsonNode)entry;
        }).ToArray());
        res["msps"] = (int)TimeSpan.FromDays(MileageShopDays).TotalSeconds;
        res["bi"] = s.Account.BoughtJson();
        string starter = ((int)PackageType.eStarter).ToString();
        long starterEnd = s.Account.StarterPackageEnd, starterLeft = starterEnd - DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        res["pi"] = new JsonArray(ServerTables.PackageRows().Where(r => r[1] != starter || starterEnd == 0 || starterLeft > 0).Select(r => {
            JsonObject entry = new JsonObject { ["ii"] = int.Parse(r[0]), ["vp"] = CashVipPoints(float.Parse(r[4])) };
            if (r[1] == starter && starterEnd != 0)
                entry["ee"] = starterLeft;
            return (JsonNode)entry;
        }).ToArray());
    }

    /// <summary>
    /// A shop entry bought with the account's goods (ShopTable: product type, index and value,
    /// VIP points, the VIP level it needs, its purchase limit in the limit's running period, the
    /// two prices; a set is ten; a heroic hire, of a chance-up product index, draws its chance-up hero
    /// at its chance), with a gift of it to send where the mailbox hands it out: status 1 for an entry it has none of, 2 for too few goods, 3 over the limit, 4 below the
    /// VIP level.
    /// </summary>
    void PurchaseShopItem(ServerSession s, JsonObject req, JsonObject res)
    {
        ServerAccount a = s.Account;
        int index = (int)req["sii"];
        string[] row = ServerTables.Row("ShopTable", index);
        int count = (int)req["s"] == 1 ? 10 : 1;
        ProductType type = row == null ? ProductType.NONE : (ProductType)int.Parse(row[4]);
        int product = row == null ? 0 : int.Parse(row[5]), value = row == null ? 0 : int.Parse(row[6]);
        // a random box holds equipment (RandomBoxTable's box type 2; no table holds another box's
        // contents); real money goes through the billing
        string[] box = type == ProductType.RANDOMBOX ? ServerTables.Row("RandomBoxTable", product) : null;
        if (type == ProductType.NONE || (type == ProductType.RANDOMBOX && (box == null || box[4] != "2")) || IsCash(row))
        {
            res["status"] = 1;
            return;
        }
        if (a.VipLevel < int.Parse(row[12]))
        {
            res["status"] = 4;
            return;
        }
        if (int.Parse(row[13]) != 0 && a.BoughtCount(index) + count > int.Parse(row[14]))
        {
            res["status"] = 3;
            return;
        }
        // the special hire's and the equipment gacha's ten cost nine
        int paid = (index == ShopTable.SPECIAL_HIRE_INDEX || index == ShopTable.SPECIAL_EQUIP_GACHA) && count == 10 ? 9 : count;
        int priceType = int.Parse(row[15]), price = (int)(float.Parse(row[16]) * paid);
        int priceType2 = int.Parse(row[17]), price2 = int.Parse(row[18]) * paid;
        if ((priceType != 0 && a.Item(priceType) < price) || (priceType2 != 0 && a.Item(priceType2) < price2))
        {
            res["status"] = 2;
            return;
        }
        JsonArray used = new JsonArray();
        foreach (int[] p in new[] { new[] { priceType, price }, new[] { priceType2, price2 } }.Where(p => p[0] != 0))
        {
            a.Item(p[0]) -= p[1];
            used.Add(new JsonObject { ["uii"] = p[0], ["tiq"] = a.Item(p[0]) });
        }
        JsonArray got = new JsonArray();
        switch (type)
        {
            case ProductType.HERO:
                List<int> heroes = index == ShopTable.SPECIAL_HIRE_INDEX ? SpecialHireLineup(0) : ServerTables.Heroes();
                bool heroic = product >= ShopTable.HEROIC_CHANCEUP_START_INDEX && product <= ShopTable.HEROIC_CHANCEUP_END_INDEX;
                for (int i = 0; i < count * value; i++)
                    got.Add(Card(a, heroic && mRandom.Next(100) < HeroicHireChance ? HeroicHireHero : heroes[mRandom.Next(heroes.Count)]));
                HireAlarm(a, index, got);
                a.Did(S_Event_Bingo.MissionDetail.MissionType.EMPLOY, count * value);
                break;
            case ProductType.SPECIFIC_HERO:
                for (int i = 0; i < count * value; i++)
                    got.Add(Card(a, product));
                break;
            case ProductType.EQUIP:
                got = BuyEquips(a, count * value, ServerTables.Equips(0, EquipGachaMinGrade, EquipGachaMaxGrade));
                break;
            case ProductType.RANDOMBOX:
                got = BuyEquips(a, count * value, ServerTables.BoxEquips(box));
                break;
            case ProductType.BUFF:
                a.AddBuff(product);
                got.Add(new JsonObject { ["ii"] = product });
                break;
            default:
                a.Item(product) += value * count;
                got.Add(new JsonObject { ["ii"] = product, ["giq"] = value * count, ["tiq"] = a.Item(product) });
                break;
        }
        a.AddBought(index, count);
        if (type == ProductType.ITEM || type == ProductType.HERO || type == ProductType.SPECIFIC_HERO || type == ProductType.BUFF)
            a.GiftCounts[index] = a.GiftCounts.GetValueOrDefault(index) + GiftsPerPurchase;
        a.VipPoint += int.Parse(row[11]) * count;
        if (index == ShopTable.SPECIAL_HIRE_INDEX)
            a.SpecialHires += count;
        res["ui"] = used;
        res["gi"] = got;
        res["tpt"] = a.Bought[index];
        res["vl"] = a.VipLevel;
        res["tvp"] = a.VipPoint;
        res["gpc"] = a.SpecialHires;
    }

    static JsonObject Card(ServerAccount a, int index)
    {
        ServerCard card = a.AddCard(index);
        return new JsonObject { ["ii"] = card.Index, ["uid"] = card.Uid };
    }

    /// <summary> A real-money purchase's payload: the account and the transaction. </summary>
    static string Payload(ServerAccount a, long tuid)
    {
        return a.UserIndex + "-" + tuid;
    }

    /// <summary>
    /// A real-money entry (ShopTable's price type 999) or a package, before it is paid: error 1 for
    /// a package bought up to its limit.
    /// </summary>
    void RegisterTransaction(ServerSession s, JsonObject req, JsonObject res)
    {
        ServerAccount a = s.Account;
        string[] package = ServerTables.Row("PackageTable", (int)req["sii"]);
        if (package != null && PackageSoldOut(a, package))
        {
            res["error"] = 1;
            return;
        }
        long tuid = a.NextUid++;
        a.Transactions[tuid] = (int)req["sii"];
        res["tuid"] = tuid;
        res["dp"] = Payload(a, tuid);
    }

    /// <summary>
    /// A paid purchase that the client left unsettled, found by its payload; a store but Google
    /// sends none, and then it is the account's first open transaction (the client cancels those
    /// the store leaves unpaid).
    /// </summary>
    void IncompleteTransaction(ServerSession s, JsonObject req, JsonObject res)
    {
        ServerAccount a = s.Account;
        long tuid = req.ContainsKey("dp") ? a.Transactions.Keys.FirstOrDefault(t => Payload(a, t) == (string)req["dp"]) : a.Transactions.Keys.FirstOrDefault();
        SettleTransaction(a, tuid, (string)req["pid"], res);
    }

    /// <summary>
    /// A registered purchase of that product paid: the entry's diamonds (ShopTable: product index,
    /// value and bonus) or the package (its contents by mail), VIP points and mileage for its
    /// price; status 1 for one not registered or another product (pid, when the store names it).
    /// </summary>
    void SettleTransaction(ServerAccount a, long tuid, string pid, JsonObject res)
    {
        int index;
        string[] row = a.Transactions.TryGetValue(tuid, out index) ? ServerTables.Row("ShopTable", index) : null;
        string[] package = row == null && index != 0 ? ServerTables.Row("PackageTable", index) : null;
        if ((row == null || !IsCash(row) || (pid != null && row[19] != pid)) && (package == null || (pid != null && package[6] != pid)))
        {
            res["status"] = 1;
            return;
        }
        a.Transactions.Remove(tuid);
        JsonArray items = new JsonArray();
        if (row != null)
        {
            int product = int.Parse(row[5]), value = int.Parse(row[6]) + int.Parse(row[7]);
            a.Item(product) += value;
            items.Add(new JsonObject { ["git"] = (int)S_GiftInfo.GiftType.ITEM, ["gii"] = product, ["giq"] = value });
        }
        float price = float.Parse(row != null ? row[16] : package[4]);
        int mileage = (int)Math.Round(price * MileagePerCashUnit);
        a.AddBought(index, 1);
        a.VipPoint += CashVipPoints(price);
        a.Mileage += mileage;
        if (package != null)
            MailPackage(a, index);
        res["sii"] = index;
        res["vl"] = a.VipLevel;
        res["tvp"] = a.VipPoint;
        res["get_mil"] = mileage;
        res["items"] = items;
    }

    /// <summary>
    /// A black market's slots: each scroll of ItemTable (item type 4) for gold, each energy or
    /// gold recharge of the shop (category 2) and a hero for diamonds, a buff for gold, a piece of
    /// equipment (of the equipment gacha's grades, made when bought) for diamonds.
    /// </summary>
    List<JsonObject> HiddenShopList()
    {
        List<JsonObject> slots = new List<JsonObject>();
        foreach (int item in ServerTables.Items((int)ItemType.eEmployScroll))
            slots.Add(new JsonObject { ["pt"] = (int)ItemIndexType.GOLD, ["pv"] = HiddenShopGold, ["it"] = (int)HiddenShopItemType.ITEM, ["ii"] = item, ["iq"] = 1 });
        foreach (string[] row in ServerTables.ShopRows().Where(r => r[1] == ((int)ShopType.eCashShop).ToString()))
            slots.Add(new JsonObject { ["pt"] = (int)ItemIndexType.DIAMOND, ["pv"] = HiddenShopCash, ["it"] = (int)HiddenShopItemType.CHARGE, ["ii"] = int.Parse(row[0]) });
        List<int> heroes = ServerTables.Heroes(), buffs = ServerTables.Buffs(), equips = ServerTables.Equips(0, EquipGachaMinGrade, EquipGachaMaxGrade);
        slots.Add(new JsonObject { ["pt"] = (int)ItemIndexType.DIAMOND, ["pv"] = HiddenShopCash, ["it"] = (int)HiddenShopItemType.HERO, ["ii"] = heroes[mRandom.Next(heroes.Count)] });
        slots.Add(new JsonObject { ["pt"] = (int)ItemIndexType.GOLD, ["pv"] = HiddenShopGold, ["it"] = (int)HiddenShopItemType.BUFF, ["ii"] = buffs[mRandom.Next(buffs.Count)] });
        int equip = equips[mRandom.Next(equips.Count)];
        slots.Add(new ServerEquip(0, equip).Write(new JsonObject { ["pt"] = (int)ItemIndexType.DIAMOND, ["pv"] = HiddenShopCash, ["it"] = (int)HiddenShopItemType.EQUIP, ["ii"] = equip }));
        foreach (JsonObject slot in slots)
            slot["b"] = false;
        return slots;
    }

    /// <summary> The black market's slots and time: status 300 while it is closed. </summary>
    void HiddenShopItems(ServerSession s, JsonObject req, JsonObject res)
    {
        ServerAccount a = s.Account;
        if (a.HiddenShopSeconds == 0)
        {
            res["status"] = (int)HIDDEN_SHOP_STATUS.NOT_EXIST;
            return;
        }
        if (a.HiddenShopItems == null)
            a.HiddenShopItems = HiddenShopList();
        res["eta_expire"] = a.HiddenShopSeconds;
        res["trt"] = a.HiddenShopRefresh;
        res["items"] = new JsonArray(a.HiddenShopItems.Select(i => i.DeepClone()).ToArray());
    }

    /// <summary>
    /// A black market slot (position counts from 1) bought: status 1 when the market is closed or
    /// the slot sold, 2 for equipment with the bag full, 3 for too few goods.
    /// </summary>
    void BuyHiddenShopItem(ServerSession s, JsonObject req, JsonObject res)
    {
        ServerAccount a = s.Account;
        int position = (int)req["position"];
        JsonObject slot = a.HiddenShopSeconds > 0 && a.HiddenShopItems != null && position >= 1 && position <= a.HiddenShopItems.Count ? a.HiddenShopItems[position - 1] : null;
        if (slot == null || (bool)slot["b"])
        {
            res["status"] = 1;
            return;
        }
        int priceType = (int)slot["pt"], price = (int)slot["pv"], item = (int)slot["ii"];
        if ((int)slot["it"] == (int)HiddenShopItemType.EQUIP && a.BagCount >= a.EquipSlot)
        {
            res["status"] = 2;
            return;
        }
        if (a.Item(priceType) < price)
        {
            res["status"] = 3;
            return;
        }
        a.Item(priceType) -= price;
        slot["b"] = true;
        res["ubt"] = priceType;
        res["ubv"] = price;
        res["tbv"] = a.Item(priceType);
        res["it"] = (int)slot["it"];
        switch ((HiddenShopItemType)(int)slot["it"])
        {
            case HiddenShopItemType.ITEM:
                a.Item(item) += (int)slot["iq"];
                break;
            case HiddenShopItemType.HERO:
                res["uid"] = a.AddCard(item).Uid;
                break;
            case HiddenShopItemType.EQUIP:
                res["uid"] = a.AddEquip(item).Uid;
                break;
            case HiddenShopItemType.BUFF:
                a.AddBuff(item);
                break;
            case HiddenShopItemType.CHARGE:
                string[] row = ServerTables.Row("ShopTable", item);
                a.Item(int.Parse(row[5])) += int.Parse(row[6]);
                res["tiq"] = a.Item(int.Parse(row[5]));
                res["eta_i"] = EnergyEta;
                break;
        }
    }

    /// <summary>
    /// A new black market list for diamonds (HSRefreshTable's cost of the next refresh): status 1
    /// when the market has closed, 2 for too few diamonds.
    /// </summary>
    void RefreshHiddenShop(ServerSession s, JsonObject req, JsonObject res)
    {
        ServerAccount a = s.Account;
        int cost = ServerTables.HiddenShopRefreshCost(a.HiddenShopRefresh);
        if (a.HiddenShopSeconds == 0)
        {
            res["status"] = (int)REFRESH_HIDDEN_SHOP_STATUS.EXPIRE_TIME;
            return;
        }
        if (a.Cash < cost)
        {
            res["status"] = 2;
            return;
        }
        a.Cash -= cost;
        a.HiddenShopRefresh++;
        a.HiddenShopItems = HiddenShopList();
        res["trt"] = a.HiddenShopRefresh;
        res["use_cash"] = cost;
    }

    /// <summary>
    /// The special hire's lineup that many lineups after the running one: the next heroes of the
    /// card table in turn, a lineup a day.
    /// </summary>
    static List<int> SpecialHireLineup(int later)
    {
        List<int> heroes = ServerTables.Heroes();
        long first = (DateTimeOffset.UtcNow.ToUnixTimeSeconds() / SpecialHireTime + later) * SpecialHireHeroes;
        return Enumerable.Range(0, SpecialHireHeroes).Select(i => heroes[(int)((first + i) % heroes.Count)]).ToList();
    }

    static int SpecialHireSeconds { get { return (int)(SpecialHireTime - DateTimeOffset.UtcNow.ToUnixTimeSeconds() % SpecialHireTime); } }

    /// <summary> The heroic hire's chance-up hero of the running lineup's time: the card table's heroes in turn. </summary>
    static int HeroicHireHero
    {
        get { List<int> heroes = ServerTables.Heroes(); return heroes[(int)(DateTimeOffset.UtcNow.ToUnixTimeSeconds() / SpecialHireTime % heroes.Count)]; }
    }

    /// <summary>
    /// The special hire's thumbnail (type 0): the account's special hires, the running lineup's
    /// time, first hero and count; the heroic hire's (type 1) the same of its chance-up hero.
    /// </summary>
    void SpecialHireThumbnail(ServerSession s, JsonObject req, JsonObject res)
    {
        res["gpc"] = s.Account.SpecialHires;
        List<int> lineup = (int)req["type"] == (int)SEType.MEMBER ? SpecialHireLineup(0) : new List<int> { HeroicHireHero };
        res["rue"] = SpecialHireSeconds;
        res["ruci"] = lineup[0];
        res["rulc"] = lineup.Count;
    }

    /// <summary> The special hire running (status 0): its lineup and time, and the next lineups'. </summary>
    void SpecialHireInfo(ServerSession s, JsonObject req, JsonObject res)
    {
        res["rus"] = 0;
        res["rul"] = new JsonArray(SpecialHireLineup(0).Select(c => (JsonNode)c).ToArray());
        res["rue"] = SpecialHireSeconds;
        res["schedules"] = new JsonArray(Enumerable.Range(1, SpecialHireSchedules).Select(i => (JsonNode)new JsonObject {
            ["cards"] = new JsonArray(SpecialHireLineup(i).Select(c => (JsonNode)c).ToArray()),
            ["eta"] = SpecialHireSeconds + (i - 1) * SpecialHireTime,
        }).ToArray());
    }
}
