// Stand-in for the game server's hero requests: the sale, hero and archive slots bought for
// diamonds, the archive, and the growth screens' enchant, upgrade, break limit and skill level-up,
// each priced and computed from the client's own tables as the screen's preview is; the materials
// and items used leave the account. Another account's hero is answered in detail. The hero book's
// marks are the groups of the account's heroes (its list and its archive).
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

public partial class ServerHandlers
{
    // The stand-in's amounts, which no table of the client holds: a hero slot extension's price in
    // diamonds (the client's CardSlot_IncPrice times five, as CardSlotDialogUI shows it), the most
    // extensions (the client's MaxAddSlot), and the error the client reads as too few diamonds.
    const int CardSlotPrice = 50, CardSlotMax = 20, ErrorNotEnoughCash = 350;

    void AddHeroesHandlers()
    {
        mTable[PacketType.Req_Sell_Card] = SellCard;
        mTable[PacketType.Req_Buy_Card_Slot] = BuyCardSlot;
        mTable[PacketType.Req_Add_Card_Archive_Slot] = AddArchiveSlot;
        mTable[PacketType.Req_Archive_Card] = (s, req, res) => s.Account.ArchiveCards(req["card_uids"], true);
        mTable[PacketType.Req_UnArchive_Card] = (s, req, res) => s.Account.ArchiveCards(req["card_uids"], false);
        mTable[PacketType.Req_Synthesis_Card] = SynthesisCard;
        mTable[PacketType.Req_Upgrade_Card_Grade] = UpgradeCard;
        mTable[PacketType.Req_Break_Limit_Card] = BreakLimitCard;
        mTable[PacketType.Req_Upgrade_Skill_Level] = UpgradeSkill;
        mTable[PacketType.Req_Get_User_Detailed_Card_Info] = DetailedCard;
    }

    /// <summary> Another account's hero as its owner has it: level, break limit, skill levels and what it wears. </summary>
    void DetailedCard(ServerSession s, JsonObject req, JsonObject res)
    {
        ServerAccount o = Find((long)req["user_index"]);
        ServerCard card = o.GetCard((long)req["card_uid"]);
        res["cl"] = card.Level;
        res["bll"] = card.BreakLimit;
        for (int i = 0; i < 3; i++)
            res["sl" + (i + 1)] = card.SkillLevel[i];
        res["e"] = new JsonArray(o.Equips.Where(e => e.CardUid == card.Uid).Select(e => (JsonNode)e.Write(new JsonObject())).ToArray());
    }

    /// <summary>
    /// The hero book's groups (CardTable's group): of the account's heroes, of those at their star's
    /// highest level, at six stars' highest level and at the last break limit.
    /// </summary>
    void CardCollection(ServerSession s, JsonObject req, JsonObject res)
    {
        List<ServerCard> cards = s.Account.Cards.Concat(s.Account.ArchivedCards).ToList();
        List<ServerCard> top = cards.Where(c => c.Level >= Card(c, ServerTables.CardMaxLevel)).ToList();
        res["ac"] = Groups(cards);
        res["mlfr"] = Groups(top);
        res["mlc"] = Groups(top.Where(c => Card(c, ServerTables.CardGrade) == 6));
        res["mbllc"] = Groups(cards.Where(c => c.BreakLimit >= ConstValue.MAX_BREAK_LIMIT_LEVEL));
    }

    static JsonArray Groups(IEnumerable<ServerCard> cards)
    {
        return new JsonArray(cards.Select(c => Card(c, ServerTables.CardGroup)).Distinct().Select(g => (JsonNode)g).ToArray());
    }

    /// <summary> A column of the card's CardTable row. </summary>
    static int Card(ServerCard card, int column)
    {
        return ServerTables.Value("CardTable", card.Index, column);
    }

    /// <summary> The price paid in gold, or the refusal (under that key, 1) for too little. </summary>
    static bool PayGold(ServerAccount a, int price, JsonObject res, string refusal = "status")
    {
        if (a.Gold < price)
        {
            res[refusal] = (int)EvolutionStatus.NOT_ENOUGH_GOLD;
            return false;
        }
        a.Gold -= price;
        res["use_gold"] = price;
        return true;
    }

    /// <summary> The heroes sold, for their grade's price in CardCostTable. </summary>
    void SellCard(ServerSession s, JsonObject req, JsonObject res)
    {
        int gold = s.Account.TakeCards(req["card_uid"]).Sum(c => ServerTables.CardCost(Card(c, ServerTables.CardGrade)));
        s.Account.Gold += gold;
        res["get_gold"] = gold;
    }

    /// <summary> A hero slot extension: status 1 past the most, the cash error for too few diamonds. </summary>
    void BuyCardSlot(ServerSession s, JsonObject req, JsonObject res)
    {
        ServerAccount a = s.Account;
        if (a.CardSlotBonus >= CardSlotMax)
            res["status"] = 1;
        else if (a.Cash < CardSlotPrice)
            res["error"] = ErrorNotEnoughCash;
        else
        {
            a.Cash -= CardSlotPrice;
            a.CardSlotBonus++;
            res["use_cash"] = CardSlotPrice;
            res["total_card_slot_bonus"] = a.CardSlotBonus;
        }
    }

    /// <summary> The archive's next slot step: status 1 for too few diamonds, 2 past the last step. </summary>
    void AddArchiveSlot(ServerSession s, JsonObject req, JsonObject res)
    {
        ServerAccount a = s.Account;
        int price, slots = ServerTables.ArchiveSlot(a.ArchiveSlot, out price);
        if (slots == 0)
            res["status"] = 2;
        else if (a.Cash < price)
            res["status"] = 1;
        else
        {
            a.Cash -= price;
            a.ArchiveSlot = slots;
            res["use_cash"] = price;
            res["tcas"] = slots;
        }
    }

