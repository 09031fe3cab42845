// Stand-in for the game server's mail and what passes between players: the mailbox (its gifts
// taken one by one), the level-up gifts of PcLevelTable sent there, a shop entry sent to another
// player as a gift (one of the gifts its purchases gave), friends (requests, accepting, likes that mail friendship points, kicking,
// recommending, searching, profiles), buffs, coupon codes and linking another sign-in to the
// account. A request from one account reaches the other through the accounts the server keeps.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

public partial class ServerHandlers
{
    // The stand-in's amounts, which no table of the client holds: how long a gift waits in the
    // mailbox, a like's cooldown (the client counts 22 hours too), the friendship points a like
    // mails and the ally point it adds, how many users a recommendation lists, and the coupon
    // codes it knows with the item and count each mails (a status past CouponStatus's is the
    // client's plain refusal).
    public const int MailSeconds = 7 * 24 * 3600;
    const int LikeSeconds = 79200, LikeFP = 10, LikeAllyPoint = 1, RecommendCount = 10, CouponUnknown = 3;
    static readonly Dictionary<string, int[]> CouponRewards = new Dictionary<string, int[]> {
        { "WELCOME", new[] { (int)ItemIndexType.DIAMOND, 100 } },
        { "GOLDRUSH", new[] { (int)ItemIndexType.GOLD, 5000 } },
    };

    void AddSocialHandlers()
    {
        mTable[PacketType.Req_Check_New] = CheckNew;
        mTable[PacketType.Req_Check_New_1Hour] = (s, req, res) => res["gb"] = s.Account.Mailbox.Any();
        mTable[PacketType.Req_Get_GiftBox] = (s, req, res) => { MailLevelGifts(s.Account); res["gifts"] = new JsonArray(s.Account.Mailbox.Select(g => (JsonNode)g.ToJson()).ToArray()); };
        mTable[PacketType.Req_Take_Gift] = TakeGift;
        mTable[PacketType.Req_Request_Levelup_Reward] = (s, req, res) => { JsonArray opened = new JsonArray(); MailLevelGifts(s.Account, opened); res["items"] = opened; };
        mTable[PacketType.Req_Send_Present] = SendPresent;
        mTable[PacketType.Req_Get_Alliance_List] = AllianceList;
        mTable[PacketType.Req_Ask_Alliance] = AskAlliance;
        mTable[PacketType.Req_Accept_Alliance] = AcceptAlliance;
        mTable[PacketType.Req_Like_Alliance] = LikeOne;
        mTable[PacketType.Req_Like_All_Alliance] = LikeAll;
        mTable[PacketType.Req_Kick_Alliance] = KickAlliance;
        mTable[PacketType.Req_Get_Recommend_User] = Recommend;
        mTable[PacketType.Req_Search_User] = SearchUser;
        mTable[PacketType.Req_Get_User_Profile] = Profile;
        mTable[PacketType.Req_Request_Coupon_Reward] = Coupon;
        mTable[PacketType.Req_Change_Login_Method] = ChangeLoginMethod;
    }

    /// <summary> A user by index, or null. </summary>
    ServerAccount User(long userIndex)
    {
        return mAccounts.Values.FirstOrDefault(a => a.UserIndex == userIndex);
    }

    /// <summary>
    /// The goods, the mailbox and friend request flags, whether an empire conquest stage runs (the
    /// menu's mark), and the buffs still running.
    /// </summary>
    void CheckNew(ServerSession s, JsonObject req, JsonObject res)
    {
        ServerAccount a = s.Account;
        a.AddGoods(res);
        a.LastAct = DateTime.UtcNow;
        MailLevelGifts(a);
        res["gb"] = a.Mailbox.Any();
        res["f"] = a.Asks.Count > 0;
        res["e"] = mECBattles.Any(Running);
        foreach (int ended in a.Buffs.Where(b => b.Value <= DateTime.UtcNow).Select(b => b.Key).ToList())
            a.Buffs.Remove(ended);
        res["buff"] = new JsonArray(a.Buffs.Select(b => (JsonNode)new JsonObject { ["bi"] = b.Key, ["rs"] = (int)(b.Value - DateTime.UtcNow).TotalSeconds }).ToArray());
    }

