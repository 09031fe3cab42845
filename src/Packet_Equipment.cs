/*
 * Handles paged equipment lists and equipment sales. GetEquipListPacket adds each page's items to
 * UserInfo or OtherUserInfo and, on the last page of the user's own list, runs the equipment
 * achievement checks. SellEquipPacket replaces the gold total with the server's value.
 */
using UnityEngine;
using Boomlagoon.JSON;

// 유저 장비 정보 가져오기
public class GetEquipListPacket : Packet {
	public bool IsEOF { get; private set;}

	public GetEquipListPacket( long user_index, int gno, int type, int page) {
		AddValue( EPACKET.user_index, user_index);
		AddValue( EPACKET.gno, (long)gno);

		AddValue( EPACKET.type, (long)type);
		AddValue( EPACKET.page, (long)page);
		
		PacketID = PacketType.Req_Get_User_Equipments;
		ResID = PacketType.Res_Get_User_Equipments;
	}
	
	/// <summary>
	/// isMyTeam picks the store that receives the items, and isLoading picks ResetApp as the error
	/// callback.
	/// </summary>
	public GetEquipListPacket( Packet packet, bool isMyTeam, bool isLoading = false) : base( packet.DataByte, packet.PacketID, false)
	{
		ErrorCode = GetValueToInt( EPACKET.error, true);
		if( ErrorCode == 0)
		{
			JSONArray jItemArray = GetJSONArray( EPACKET.equipments, true);
			for( int i = 0; i < jItemArray.Length; ++i)
			{
				JSONObject jObj = jItemArray[i].Obj;

				S_EquipInfo equipData = new S_EquipInfo();
				equipData.CreateEquip( jObj, 0);

				// Entries whose equipInfo is still null after CreateEquip are skipped, so they are
				// added to neither store.
				if( equipData.equipInfo == null)
					continue;
				if( isMyTeam)
				{
					MonoSingleton<UserInfo>.Instance.AddEquip( equipData, false);
				}
				else
				{
					MonoSingleton<OtherUserInfo>.Instance.AddEquip( equipData);
				}
			}

			// eof marks the last page. The achievement checks run only then, and only for the
			// user's own list.
			IsEOF = GetValueToBool( EPACKET.eof, true);
			// 장비 가져오기가 끝났으면.
			if( IsEOF && isMyTeam)
			{
				// 있는 장비로 작했는지 체크
				MonoSingleton<AchManager>.Instance.Check_HaveEquip( false);

				// 장착한 장비로 착용했는지 체크
				MonoSingleton<AchManager>.Instance.Check_WearEquip( false);
			}
		}
		else
		{
			// 첫 진입(로딩)시에 에러나는 경우 리셋으로 가버린다.
			if( isLoading)
				ShowErrorMessage( MonoSingleton<GameManager>.Instance.ResetApp);
			else
				ShowErrorMessage();
		}
	}
}

// 장비 판매하기
public class SellEquipPacket : Packet {
	public SellEquipPacket( long euid, int ei, int ul) {
		AddValue( EPACKET.euid, euid);
		AddValue( EPACKET.ei, (long)ei);
		AddValue( EPACKET.ul, (long)ul);

		PacketID = PacketType.Req_Sell_Equipment;
		ResID = PacketType.Res_Sell_Equipment;
	}

	public SellEquipPacket( Packet packet) : base( packet.DataByte, packet.PacketID, false)
	{
		ErrorCode = GetValueToInt( EPACKET.error, true);
		if( ErrorCode == 0)
		{
			// Gold is set to the server's total_gold, while TopUI is moved by the gained amount
			// get_gold.
			int get_gold = GetValueToInt( EPACKET.get_gold, true);
			int total_gold = GetValueToInt( EPACKET.total_gold, true);
			// 돈 정보 갱신
			MonoSingleton<UserInfo>.Instance.Gold = total_gold;

			// 상단 화폐표시 갱신
			TopUI topUI = MonoSingleton<UIManager>.Instance.GetUI( UI_ID.TopUI) as TopUI;
			topUI.ValueChange( ItemIndexType.GOLD, get_gold);
		}
	}
}
