// Stand-in for the game server's chat alarms: an account's deed told to everyone in its chat
// channel (GameServer.Alarm), as SendEventPacket reads it. The stand-in's rule of which deeds are
// worth one, which no table of the client holds: a hero of AlarmGrade stars or more hired (each
// hire named as AlarmHires names it) or made by an upgrade, a hero's last break limit, equipment of
// AlarmGrade stars or more got from the equipment dungeon, a piece upgraded to the top level, an
// empire conquest stage cleared, the campaign's last chapter left cleared, the top level reached,
// an abyss tower difficulty's top floor cleared, and a hero tower reward of diamonds.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

public partial class ServerHandlers
{
    const int AlarmGrade = 4;
    static readonly Dictionary<int, S_ChatInfo.SubEventType_Hero> AlarmHires = new Dictionary<int, S_ChatInfo.SubEventType_Hero> {
        { 301, S_ChatInfo.SubEventType_Hero.eFriendEmploy }, { 302, S_ChatInfo.SubEventType_Hero.eLuxuryEmploy },
        { 304, S_ChatInfo.SubEventType_Hero.eSpecialEmploy }, { 305, S_ChatInfo.SubEventType_Hero.eHighQuailtyEmploy },
        { 306, S_ChatInfo.SubEventType_Hero.eLuxuryEmploy }, { 315, S_ChatInfo.SubEventType_Hero.eSpecialEmploy },
    };

    /// <summary> The heroes a hire (a ShopTable entry) got, its reply's gi. </summary>
    void HireAlarm(ServerAccount a, int shopIndex, JsonArray got)
    {
        foreach (JsonNode card in got)
            if (ServerTables.Value("CardTable", (int)card["ii"], ServerTables.CardGrade) >= AlarmGrade)
                Alarm(a, S_ChatInfo.EventType.eGetHero, (int)card["ii"], (int)AlarmHires.GetValueOrDefault(shopIndex));
    }

    /// <summary> A hero upgraded, or its break limit raised. </summary>
    void HeroAlarm(ServerAccount a, S_ChatInfo.EventType deed, ServerCard card)
    {
        if (deed == S_ChatInfo.EventType.eBreakLimit ? card.BreakLimit == (int)UserCardInfo.UserCardLv.BREAK_LIMIT_COUNT : Card(card, ServerTables.CardGrade) >= AlarmGrade)
            Alarm(a, deed, card.Index);
    }

    /// <summary> A piece got (from where), or upgraded; its options under msg. </summary>
    void EquipAlarm(ServerAccount a, S_ChatInfo.EventType deed, ServerEquip equip, S_ChatInfo.SubEventType_Equip from = 0)
    {
        if (deed == S_ChatInfo.EventType.eUpgradeEquip ? equip.Level < ServerTables.MaxEquipUpgradeLevel() : ServerTables.Value("EquipTable", equip.Index, 4) < AlarmGrade)
            return;
        JsonObject options = equip.WriteOptions(new JsonObject());
        options.Remove("ul");
        Alarm(a, deed, equip.Index, (int)from, 0, options);
    }

    /// <summary> The chapter whose reward is asked, before it is marked cleared. </summary>
    void CampaignAlarm(ServerAccount a)
    {
        // every chapter of CampaignTable cleared but this one
        if (ServerTables.Indices("CampaignTable").All(c => CampaignCleared(a, c) != (c == a.CampaignIndex)))
            Alarm(a, S_ChatInfo.EventType.eAllCampaign);
    }

    /// <summary> A chapter cleared, by the account's clear bits; an episode's own row (chapter 0) is no chapter to clear. </summary>
    static bool CampaignCleared(ServerAccount a, int index)
    {
        int difficulty, episode, chapter;
        ServerTables.Campaign(index, out difficulty, out episode, out chapter);
        int word = (difficulty - 1) * 20 + (episode - 1);
        return chapter == 0 || (word < a.CampaignClearBits.Count && (a.CampaignClearBits[word] & (1L << (chapter - 1))) != 0);
    }

    /// <summary> A level reached. </summary>
    void LevelAlarm(ServerAccount a, int level)
    {
        if (ServerTables.Row("PcLevelTable", level + 1) == null)
            Alarm(a, S_ChatInfo.EventType.eMaxLevel);
    }

    /// <summary> An abyss tower floor cleared: its difficulty's. </summary>
    void AbyssAlarm(ServerAccount a, int floor)
    {
        if (ServerTables.Row("AbyssTowerTable", floor + 1) == null)
            Alarm(a, S_ChatInfo.EventType.eAbyssTower, floor / 1000);
    }

    /// <summary> A hero tower reward. </summary>
    void HeroTowerAlarm(ServerAccount a, int item, int count)
    {
        if (item == (int)ItemIndexType.DIAMOND)
            Alarm(a, S_ChatInfo.EventType.eHeroTower, item, 0, count);
    }

    /// <summary> The deed, as SendEventPacket reads it (GameServer.Alarm adds who did it). </summary>
    void Alarm(ServerAccount a, S_ChatInfo.EventType deed, long index = 0, int sub = 0, int value = 0, JsonObject msg = null)
    {
        JsonObject alarm = new JsonObject { ["event"] = (int)deed, ["sub_event"] = sub, ["event_value"] = value, ["event_index"] = index };
        if (msg != null)
            alarm["msg"] = msg;
        mServer.Alarm(a.UserIndex, alarm);
    }
}