    /// <summary> Each level reached since the last: its PcLevelTable gift (an item, a buff or a hero) by mail, or its box opened. </summary>
    void MailLevelGifts(ServerAccount a, JsonArray opened = null)
    {
        while (a.GiftedLevel < a.Level)
        {
            int[] gift = ServerTables.LevelGift(a.GiftedLevel + 1);
            if ((PcLevelInfo.GiftType)gift[0] == PcLevelInfo.GiftType.RANDOM_BOX)
            {
                // a box of equipment (RandomBoxTable) is opened by the level-up's reward, which shows
                // its piece: it waits for that request, and the piece joins the account's equipment
                if (opened == null)
                    return;
                List<int> equips = ServerTables.BoxEquips(ServerTables.Row("RandomBoxTable", gift[1]));
                opened.Add(a.AddEquip(equips[mRandom.Next(equips.Count)]).Write(new JsonObject { ["l"] = ++a.GiftedLevel }));
                continue;
            }
            a.GiftedLevel++;
            LevelAlarm(a, a.GiftedLevel);
            S_GiftInfo.GiftType type;
            switch ((PcLevelInfo.GiftType)gift[0])
            {
                case PcLevelInfo.GiftType.ITEM: type = S_GiftInfo.GiftType.ITEM; break;
                case PcLevelInfo.GiftType.BUFF: type = S_GiftInfo.GiftType.BUFF; break;
                case PcLevelInfo.GiftType.HERO: type = S_GiftInfo.GiftType.HERO; break;
                default: continue;
            }
            a.Mail(type, (int)S_GiftInfo.SendType.User_LevelUp, a.GiftedLevel, gift[1], gift[2], null);
        }
    }

    /// <summary>
    /// A gift taken from the mailbox: an item (exp raises the level; friendship points stop at
    /// max_fp, as the mailbox warns), a hero, a buff, equipment (to the bag), a box of equipment
    /// (RandomBoxTable's box type 2: one of its equipment to the bag), or a letter (taking it
    /// deletes it). Status 1 for a gift no longer there, 2 for one this stand-in does not hand out
    /// (another box, the black market).
    /// </summary>
    void TakeGift(ServerSession s, JsonObject req, JsonObject res)
    {
        ServerAccount a = s.Account;
        ServerGift gift = a.Mailbox.FirstOrDefault(g => g.Uid == (long)req["gu"]);
        if (gift == null)
        {
            res["status"] = 1;
            return;
        }
        res["git"] = (int)gift.Type;
        res["gii"] = gift.ItemIndex;
        switch (gift.Type)
        {
            case S_GiftInfo.GiftType.ITEM:
                res["giq"] = gift.Quantity;
                if (gift.ItemIndex == (int)ItemIndexType.EXP)
                {
                    a.AddExp(gift.Quantity);
                    res["ul"] = a.Level;
                    res["tiq"] = a.Exp;
                }
                else if (gift.ItemIndex == (int)ItemIndexType.FRIENDSHIP_POINT)
                {
                    a.AllyPoint = Math.Min(a.AllyPoint + gift.Quantity, Math.Max(ServerTables.GameInfo("max_fp"), a.AllyPoint));
                    res["tiq"] = a.AllyPoint;
                }
                else
                {
                    a.Item(gift.ItemIndex) += gift.Quantity;
                    res["tiq"] = a.Item(gift.ItemIndex);
                }
                break;
            case S_GiftInfo.GiftType.HERO:
                res["cu"] = a.AddCard(gift.ItemIndex).Uid;
                break;
            case S_GiftInfo.GiftType.BUFF:
                a.AddBuff(gift.ItemIndex);
                break;
            case S_GiftInfo.GiftType.EQUIP:
                a.AddEquip(gift.ItemIndex).Write(res);
                break;
            case S_GiftInfo.GiftType.RANDOM_BOX when ServerTables.Value("RandomBoxTable", gift.ItemIndex, 4) == (int)RandomBoxInfo.BoxType.EQUIP:
                List<int> equips = ServerTables.BoxEquips(ServerTables.Row("RandomBoxTable", gift.ItemIndex));
                a.AddEquip(equips[mRandom.Next(equips.Count)]).Write(res);
                break;
            case S_GiftInfo.GiftType.GIFT_CARD:
                break;
            default:
                res["status"] = 2;
                return;
        }
        a.Gifts.Remove(gift);
    }