    /// <summary>
    /// Enchant: the materials' exp (CardEnchantExpTable by their level and grade) added to the hero's,
    /// the level it reaches (CardLevelTable), for CardEnchantPriceTable's price by both grades.
    /// </summary>
    void SynthesisCard(ServerSession s, JsonObject req, JsonObject res)
    {
        ServerAccount a = s.Account;
        ServerCard card = a.GetCard((long)req["card_uid"]);
        int grade = Card(card, ServerTables.CardGrade);
        List<ServerCard> materials = req["mcu"].AsArray().Select(u => a.GetCard((long)u)).Where(c => c != null).ToList();
        if (!PayGold(a, materials.Sum(m => ServerTables.Value("CardEnchantPriceTable", grade, Card(m, ServerTables.CardGrade))), res))
            return;
        a.TakeCards(req["mcu"]);
        card.Exp += materials.Sum(m => ServerTables.Value("CardEnchantExpTable", m.Level, Card(m, ServerTables.CardGrade)));
        card.Level = ServerTables.CardLevel(grade, card.Level, Card(card, ServerTables.CardMaxLevel), card.Exp);
        res["card_exp"] = card.Exp;
        res["card_level"] = card.Level;
    }

    /// <summary>
    /// Upgrade: the hero becomes its CardTable upgrade result at the start level, for
    /// CardUpgradePriceTable's price and the stuff of its CardUpgradeStuffTable row (status 2 short).
    /// </summary>
    void UpgradeCard(ServerSession s, JsonObject req, JsonObject res)
    {
        ServerAccount a = s.Account;
        ServerCard card = a.GetCard((long)req["card_uid"]);
        int link = Card(card, ServerTables.CardUpgradeLink);
        int[][] stuff = new[] { 1, 3 }.Select(i => new[] { ServerTables.Value("CardUpgradeStuffTable", link, i), ServerTables.Value("CardUpgradeStuffTable", link, i + 1) })
            .Where(p => p[0] != 0).ToArray();
        if (stuff.Any(p => a.Item(p[0]) < p[1]))
            res["status"] = (int)EvolutionStatus.NOT_ENOUGH_MATERIAL;
        else if (PayGold(a, ServerTables.Value("CardUpgradePriceTable", Card(card, ServerTables.CardGrade), 1), res))
        {
            a.TakeCards(req["mcu"]);
            card.Index = Card(card, ServerTables.CardUpgradeResult);
            card.Level = (int)UserCardInfo.UserCardLv.START_LEVEL;
            card.Exp = 0;
            HeroAlarm(a, S_ChatInfo.EventType.eUpgradeHero, card);
            foreach (int[] p in stuff)
                a.Item(p[0]) -= p[1];
            res["card_uid"] = card.Uid;
            res["card_index"] = card.Index;
            res["items"] = new JsonArray(stuff.Select(p => (JsonNode)new JsonObject { ["uii"] = p[0], ["tiq"] = a.Item(p[0]) }).ToArray());
        }
    }

    /// <summary>
    /// Break limit: one more, for the item count and gold of the hero's BreakLimitTable row at its
    /// present count (columns: item, five counts, five prices); status 2 for too few items.
    /// </summary>
    void BreakLimitCard(ServerSession s, JsonObject req, JsonObject res)
    {
        ServerAccount a = s.Account;
        ServerCard card = a.GetCard((long)req["bcu"]);
        int row = Card(card, ServerTables.CardBreakLimit);
        int item = ServerTables.Value("BreakLimitTable", row, 1), need = ServerTables.Value("BreakLimitTable", row, 2 + card.BreakLimit);
        if (a.Item(item) < need)
            res["status"] = (int)EvolutionStatus.NOT_ENOUGH_MATERIAL;
        else if (PayGold(a, ServerTables.Value("BreakLimitTable", row, 7 + card.BreakLimit), res))
        {
            a.TakeCards(req["mcu"]);
            a.Item(item) -= need;
            card.BreakLimit++;
            HeroAlarm(a, S_ChatInfo.EventType.eBreakLimit, card);
            res["uii"] = item;
            res["tiq"] = a.Item(item);
        }
    }

    /// <summary>
    /// Skill level-up: the skill's next level for SkillUpgradeCostTable's price of it and the card's
    /// skill item count at its present level; error 1 for too little gold, 2 for too few items.
    /// </summary>
    void UpgradeSkill(ServerSession s, JsonObject req, JsonObject res)
    {
        ServerAccount a = s.Account;
        ServerCard card = a.GetCard((long)req["card_uid"]);
        int slot = Enumerable.Range(0, 3).First(i => Card(card, ServerTables.CardSkill + i * 2) == (int)req["skill_index"]);
        int level = card.SkillLevel[slot], item = Card(card, ServerTables.CardSkillItem), need = Card(card, ServerTables.CardSkillItemCount + level - 1);
        if (a.Item(item) < need)
            res["error"] = (int)EvolutionStatus.NOT_ENOUGH_MATERIAL;
        else if (PayGold(a, ServerTables.Value("SkillUpgradeCostTable", level + 1, 1), res, "error"))
        {
            a.Item(item) -= need;
            card.SkillLevel[slot] = level + 1;
            res["uii"] = item;
            res["tiq"] = a.Item(item);
        }
    }
}
