// Stand-in for the game server's store of what passes between players and the mail: an account's
// mailbox, its friends, the friend requests it has had, its likes and friendship with each friend,
// its buffs, the coupons it has used and the last level whose gift it was sent.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

public class ServerGift
{
    public long Uid;
    public S_GiftInfo.GiftType Type;
    public int EventType;               // S_GiftInfo.SendType: who sent it
    public long EventIndex;
    public int ItemIndex;
    public int Quantity;
    public string Message = string.Empty;
    public DateTime Expire;

    /// <summary> A gift as GetGiftBoxPacket reads it. </summary>
    public JsonObject ToJson()
    {
        return new JsonObject {
            ["gu"] = Uid, ["it"] = (int)Type, ["et"] = EventType, ["ei"] = EventIndex, ["ii"] = ItemIndex,
            ["iq"] = Quantity, ["m"] = Message, ["eta"] = (int)(Expire - DateTime.UtcNow).TotalSeconds,
        };
    }
}

public partial class ServerAccount
{
    public readonly List<ServerGift> Gifts = new List<ServerGift>();            // the mailbox
    public readonly List<long> Friends = new List<long>();                      // user indices
    public readonly List<long> Asks = new List<long>();                         // who asked to be friends
    public readonly Dictionary<long, int> Friendship = new Dictionary<long, int>();         // a friend's ally point
    public readonly Dictionary<long, DateTime> Likes = new Dictionary<long, DateTime>();    // when a friend was last liked
    public readonly Dictionary<int, DateTime> Buffs = new Dictionary<int, DateTime>();      // a buff's end
    public readonly Dictionary<int, int[]> BuffEvents = new Dictionary<int, int[]>();      // a buff a route found → its campaign event's type and index (the chapter, or the special campaign's episode)
    public readonly List<string> Coupons = new List<string>();                  // the codes used
    public int GiftedLevel = 1;         // the last level whose PcLevelTable gift was mailed (a new account's own level)
    public DateTime LastAct = DateTime.UtcNow;

    /// <summary> A gift put in the mailbox; its event type (S_GiftInfo.SendType) tells who sent it. </summary>
    public ServerGift Mail(S_GiftInfo.GiftType type, int eventType, long eventIndex, int itemIndex, int quantity, string message)
    {
        ServerGift gift = new ServerGift {
            Uid = NextUid++, Type = type, EventType = eventType, EventIndex = eventIndex, ItemIndex = itemIndex,
            Quantity = quantity, Message = message ?? string.Empty, Expire = DateTime.UtcNow.AddSeconds(ServerHandlers.MailSeconds),
        };
        Gifts.Add(gift);
        return gift;
    }

    /// <summary> A buff (CampaignBuffTable) from now for its duration, as the campaign's buff event or a gift gives it. </summary>
    public void AddBuff(int buffIndex)
    {
        Buffs[buffIndex] = DateTime.UtcNow.AddSeconds(ServerTables.BuffDuration(buffIndex));
    }

    /// <summary> The gifts not yet expired. </summary>
    public IEnumerable<ServerGift> Mailbox
    {
        get { return Gifts.Where(g => g.Expire > DateTime.UtcNow); }
    }

    /// <summary> The leader's card index, as friend lists and profiles show it. </summary>
    public int Leader
    {
        get { ServerCard card = GetCard(RepresentativeCard); return card == null ? 0 : card.Index; }
    }
}