    /// <summary>
    /// A shop entry (ShopTable: product type, index and value) sent to another player for one of
    /// the sender's gifts of it: it arrives by mail from the sender, with the letter, if any, as a
    /// gift card of that entry. Error 1 for no gift of it left or no such player.
    /// </summary>
    void SendPresent(ServerSession s, JsonObject req, JsonObject res)
    {
        ServerAccount to = User((long)req["rui"]);
        int shopIndex = (int)req["sii"];
        string[] row = ServerTables.Row("ShopTable", shopIndex);
        if (to == null || row == null || s.Account.GiftCounts.GetValueOrDefault(shopIndex) == 0)
        {
            res["error"] = 1;
            return;
        }
        if (--s.Account.GiftCounts[shopIndex] == 0)
            s.Account.GiftCounts.Remove(shopIndex);
        int product = int.Parse(row[5]), value = int.Parse(row[6]);
        S_GiftInfo.GiftType type = S_GiftInfo.GiftType.ITEM;
        switch ((ProductType)int.Parse(row[4]))
        {
            case ProductType.HERO:
                List<int> heroes = ServerTables.Heroes();
                type = S_GiftInfo.GiftType.HERO;
                product = heroes[mRandom.Next(heroes.Count)];
                value = 1;
                break;
            case ProductType.SPECIFIC_HERO: type = S_GiftInfo.GiftType.HERO; break;
            case ProductType.BUFF: type = S_GiftInfo.GiftType.BUFF; break;
            case ProductType.RANDOMBOX: type = S_GiftInfo.GiftType.RANDOM_BOX; break;
            case ProductType.EQUIP: type = S_GiftInfo.GiftType.EQUIP; break;
        }
        to.Mail(type, (int)S_GiftInfo.SendType.Gift_Item, shopIndex, product, value, s.Account.Nick);
        if (req.ContainsKey("m"))
            to.Mail(S_GiftInfo.GiftType.GIFT_CARD, (int)ReceiveEventType.ADD_GIFT_CARD, shopIndex, 0, 0, s.Account.Nick + "," + (string)req["m"]);
    }

    /// <summary> A friend, a request or a user as the friend list replies read them. </summary>
    JsonObject Ally(ServerAccount a, ServerAccount f, string pointKey)
    {
        DateTime liked;
        int likeRemain = a.Likes.TryGetValue(f.UserIndex, out liked) ? (int)Math.Ceiling((liked.AddSeconds(LikeSeconds) - DateTime.UtcNow).TotalMinutes) : 0;
        return new JsonObject {
            ["frnd_index"] = f.UserIndex, ["frnd_nick"] = f.Nick, ["frnd_level"] = f.Level, ["frnd_gno"] = 1,
            [pointKey] = a.Friendship.GetValueOrDefault(f.UserIndex), ["leader"] = f.Leader,
            ["last_act_minute"] = (int)(DateTime.UtcNow - f.LastAct).TotalMinutes, ["like_remain_minute"] = Math.Max(0, likeRemain),
        };
    }

    /// <summary> status 0: the friends; 1: the users this account asked; 2: the users who asked it. </summary>
    void AllianceList(ServerSession s, JsonObject req, JsonObject res)
    {
        ServerAccount a = s.Account;
        IEnumerable<ServerAccount> users;
        switch ((int)req["status"])
        {
            case 0: users = a.Friends.Select(User); break;
            case 1: users = Accounts.Where(u => u.Asks.Contains(a.UserIndex)); break;
            default: users = a.Asks.Select(User); break;
        }
        res["alliances"] = new JsonArray(users.Where(u => u != null).Select(u => (JsonNode)Ally(a, u, "ally_point")).ToArray());
    }

