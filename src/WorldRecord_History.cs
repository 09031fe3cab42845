/*
 * Lists past match results for a region and lets the player start a revenge battle. Update_UI
 * hides existing rows and asks the server for match results. On success, Update_History reuses
 * pooled rows or instantiates new ones, sorts them and resets the scroll view. Click_Revenge
 * fetches the opponent's defence deck, builds a new SelectOpponent from it and the history entry,
 * opens the battle-ready screen and closes the record screen.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorldRecord_History : MonoBehaviour {
	[SerializeField]
	private UIScrollView scrollView;
	[SerializeField]
	private UIGrid gridRoot;

	[SerializeField]
	private GameObject prefHistory;


	private RegionType mSelectRegion;
	/// <summary>
	/// Pool of rows. Rows are never destroyed, only hidden when the list is shorter.
	/// </summary>
	private List<WorldRecord_History_Item> mHistoryList = new List<WorldRecord_History_Item>();

	public void Update_UI(RegionType region)
	{
		mSelectRegion = region;

		// Rows are hidden before the request, so rows from an earlier region are not shown while
		// waiting.
		for(int i = 0 ; i < mHistoryList.Count ; ++i)
		{
			NGUITools.SetActive(mHistoryList[i].gameObject, false);
		}
		gridRoot.Reposition();
		scrollView.ResetPosition();

		GetWCMatchResultPacket result = new GetWCMatchResultPacket(region);
		MonoSingleton<NetworkManager>.Instance.Send(result, (Packet packet) =>
		{
			GetWCMatchResultPacket recv = new GetWCMatchResultPacket(packet, region);
			if(recv.ErrorCode == 0)
				Update_History();
		});
	}

	private void Update_History()
	{
		List<S_WorldConquest.HistoryData> recordData = MonoSingleton<UserInfo>.Instance.WCInfo.GetHistoryList(mSelectRegion);

		WorldRecord_History_Item item = null;
		int i = 0;
		for(i = 0 ; i < recordData.Count ; ++i)
		{
			S_WorldConquest.HistoryData temp = recordData[i];

			if(i >= mHistoryList.Count)
			{
				GameObject go = UIInvert.AddChild(gridRoot.gameObject, prefHistory);
				item = go.GetComponent<WorldRecord_History_Item>();
				mHistoryList.Add(item);
			}
			else
			{
				item = mHistoryList[i];
			}
			NGUITools.SetActive(item.gameObject, true);
			item.Set_History(temp, Click_Revenge);

			// Each row is named after its pass_time, which the Numeric_LowHigh grid sort below
			// orders by.
			item.gameObject.name = temp.pass_time.ToString();
		}
		
		// Continues from the count of filled rows and hides the rest, so 3 records with 5 pooled
		// rows hides rows 3 and 4.
		for(; i < mHistoryList.Count ; ++i)
		{
			NGUITools.SetActive(mHistoryList[i].gameObject, false);
		}
		
		gridRoot.sorting = UIGrid.Sorting.Numeric_LowHigh;
		gridRoot.Reposition();
		scrollView.ResetPosition();
	}

	/// <summary> 복수하기 버튼 클릭 </summary>
	private void Click_Revenge(S_WorldConquest.HistoryData data)
	{
		// 월드정벌 세팅
		GetWCDefendDeckPacket deckP = new GetWCDefendDeckPacket(mSelectRegion, data.opponent_uid);
		MonoSingleton<NetworkManager>.Instance.Send(deckP, (Packet packet)=>
		{
			GetWCDefendDeckPacket p = new GetWCDefendDeckPacket(packet, false);
			if(p.ErrorCode == 0)
			{
				// A fresh OpponentData replaces the previous selection, and fields not set here
				// keep their defaults.
				MonoSingleton<UserInfo>.Instance.WCInfo.SelectOpponent = new S_WorldConquest.OpponentData();
				MonoSingleton<UserInfo>.Instance.WCInfo.SelectOpponent.cards = p.CardIndex;
				MonoSingleton<UserInfo>.Instance.WCInfo.SelectOpponent.card_level = p.CardLevel;
				MonoSingleton<UserInfo>.Instance.WCInfo.SelectOpponent.break_limit = p.BreakLimitLevel;
				MonoSingleton<UserInfo>.Instance.WCInfo.SelectOpponent.point = data.point;
				MonoSingleton<UserInfo>.Instance.WCInfo.SelectOpponent.uid = data.opponent_uid;
				MonoSingleton<UserInfo>.Instance.WCInfo.SelectOpponent.user_level = data.level;
				MonoSingleton<UserInfo>.Instance.WCInfo.SelectOpponent.user_name = data.nick;

				WorldBattleReadyUI wbReadyUI = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.WorldBattleReadyUI, UI_ID.WorldRecordUI) as WorldBattleReadyUI;
				// -1 as the position marks the opponent as SelectOpponent rather than a list
				// entry. WorldBattleReady_Deck.SetDeck reads any negative value that way.
				wbReadyUI.Set_OpenType(mSelectRegion, -1, data.match_uid);

				MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.WorldRecordUI, false);
			}
		});
	}
}
