/*
 * Draws bingo rewards. The abstract base picks and sizes an icon from a BingoRewardinfo according
 * to gift type. Two subclasses fill it: one per bingo line, with a claim button, and one for the
 * full-page reward. Both keep the S_Event_Bingo they were given and show or hide parts according
 * to its clear and received state.
 */
using UnityEngine;

public abstract class Event_Bingo_Reward : MonoBehaviour
{
	// 공통부
	[SerializeField]
	private			UISprite						spIcon_Default;
	[SerializeField]
	private			UISprite						spIcon_EquipBox;
	[SerializeField]
	private			UISprite						spEquipType;


	// 참조용
	public			S_Event_Bingo					mEventInfo;

	// 라인 보상
	public			BingoRewardinfo					mRewardInfo;


	// 아이콘 설정
	public void Set_Icon()
	{
		// The default icon is shown first, and only gift type 5 swaps to the equipment-box icon.
		// Types 2, 3 and any unlisted type leave the sprite name unchanged, and so does a failed
		// table lookup.
		NGUITools.SetActive( this.spIcon_Default.gameObject, true );
		NGUITools.SetActive( this.spIcon_EquipBox.gameObject, false );


		switch( this.mRewardInfo.gift_type )
		{
		// Item
		case 1:
			ItemInfo itemInfo		= ItemTable.GetItemInfo( this.mRewardInfo.gift_index );
			if( null != itemInfo )
			{
				// Item index 1001 uses a fixed sprite instead of the item's own icon name.
				this.spIcon_Default.spriteName				= itemInfo.index == 1001 ? "icon_gold_x3" : itemInfo.icon_name;
			}
			break;

		// Dia
		case 2:
			break;

		// Buff 
		case 3:
			break;

		// Card
		case 4:
			CardInfo cardInfo		= CardTable.GetCardInfo( this.mRewardInfo.gift_index );
			if( null != cardInfo )
			{
				// Card sprites are built from the image name and grade; for example, image abc
				// with grade 3 gives img_abc_3_bg.
				this.spIcon_Default.spriteName				= string.Format("img_{0}_{1}_bg", cardInfo.image_name, cardInfo.grade);
			}
			break;

		// 랜덤박스(장비)
		case 5:
			NGUITools.SetActive( this.spIcon_Default.gameObject, false );
			NGUITools.SetActive( this.spIcon_EquipBox.gameObject, true );

			RandomBoxInfo randomBoxInfo					= RandomBoxTable.GetRandomBoxInfo( this.mRewardInfo.gift_index );
			if( null != randomBoxInfo )
			{
				this.spIcon_EquipBox.spriteName			= randomBoxInfo.icon_name;
				this.spEquipType.spriteName				= randomBoxInfo.GetEquipTypeName;
			}
			break;

		// 세트
		case 6:
			ItemSetInfo itemSetInfo						= ItemSetTable.GetItemSetInfo( this.mRewardInfo.gift_index );
			if( null != itemSetInfo )
			{
				this.spIcon_Default.spriteName = itemSetInfo.icon_name;
			}
			break;
		}

		// All three sprites are resized to their images whatever the gift type, including the
		// hidden ones.
		this.spIcon_Default.MakePixelPerfect();
		this.spIcon_EquipBox.MakePixelPerfect();
		this.spEquipType.MakePixelPerfect();
	}

	// Tooltip 출력
	public void Show_Tooltip(Transform tf)
	{
		this.mRewardInfo.Show_Tooltip( tf );
	}
}

public class Event_Bingo_Reward_Line : Event_Bingo_Reward
{
	[SerializeField]
	private			UILabel					lbAmount;				// 갯수
	[SerializeField]
	private			GameObject				spClearArrow;			// 미션클리어 화살표
	[SerializeField]
	private			GameObject				btnReceive;				// 받기 버튼
	[SerializeField]
	private			GameObject				spComplete;				// 미션 완료


	// Page안에있는 index(각각 개인 리워드 수령).
	private			int						mRewardIndex;


