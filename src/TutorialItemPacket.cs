/// <summary>
/// Requests a tutorial reward of a given type and adds what the server grants to user info. The
/// response dispatches on the type echoed in the reply: a hero or gift hero becomes a new card, an
/// equip request builds equipment from the whole reply, and both scroll types set an item count. On
/// error the tutorial stops and its UI closes after the message is shown. GiftHeroIndex is filled
/// only by the gift hero reply.
/// </summary>
public class TutorialItemPacket : Packet
{
    public int GiftHeroIndex;

    public TutorialItemPacket(TutorialRequestType type)
    {
        AddValue("type", (int)type);
        PacketID = PacketType.Req_Receive_Tutorial_Item;
        ResID = PacketType.Res_Receive_Tutorial_Item;
    }

    public TutorialItemPacket(Packet packet) : base(packet.DataByte, packet.PacketID, false)
    {
        ErrorCode = GetValueToInt("error", true);
        if (ErrorCode == 0)
        {
            var type = (TutorialRequestType)GetValueToInt("type");
            switch (type)
            {
                case TutorialRequestType.Request_Hero: SetStuffCard(); break;
                case TutorialRequestType.Request_Equip: SetEquipItem(); break;
                case TutorialRequestType.Request_EmployScroll:
                case TutorialRequestType.Request_Luxury_EmployScroll: SetGachaItem(); break;
                case TutorialRequestType.Request_Gift_Hero: SetGiftHero(); break;
                // Unlisted types leave user info unchanged.
                default: break;
            }
        }
        else
        {
            ShowErrorMessage(null);
            MonoSingleton<TutorialManager>.Instance.IsTutorialPlaying = false;
            MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.TutorialUI, true);
        }
    }

    private void SetStuffCard()
    {
        var card = new UserCardInfo();
        var ci = GetValueToLong("cui");
        var index = GetValueToInt("ci");
        card.CreateNewCard(ci, index);
        MonoSingleton<UserInfo>.Instance.AddCard(card, false, false);
    }

    private void SetEquipItem()
    {
        var e = new S_EquipInfo();
        // CreateEquip reads from this packet itself rather than from a nested JSON object.
        e.CreateEquip(this);
        MonoSingleton<UserInfo>.Instance.AddEquip(e, false);
    }

    private void SetGachaItem()
    {
        var ii = GetValueToInt("ii");
        var iq = GetValueToInt("iq");
        MonoSingleton<UserInfo>.Instance.SetItemCount(true, ii, iq);
    }

    private void SetGiftHero()
    {
        GiftHeroIndex = GetValueToInt("ci");
        var ci = GetValueToLong("cui");
        var card = new UserCardInfo();
        card.CreateNewCard(ci, GiftHeroIndex);
        MonoSingleton<UserInfo>.Instance.AddCard(card, false, false);
    }
}
