using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Another player's heroes and equipment, loaded for a visit or a battle against them.
/// </summary>
public class OtherUserInfo : MonoSingleton<OtherUserInfo>
{
	public long		UserIndex;
	public int		GameDB;
	public string	NickName;
	public int		Level;
	public Dictionary<long, UserCardInfo> CardList = new Dictionary<long, UserCardInfo>();
	public List<long> BaseDeck = new List<long>();

	public void AddCard(UserCardInfo card)
	{
		CardList[card.UniqueIndex] = card;
	}

	public UserCardInfo GetCard(long uid)
	{
		UserCardInfo card;
		CardList.TryGetValue(uid, out card);
		return card;
	}

	/// <summary> Only worn equipment matters: it goes on its card </summary>
	public void AddEquip(S_EquipInfo equip)
	{
		UserCardInfo card = GetCard(equip.equipCard);
		if (card == null)
			return;
		card.WearEquipList.Add(equip);
		card.SetTotalStatus();
	}

	/// <summary> Loads the user's heroes and equipment, then opens the visit screen </summary>
	public void Visit_OtherUser(long user_index, int gno, string nick, int level)
	{
		UserIndex = user_index;
		GameDB = gno;
		NickName = nick;
		Level = level;
		CardList.Clear();
		BaseDeck.Clear();
		Req_Cards(1);
	}

	private void Req_Cards(int page)
	{
		GetCardListPacket packet = new GetCardListPacket(UserIndex, GameDB, false, page);
		MonoSingleton<NetworkManager>.Instance.Send(packet, (Packet result) =>
		{
			GetCardListPacket recv = new GetCardListPacket(result, GetCardListPacket.GetType.OTHER);
			if (recv.ErrorCode != 0)
				return;
			if (recv.IsEOF)
				Req_Equips(1);
			else
				Req_Cards(page + 1);
		});
	}

	private void Req_Equips(int page)
	{
		GetEquipListPacket packet = new GetEquipListPacket(UserIndex, GameDB, 0, page);
		MonoSingleton<NetworkManager>.Instance.Send(packet, (Packet result) =>
		{
			GetEquipListPacket recv = new GetEquipListPacket(result, false);
			if (recv.ErrorCode != 0)
				return;
			if (recv.IsEOF)
				MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.OtherUserUI, UI_ID.None);
			else
				Req_Equips(page + 1);
		});
	}
}