	// Event_Bingo_Reward_Line 보상 데이터 설정.
	public void SetReward(S_Event_Bingo eventinfo, int num)
	{
		this.mEventInfo			= eventinfo;
		this.mRewardInfo		= BingoRewardLineTable.GetLineReward( eventinfo.page, num );

		this.mRewardIndex		= 1 << num;

		this.Set_Icon();

		this.lbAmount.text		= string.Format( "x{0:n0}", this.mRewardInfo.gift_value );

		bool isOnClear			= eventinfo.isLineClear( num );

		// A line that isn't clear shows only its amount. A clear line whose bit is set in
		// reward_map shows the amount plus the complete mark. A clear line whose bit is unset
		// shows the receive button in place of the amount.
		NGUITools.SetActive( this.spClearArrow, isOnClear );
		NGUITools.SetActive( this.btnReceive, false );
		NGUITools.SetActive( this.spComplete, false );
		NGUITools.SetActive( this.lbAmount.gameObject, true );


		// 완성(버튼 활성화, 아님 비활성화)
		if( isOnClear )
		{
			// 이미 받았다.
			int					rewardMap			= 1 << num;

			bool				isOnRecv			= ( eventinfo.reward_map & rewardMap ) == rewardMap;

			if( isOnRecv ) 
			{
				NGUITools.SetActive( this.spComplete, true );
			}
			else
			{
				// 아직 받지 않았다.
				NGUITools.SetActive( this.btnReceive, true );
				NGUITools.SetActive( this.lbAmount.gameObject, false );
			}
		}
	}


	// Reward_Line 보상 수령.
	public void OnClick_Receive()
	{
		// Confirms first; a No answer sends nothing.
		string				message			= MessageManager.GetMessage( MessageID.eEvent_Get_Reward_Question, new object[]{ this.mRewardInfo.GetName(true) } );
		MonoSingleton<UIManager>.Instance.ShowDialog( message, delegate(bool isOK)
			{
				if( isOK == false )
				{
					return;
				}

				// The reply refreshes the whole bingo page through EventUI rather than this line
				// alone, so the other lines and the page reward update too.
				TryUserEventPacket packet = new TryUserEventPacket(S_EventListInfo.EventType.BINGO, 2, this.mRewardIndex);
				
				MonoSingleton<NetworkManager>.Instance.Send( packet, delegate(Packet recv_packet)
					{
						TryUserEventPacket					recv_eventpacket		= new TryUserEventPacket( recv_packet, S_EventListInfo.EventType.BINGO, this.mEventInfo );

						if( recv_eventpacket.ErrorCode == 0 && recv_eventpacket.Status == 0 )
						{
							EventUI scUI = MonoSingleton<UIManager>.Instance.GetUI( UI_ID.EventUI, false ) as EventUI;
							if( null != scUI )
							{
								scUI.SetEvent( S_EventListInfo.EventType.BINGO, this.mEventInfo );
							}
						}
					}
				);
			}, true
		);
	}
}

public class Event_Bingo_Reward_Page : Event_Bingo_Reward
{
	[SerializeField]
	private			UILabel			lbAllClearReward;	// 완성보상 갯수.


	// 보상 데이터 설정.
	public void SetReward(S_Event_Bingo eventinfo)
	{
		// The label is filled even when the object is then hidden; the icon is set only once
		// isAllRecv holds.
		this.mEventInfo				= eventinfo;
		this.mRewardInfo			= BingoRewardPageTable.GetPageReward( this.mEventInfo.page );

		this.lbAllClearReward.text	= MessageManager.GetMessage( MessageID.eEvent_Bingo_Page_Reward, new object[]{ this.mRewardInfo.GetName(false) } );

		NGUITools.SetActive( this.gameObject, this.mEventInfo.isAllRecv() );

		if(  this.mEventInfo.isAllRecv() == false )
		{
			return;
		}

		this.Set_Icon();
	}
}
