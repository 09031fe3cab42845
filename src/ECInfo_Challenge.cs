/*
 * Shows the challenge panel for one stage and sends the challenge request to the server. SetUI
 * must run first. It stores the stage and the callback, fills two reward slots, locks the stage
 * unless it may be opened, and picks ticket or cash payment. A click asks for confirmation. After
 * a yes, the response handler builds an empire-conquest record and hands it to the callback. It
 * then refreshes the area view and starts a timer for that record.
 */
using UnityEngine;

public class ECInfo_Challenge : MonoBehaviour
{
	[SerializeField] private ECInfo_Challenge_Reward[]	scRewardData	= null;

	[SerializeField] private GameObject	goTicket	= null;
	[SerializeField] private GameObject	goCash		= null;
	[SerializeField] private UILabel	lbCost		= null;
	[SerializeField] private GameObject	goLock		= null;

	ECStageInfo						mStageInfo	= null;
	int 							mOpenCashPrice	= 0;
	bool							mIsTicket	= true;

	System.Action<S_EmpireConquestInfo> mChallengeCallback	= null;


	public void SetUI(ECStageInfo stageInfo, System.Action<S_EmpireConquestInfo> callback)
	{
		mChallengeCallback = callback;
		mStageInfo = stageInfo;

		scRewardData[0].SetReward(stageInfo.reward_index[0], true);
		scRewardData[1].SetReward(stageInfo.reward_index[1], false);

		scRewardData[0].SetGetReward = MonoSingleton<UserInfo>.Instance.ECInfo.IsClear(stageInfo.index);

		// Stage 1 is always open; any later stage opens once the stage one index below it is
		// cleared, e.g. stage 10 needs stage 9 cleared.
		bool isOpen = (stageInfo.index == 1 || MonoSingleton<UserInfo>.Instance.ECInfo.IsClear(stageInfo.index - 1));
		NGUITools.SetActive(goLock, !isOpen);

		// With at least one ticket, the challenge costs one ticket. Otherwise the cash price comes
		// from the cash count and the stage's area, and it is kept for the click and the response.
		mIsTicket = (MonoSingleton<UserInfo>.Instance.ECInfo.TicketCount > 0);

		if (mIsTicket)
		{
			NGUITools.SetActive(goTicket, true);
			NGUITools.SetActive(goCash, false);
			lbCost.text = "-" + 1;
		}
		else
		{
			NGUITools.SetActive(goTicket, false);
			NGUITools.SetActive(goCash, true);
			mOpenCashPrice = ECOpenPriceTable.GetECOpenPrice(MonoSingleton<UserInfo>.Instance.ECInfo.CashCount, stageInfo.area);
			lbCost.text = "-" + mOpenCashPrice;
		}
	}

	public void OnClick_Challenge()
	{
		if (mIsTicket)
		{
			MonoSingleton<UIManager>.Instance.ShowDialog(MessageID.eEC_AskChallenge_Ticket, ChallengeCallback);
		}
		else
		{
			// The balance is checked before any dialog, so a short balance shows only a notice.
			if (MonoSingleton<UserInfo>.Instance.Cash < mOpenCashPrice)
			{
				MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eNotEnough_Cash, 2.0f);
				return;
			}

			string message = MessageManager.GetMessage(MessageID.eEC_AskChallenge_Cash, new object[]{ mOpenCashPrice });
			MonoSingleton<UIManager>.Instance.ShowDialog(message, ChallengeCallback);
		}
	}

	private void ChallengeCallback(bool ok)
	{
		if (ok)
		{
			// The second argument is true for a cash challenge.
			OpenECPacket send_packet = new OpenECPacket(mStageInfo.index, !mIsTicket);
			MonoSingleton<NetworkManager>.Instance.Send(send_packet, (Packet packet) => {
				// The amount passed into the response packet is 1 for a ticket or the stored cash
				// price.
				int openAmount = mIsTicket ? 1 : mOpenCashPrice;
				OpenECPacket recv_packet = new OpenECPacket(packet, mStageInfo.index, openAmount, !mIsTicket);
				if (recv_packet.ErrorCode == 0)
				{
					// A nonzero status with no error closes the season view instead of recording a
					// stage.
					if (recv_packet.Status == 0)
					{
						MonoSingleton<UserInfo>.Instance.ECInfo.MyStage = mStageInfo.index;

						S_EmpireConquestInfo newEC = new S_EmpireConquestInfo();
							newEC.duid = recv_packet.DUID;
							newEC.stage = mStageInfo.index;

						newEC.owner_uid = MonoSingleton<UserInfo>.Instance.UserIndex;
						newEC.owner_gno = MonoSingleton<UserInfo>.Instance.GameDB;
						newEC.owner_nick = MonoSingleton<UserInfo>.Instance.NickName;

						if (mChallengeCallback != null)
							mChallengeCallback(newEC);

						EmpireConquestUI rootUI = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.EmpireConquestUI, false) as EmpireConquestUI;
						if (rootUI != null)
							rootUI.Update_CurrentArea();

						// The timer length is 3600 seconds minus the packet's pause time, e.g. a
						// pause time of 600 leaves 3000.
						MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.EMPIRECONQUEST, newEC.duid, 3600L - packet.PauseTime);
					}
					else
					{
						EmpireConquestUI rootUI = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.EmpireConquestUI, false) as EmpireConquestUI;
						if (rootUI != null)
							rootUI.SeasonClose();
					}
				}
			});
		}
	}
}