    /// <summary>
    /// A friend request that reaches the other user. Status 6 for a friend already, 2 for a
    /// request already made, 1 when the other's friends are full, 5 when this account's are.
    /// </summary>
    void AskAlliance(ServerSession s, JsonObject req, JsonObject res)
    {
        ServerAccount a = s.Account, f = User((long)req["frnd_index"]);
        int max = ServerTables.GameInfo("max_friend_num");
        if (a.Friends.Contains(f.UserIndex))
            res["status"] = 6;
        else if (f.Asks.Contains(a.UserIndex))
            res["status"] = 2;
        else if (f.Friends.Count >= max)
            res["status"] = 1;
        else if (a.Friends.Count >= max)
            res["status"] = 5;
        else
            f.Asks.Add(a.UserIndex);
    }

    /// <summary>
    /// A request answered: accepted, both become friends. Status 3 for a request no longer there,
    /// 1 when the asker's friends are full, 2 when this account's are.
    /// </summary>
    void AcceptAlliance(ServerSession s, JsonObject req, JsonObject res)
    {
        ServerAccount a = s.Account, f = User((long)req["frnd_index"]);
        int max = ServerTables.GameInfo("max_friend_num");
        if (!a.Asks.Remove(f.UserIndex))
        {
            res["status"] = 3;
            return;
        }
        if ((long)req["accept"] != 1)
            return;
        if (f.Friends.Count >= max || a.Friends.Count >= max)
        {
            res["status"] = f.Friends.Count >= max ? 1 : 2;
            return;
        }
        a.Friends.Add(f.UserIndex);
        f.Friends.Add(a.UserIndex);
        f.Asks.Remove(a.UserIndex);
        foreach (KeyValuePair<string, JsonNode> pair in Ally(a, f, "like_points"))
            res[pair.Key] = pair.Value.DeepClone();
    }

    /// <summary>
    /// A like: the friend's mailbox gets friendship points from this account, this account gets
    /// send_fp_get_point (up to max_fp) and both gain an ally point. Status (err) 1 for a user who
    /// is no friend, 2 for a friend liked within the cooldown.
    /// </summary>
    int Like(ServerAccount a, long friendIndex, out int gained)
    {
        gained = 0;
        ServerAccount f = User(friendIndex);
        DateTime liked;
        if (f == null || !a.Friends.Contains(friendIndex))
            return 1;
        if (a.Likes.TryGetValue(friendIndex, out liked) && liked.AddSeconds(LikeSeconds) > DateTime.UtcNow)
            return 2;
        a.Likes[friendIndex] = DateTime.UtcNow;
        // friendship points come from no S_GiftInfo.SendType: event type 0, the message names the friend
        f.Mail(S_GiftInfo.GiftType.ITEM, 0, a.UserIndex, (int)ItemIndexType.FRIENDSHIP_POINT, LikeFP, a.Nick);
        gained = Math.Min(ServerTables.GameInfo("send_fp_get_point"), Math.Max(0, ServerTables.GameInfo("max_fp") - a.AllyPoint));
        a.AllyPoint += gained;
        a.Friendship[friendIndex] = a.Friendship.GetValueOrDefault(friendIndex) + LikeAllyPoint;
        f.Friendship[a.UserIndex] = f.Friendship.GetValueOrDefault(a.UserIndex) + LikeAllyPoint;
        return 0;
    }

    void LikeOne(ServerSession s, JsonObject req, JsonObject res)
    {
        long friendIndex = (long)req["frnd_index"];
        int gained;
        res["status"] = Like(s.Account, friendIndex, out gained);
        res["glp"] = gained;
        res["tap"] = s.Account.Friendship.GetValueOrDefault(friendIndex);
        res["tlp"] = s.Account.AllyPoint;
    }

    void LikeAll(ServerSession s, JsonObject req, JsonObject res)
    {
        int total = 0;
        JsonArray errors = new JsonArray();
        foreach (JsonNode ui in (JsonArray)req["frui"])
        {
            int gained, err = Like(s.Account, (long)ui, out gained);
            total += gained;
            if (err != 0)
                errors.Add(new JsonObject { ["ui"] = (long)ui, ["err"] = err });
        }
        res["glp"] = total;
        res["tlp"] = s.Account.AllyPoint;
        res["gap"] = LikeAllyPoint;
        res["err_list"] = errors;
    }

