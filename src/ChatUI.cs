/*
 * Shows the chat window: a notice label, a channel number and a scrolling list of at most 100
 * messages held newest-first in a linked list of ChatSet entries, each owning one Chat_Item row.
 * AddChat routes incoming messages: notices and others' chats or broadcasts also go to the first
 * open of the simple chat, battle or abyss-tower views, own broadcasts may be deferred to
 * ChattingManager, and blocked users' chats are dropped. InsertChatItem recycles the oldest entry
 * once the list is full, then UpdateText re-lays every row and scrolls for the new one.
 * OnChatSubmit filters the text and sends it unless the send limit is reached.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;


public class ChatUI : UIBase 
{
	public class ChatSet
	{
		private	ChatUI	ChatUI;
		public S_ChatInfo	Info;
		public Chat_Item	Item;
	
		public ChatSet( ChatUI ui )
		{
			ChatUI = ui;
		}
	
		public void Update()
		{
			// The row object is created on first use only; a recycled ChatSet keeps its row and
			// just gets new Info.
			if( Item == null )
			{
				var go = UIInvert.AddChild( ChatUI.goRoot, ChatUI.prefChat );
				Item = go.GetComponent<Chat_Item>();
			}
			
			Item.SetItem ( Info, false );
		}
	}
	
	[SerializeField]
	private UIInput inputChat;
	[SerializeField]
	private UILabel lbNotice;
	[SerializeField]
	private UIScrollView scChatView;
	[SerializeField]
	private UIScrollBar barChatView;
	[SerializeField]
	private GameObject goRoot;
	[SerializeField]
	private GameObject prefChat;
	[SerializeField]
	private UILabel lbChannelNum;
	[SerializeField]
	private UIInput	inputChannel;
	
	private Transform mRootTrans;
	private Transform mChatViewTrans;
	
	private readonly int MAX_CHAT_COUNT = 100;
	private LinkedList<ChatSet>	mChatList = new LinkedList<ChatSet>();
	
	/// <summary>
	/// Scroll threshold for the view; UpdateText raises it by each new row's height.
	/// </summary>
	private float mBottomScrollPos = 513f;
	
	void Awake()
	{
		mRootTrans = goRoot.transform;
		mChatViewTrans = scChatView.transform;
	}

	public override void Open ()
	{
		base.Open ();

		inputChat.value = string.Empty;
		inputChat.defaultText = MessageManager.GetMessage (inputChat.label.messageID);

		UpdateNotice();
		UpdateText(false);
		
		scChatView.ResetPosition();
	}
	
	public void UpdateNotice()
	{
		var sb = new StringBuilder();
		for( int i=0; i<  ChattingManager.Instance.GetNoticeList.Count; i++ )		
		{
			// Notices are joined line by line, each prefixed with the channel-notice message.
			if( i > 0 )
				sb.AppendLine();
			
			sb.AppendFormat(
				"{0} {1}",
				MessageManager.GetMessage ( MessageID.eChannel_Notice ),
				ChattingManager.Instance.GetNoticeList[ i ]
				);
		}
		 
		lbNotice.text = sb.ToString();
	}
	
	/// <summary>
	/// Lays the rows out; only a new row (isNewRow) scrolls the view by its height.
	/// </summary>
	private void UpdateText(bool isNewRow)
	{
		int nextYPos = 0;		
		var curNode = mChatList.First;
		if( curNode == null )
			return;
		// Walks from newest to oldest, stacking rows upward: each row sits at the summed height of
		// itself and all newer rows, e.g. heights 40 and 60 put the newest at 40 and the next at
		// 100.
		while(true)
		{
			var	chat= curNode.Value;
			chat.Update();
			
			nextYPos+= chat.Item.GetHeight;
			chat.Item.transform.localPosition = Vector3.up*nextYPos;
			
			if( curNode == mChatList.Last )
				break;
			
			curNode = curNode.Next;
		}
		
		// Scrolling happens only while the view is below the threshold and either the list is not
		// full or the scrollbar is above 0.
		bool needScroll = mChatViewTrans.localPosition.y < mBottomScrollPos &&
										  (mChatList.Count < MAX_CHAT_COUNT || barChatView.value > 0f );
		if( needScroll && isNewRow )
		{
			// The root moves down by the new row's height, and the threshold moves up with it.
			float viewUpdate = mChatList.First.Value.Item.GetHeight;
			
			var pos = mRootTrans.localPosition;
			pos.y -= viewUpdate;
			mRootTrans.localPosition = pos;
			
			mBottomScrollPos += viewUpdate;
			
		}	
	}
	
	public void OnChatSubmit()
	{
		string text = FilterChatTable.GetFilterText( inputChat.value );
		inputChat.value = string.Empty;
		
		if( text.Length == 0 )
			return;
		
		// At 5 or more counted sends, a local alarm with the remaining block time is shown instead
		// of sending.
		if( ChattingManager.Instance.ChatLimitCount >= 5 )
		{
			var item = new S_ChatInfo();

			item.chat_type = S_ChatInfo.ChatType.eAlarm;
			int time = TimeManager.Instance.GetRemainingTime( TimerType.CHATTING_BLOCK, 0 );
			item.text = MessageManager.GetMessage(MessageID.eChatting_Alram_ContinousChat, time );
			AddChat( item );
		}
		else
		{
			var packet = new SendChatPacket( text );
			ChatNetworkManager.Instance.Send( packet, null );
			
			AchManager.Instance.Update_HeroChallenge( true, 5, AchievementEventType.eHC_5D_SEND_CHAT, 1 );
		}
	}

	public void AddChat (S_ChatInfo item)
	{
		if( S_ChatInfo.ChatType.eNotice == item.chat_type )
		{
			UIManager.Instance.ShowNotice(item.text,5);
			InsertChatItem(item);
			InsertSimpleChat(item);
		}
		else
		{
			if (S_ChatInfo.ChatType.eBroadCast == item.chat_type)
			{
				if ( item.user_uid == UserInfo.Instance.UserIndex )
				{
					// Own broadcasts are handed to ChattingManager while it reports a delay, and
					// are not shown now.
					if( ChattingManager.Instance.IsDelayMyBroadCast )
					{
						ChattingManager.Instance.DelayChat(item);
						return;
					}
				}
			}
			
			if( S_ChatInfo.ChatType.eChatting == item.chat_type )
			{
				if( UserInfo.Instance.BlockList.Contains(item.user_uid) ) return;
				
				// Own messages reset the last-chat record and, by the test below, are not passed
				// to the small views.
				if ( item.user_uid == UserInfo.Instance.UserIndex )
				{
					ChattingManager.Instance.LastChatItem = null;
					ChattingManager.Instance.LastChatTime = 0;
				}
			}
			
			if( ( S_ChatInfo.ChatType.eChatting == item.chat_type && item.user_uid != UserInfo.Instance.UserIndex )
				|| S_ChatInfo.ChatType.eBroadCast == item.chat_type )
			{
				ChattingManager.Instance.LastChatItem = item;
				ChattingManager.Instance.LastChatTime = TimeManager.RealTimeSinceStartUp;
	#region	user.InsertSimpleChat(item)
				InsertSimpleChat(item);			
	#endregion			
			}
			
			InsertChatItem(item);
		}
	}

	private void InsertSimpleChat(S_ChatInfo item)
	{
		if (UIManager.Instance.IsOpen(UI_ID.SimpleChatUI))
		{
			SimpleChatUI ui = UIManager.Instance.GetUI(UI_ID.SimpleChatUI, false) as SimpleChatUI;
			if (ui != null)
			{
				ui.AddChat(item);
			}
		}
		else if (UIManager.Instance.IsOpen(UI_ID.BattleUI))
		{
			BattleUI battle = UIManager.Instance.GetUI(UI_ID.BattleUI, false) as BattleUI;
			if (battle != null)
			{
				battle.GetBattleChat.AddChat(item);
			}
		}
		else if (UIManager.Instance.IsOpen(UI_ID.AbyssTowerUI))
		{
			AbyssTowerUI ui = UIManager.Instance.GetUI(UI_ID.AbyssTowerUI, false) as AbyssTowerUI;
			if (ui != null)
			{
				ui.GetBattleChat.AddChat(item);
			}
		}
	}

	private void InsertChatItem (S_ChatInfo info)
	{
		ChatSet chatItem = null;
		// When full, the oldest entry and its row are reused as the newest, so the row count stays
		// at 100.
		if( mChatList.Count >= MAX_CHAT_COUNT )
		{
			chatItem = mChatList.Last.Value;
			mChatList.RemoveLast();			
		}
		else
		{
			chatItem = new ChatSet(this);
		}
		
		chatItem.Info = info;
		mChatList.AddFirst( chatItem );
		UpdateText(true);	
	}
	
	public void OnChatChannelChange()
	{
		NGUITools.SetActive( inputChannel.gameObject, true );
		inputChannel.value = string.Empty;
		inputChannel.isSelected = true;
	}
	
	public void OnChannelSubmit()
	{
		int channelNum;
		// Non-numeric input changes nothing.
		if( !int.TryParse(inputChannel.value, out channelNum) )
			return;
		ChattingManager.Instance.ChangeChannel(channelNum);
	}
	
	public void EnterChannel( int iChannelNum )
	{
		var item = new S_ChatInfo();
		item.chat_type = S_ChatInfo.ChatType.eAlarm;
		// Joining adds a local alarm line and updates the channel label from the same number.
		item.text = string.Format( MessageManager.GetMessage(MessageID.eChannel_Join), iChannelNum );
		lbChannelNum.text = string.Format( MessageManager.GetMessage(MessageID.eChannel_Num), iChannelNum );
		AddChat(item);
	}
}