    /// <summary> A friend removed on both sides; status 2 for a user who was no friend. </summary>
    void KickAlliance(ServerSession s, JsonObject req, JsonObject res)
    {
        long friendIndex = (long)req["frnd_index"];
        if (!s.Account.Friends.Remove(friendIndex))
        {
            res["status"] = 2;
            return;
        }
        User(friendIndex)?.Friends.Remove(s.Account.UserIndex);
    }

    /// <summary> Users with a name who are neither this account, its friends nor asked by it. </summary>
    void Recommend(ServerSession s, JsonObject req, JsonObject res)
    {
        ServerAccount a = s.Account;
        res["users"] = new JsonArray(Accounts
            .Where(u => u.Nick != null && u != a && !a.Friends.Contains(u.UserIndex) && !u.Asks.Contains(a.UserIndex))
            .Take(RecommendCount)
            .Select(u => (JsonNode)new JsonObject { ["frnd_index"] = u.UserIndex, ["gno"] = 1, ["frnd_nick"] = u.Nick, ["leader"] = u.Leader, ["frnd_level"] = u.Level })
            .ToArray());
    }

    /// <summary> A user by nickname; status 1 for none. </summary>
    void SearchUser(ServerSession s, JsonObject req, JsonObject res)
    {
        ServerAccount u = mAccounts.Values.FirstOrDefault(a => string.Equals(a.Nick, (string)req["user_nick"], StringComparison.OrdinalIgnoreCase));
        if (u == null)
        {
            res["status"] = 1;
            return;
        }
        res["frnd_index"] = u.UserIndex;
        res["frnd_gno"] = 1;
        res["frnd_nick"] = u.Nick;
        res["frnd_level"] = u.Level;
        res["leader_card_index"] = u.Leader;
    }

    /// <summary> A user's name, level, leader and VIP level, and its grade in each world conquest region it fought in this season. </summary>
    void Profile(ServerSession s, JsonObject req, JsonObject res)
    {
        ServerAccount u = User((long)req["ui"]);
        res["nick"] = u.Nick;
        res["ul"] = u.Level;
        res["rci"] = u.Leader;
        res["vl"] = u.VipLevel;
        res["winfo"] = new JsonArray(u.WCRegions.Where(r => r.Value.Win + r.Value.Lose > 0)
            .Select(r => (JsonNode)new JsonObject { ["r"] = r.Key, ["grade"] = r.Value.Grade }).ToArray());
    }

    /// <summary> A known code's reward by mail, once an account; status 1 for a code used, CouponUnknown for any other. </summary>
    void Coupon(ServerSession s, JsonObject req, JsonObject res)
    {
        string code = ((string)req["cs"]).Trim().ToUpperInvariant();
        int[] reward;
        if (!CouponRewards.TryGetValue(code, out reward))
            res["status"] = CouponUnknown;
        else if (s.Account.Coupons.Contains(code))
            res["status"] = (int)CouponStatus.USED_COUPON;
        else
        {
            s.Account.Coupons.Add(code);
            s.Account.Mail(S_GiftInfo.GiftType.ITEM, (int)S_GiftInfo.SendType.Gift_Coupon, 0, reward[0], reward[1], null);
        }
    }

    /// <summary>
    /// Another sign-in (cc 1 Google, 2 Naver, 3 Facebook) linked to this account, so that signing
    /// in with it reaches this account; status 1 when it is linked to another account, unless forced.
    /// </summary>
    void ChangeLoginMethod(ServerSession s, JsonObject req, JsonObject res)
    {
        int cc = (int)req["cc"];
        string key = cc == 1 ? "google:" + (string)req["token"] : cc == 2 ? "naver:" + (string)req["token"] : "facebook:" + (string)req["player_id"];
        ServerAccount linked;
        if (mAccounts.TryGetValue(key, out linked) && linked != s.Account && (int)req["force"] == 0)
        {
            res["status"] = 1;
            return;
        }
        mAccounts[key] = s.Account;
    }
}
