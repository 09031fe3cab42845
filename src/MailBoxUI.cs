using UnityEngine;
using System.Collections.Generic;

public class MailBoxUI : UIBase
{
	#region UI
	[SerializeField] private UILabel lbPage = null;								/// 현재 탭의 페이지

	[SerializeField] private GameObject goNoItem = null;						/// 수령할 선물이 없을때 표시
	[SerializeField] private GameObject goItemParent = null;					/// 선물상자 리스트 부모 오브젝트
	[SerializeField] private GameObject[] goTabOn = null;						/// 탭 on 표시
	[SerializeField] private GameObject[] goNew = null;							/// 새로운 선물 표시
	#endregion

	private int nCurrPage = 1;													/// 현재 페이지
	private int nMaxPage = 1;													/// 현재 탭의 최대 페이지	
	private MailBox_Item[] ItemList;											/// 선물상자 리스트

	private int nGiftCount = 0;													/// 현재 탭의 아이템 갯수
	private bool isMaxCount = false;											/// 선물상자 최대 갯수 체크(100개)

	private bool mIsLevelUp = false;											/// 유저 레벨업 체크
	[System.NonSerialized]
	public bool IsAllRecv = false;												/// 모두 수령
	private MailAllRecvUI mAllRecvUI = null;									/// 모두 수령 팝업창
	private int mAllRecvFP = 0;													/// 모두 수령으로 받아오는 FP량
	private List<S_GiftInfo> mAllRecvList = new List<S_GiftInfo>();				/// 모두 수령 리스트

	private int mTab = 0;

	public override void Create()
	{
		base.Create();

		ItemList = goItemParent.GetComponentsInChildren<MailBox_Item>(true);
	}

	public override void Open()
	{
		base.Open();

		NGUITools.SetActive(goNoItem, false);
		NGUITools.SetActive(goItemParent, false);

		// 해당 탭에 내용물이 있는경우 해당 탭으로 지정
		if (MonoSingleton<UserInfo>.Instance.GiftList.Count > 0)
			mTab = 1;
		else if (MonoSingleton<UserInfo>.Instance.GiftFPList.Count > 0)
			mTab = 0;
		else
			mTab = 1;

		// 새로운 선물함 타이틀 업데이트
		NGUITools.SetActive(goNew[0], MonoSingleton<UserInfo>.Instance.GiftFPList.Count > 0);
		NGUITools.SetActive(goNew[1], MonoSingleton<UserInfo>.Instance.GiftList.Count > 0);

		// 출력
		Update_Tab();
		Update_Page(true);

		// 최대 갯수 유무 체크
		isMaxCount = (nGiftCount >= 100);

		Update_UI();
	}

	// 탭 업데이트
	private void Update_Tab()
	{
		// Friend
		NGUITools.SetActive(goTabOn[0], mTab == 0);

		// Gift
		NGUITools.SetActive(goTabOn[1], mTab == 1);
	}

	// 페이지 업데이트
	private void Update_Page(bool isReset)
	{
		// 시간이 지난 우편물은 클라에서 지운다
		Check_RemoveItem();
		
		// 현재 탭에 수령 우편물 갯수
		nGiftCount = (mTab == 0 ? MonoSingleton<UserInfo>.Instance.GiftFPList.Count : MonoSingleton<UserInfo>.Instance.GiftList.Count);

		// 최대 페이지
		nMaxPage = nGiftCount / 4;
		// Rounds the page count up, with at least one page when empty: 0 gifts gives 1 page, 8
		// gives 2, 9 gives 3.
		if (nGiftCount == 0 || (nGiftCount % 4) != 0)
			++nMaxPage;

		// 현재 페이지
		if (isReset)
		{
			nCurrPage = 1;
		}
		else
		{
			// Clamps the page after removals, for example from page 3 back to 2 when the last gift
			// on page 3 is claimed.
			if (nCurrPage > nMaxPage)
				nCurrPage = nMaxPage;
		}

		// 타이틀 업데이트
		lbPage.text = string.Format("{0}/{1}", nCurrPage, nMaxPage);
	}

	/// 시간이 지난 우편물은 클라에서 보이지 않도록 한다
	private void Check_RemoveItem()
	{
		System.DateTime serverTime = Utility.GetTime();
		List<S_GiftInfo> giftList = (mTab == 0 ? MonoSingleton<UserInfo>.Instance.GiftFPList : MonoSingleton<UserInfo>.Instance.GiftList);
		// Removes expired gifts from the shared UserInfo list itself, not just from the view. Only
		// the current tab's list is pruned.
		giftList.RemoveAll(x => { return serverTime >= x.expire_time; });
	}

	// 선물상자 리스트 업데이트
	private void Update_UI()
	{
		List<S_GiftInfo> giftList = (mTab == 1 ? MonoSingleton<UserInfo>.Instance.GiftList : MonoSingleton<UserInfo>.Instance.GiftFPList);
	
		// 받을 선물이 아무것도 없는경우
		if (giftList.Count == 0)
		{
			NGUITools.SetActive(goItemParent, false);
			NGUITools.SetActive(goNoItem, true);
			return;
		}

		NGUITools.SetActive(goItemParent, true);
		NGUITools.SetActive(goNoItem, false);

		// Each page shows four gifts: page 3 starts at index 8. Item slots beyond the list end are
		// hidden.
		int startIndex = (nCurrPage - 1) * 4;
		for (int i = 0; i < ItemList.Length; ++i)
		{
			// 여기에 들어온 리스트는 활성화
			if (giftList.Count > startIndex + i)
			{
				NGUITools.SetActive(ItemList[i].gameObject, true);
				S_GiftInfo giftInfo = giftList[startIndex + i];
				ItemList[i].Set_Item(giftInfo, Callback_TakeGift);
			}
			// 리스트를 벗어나는것은 비활성화
			else
			{
				NGUITools.SetActive(ItemList[i].gameObject, false);
			}
		}
	}

	// ========================================================
	#region :: 좌측 상단
	// ========================================================
	// 친구에게 받은 선물 버튼
	public void Click_Friend()
	{
		if (mTab == 0)
			return;

		mTab = 0;
		Update_Tab();
		Update_Page(true);
		Update_UI();
	}

	// 선물상자 버튼
	public void Click_Gift()
	{
		if (mTab == 1)
			return;

		mTab = 1;
		Update_Tab();
		Update_Page(true);
		Update_UI();
	}
	#endregion

	// ========================================================
	#region :: 하단 페이징 처리
	// ========================================================
	public void Click_Next()
	{
		if (nCurrPage == nMaxPage)
			return;

		nCurrPage++;
		Update_Page(false);
		Update_UI();
	}

	public void Click_Prev()
	{
		if (nCurrPage == 1)
			return;

		nCurrPage--;
		Update_Page(false);
		Update_UI();
	}

	public void Click_End()
	{
		if (nCurrPage == nMaxPage)
			return;

		nCurrPage = nMaxPage;
		Update_Page(false);
		Update_UI();
	}

	public void Click_First()
	{
		if (nCurrPage == 1)
			return;

		nCurrPage = 1;
		Update_Page(false);
		Update_UI();
	}

	// 모두 수령
	public void Click_AllRecv()
	{
		// nGiftCount belongs to the tab last counted by Update_Page.
		if (nGiftCount == 0)
			return;

		MonoSingleton<UIManager>.Instance.ShowDialog(MessageID.eMailBox_Warning_All_Recv, sel =>
			{
				if (sel)
				{
					IsAllRecv = true;
					mIsLevelUp = false;

					// 기존 모두 수령 리스트 초기화
					mAllRecvList = new List<S_GiftInfo>(mTab == 1 ? MonoSingleton<UserInfo>.Instance.GiftList : MonoSingleton<UserInfo>.Instance.GiftFPList);

					// Gift
					if (mTab == 1)
					{
						mAllRecvUI = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.MailAllRecvUI) as MailAllRecvUI;
						/// 모두 수령하기 프로세스 시작
						Process_AllRecv(true);
					}
					// Friend
					else
					{
						// 모두 받기 시 ANR 또는 화면 멈춤 현상 방지를 위해 안내 없이 터치 무시
						MonoSingleton<UIManager>.Instance.Lock("[AllRecvFP]");

						// 모두 수령으로 받는 FP 초기화
						mAllRecvFP = 0;

						/// Friend는 갯수로 잡는다.
						int nFP = 0;
						for (int i=0; i < mAllRecvList.Count; ++i)
							nFP += mAllRecvList[i].item_quantity;

						// Warns when the sum of all friend gifts would push FP past MAX_FP.
						// Confirming still claims everything.
						if (MonoSingleton<UserInfo>.Instance.FP + nFP > GameInfoTable.MAX_FP)
						{
							MonoSingleton<UIManager>.Instance.ShowDialog(MessageManager.GetMessage(MessageID.eMailBox_Warning_FP_MAX), Process_AllRecv, isTwoBtn:true);
						}
						else
						{
							Process_AllRecv(true);
						}
					}
				}
			}, true);
	}

	// 모두 수령 프로세스
	private void Process_AllRecv(bool isOK)
	{
		// 보강판 에디터 리뉴얼로 인해 FP 초과 수령시 취소버튼 누른 부분 처리!
	    if (isOK == false)
        {
         	// FP Tab Lock UI 삭제
            MonoSingleton<UIManager>.Instance.UnLock("[AllRecvFP]"); 
            return;
        }

		// 진행 종료
		if (IsAllRecv == false || mAllRecvList.Count == 0)
		{
			IsAllRecv = false;
			if (mTab == 1)
			{
				// 모두 수령 결과창 종료
				mAllRecvUI.OnClick_CancelAllRecv();
			}
			else
			{
				MonoSingleton<UIManager>.Instance.UnLock("[AllRecvFP]");
				MonoSingleton<UIManager>.Instance.ShowNotice(MessageManager.GetMessage(MessageID.eMail_RecvAll_FP_End, new object[] { mAllRecvFP }), 2f);
			}

			// Runs after the whole batch so that a capped list is fetched again only once, and the
			// page resets to the first one.
			TakeMore(true);

			if (mIsLevelUp)
			{
				MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.UserLevelUpUI);
			}

			return;
		}

		/// 위에서 체크하기 때문에 문제는 없지만 한 번 더체크. 무한 수령하기 목록 중, 조건에 해당하는 것만 수령하도록.
		bool isEquip = true;
		// Always works on the head of the snapshot. Each path removes it before recursing, so the
		// list shrinks by one per step and the loop ends.
		S_GiftInfo sGift = mAllRecvList[0];

		// Hero gifts with full hero slots, equipment gifts with full equipment slots, and every
		// random box or gift card are skipped during claim-all. Those need a per-item popup or
		// check.
		if (sGift.gift_type == S_GiftInfo.GiftType.HERO && MonoSingleton<UserInfo>.Instance.CardList.Count >= MonoSingleton<UserInfo>.Instance.CardSlot)
		{
			isEquip = false;
		}

		int nCurrEquipSlot = MonoSingleton<UserInfo>.Instance.EquipList.Count;
		if (isEquip && sGift.gift_type == S_GiftInfo.GiftType.EQUIP && nCurrEquipSlot >= MonoSingleton<UserInfo>.Instance.EquipSlot)
		{
			isEquip = false;
		}

		if (isEquip && (sGift.gift_type == S_GiftInfo.GiftType.RANDOM_BOX || sGift.gift_type == S_GiftInfo.GiftType.GIFT_CARD))
		{
			isEquip = false;
		}

		// 장비 착용 하면 안되는 경우
		if (isEquip == false)
		{
            mAllRecvList.RemoveAt(0);
			Process_AllRecv(true);
			return;
		}

		// Gift
		if (mTab == 1)
		{
			mAllRecvUI.IsWaitRecv = true;
		}

		// 패킷
		TakeGiftPacket req = new TakeGiftPacket(sGift);
		MonoSingleton<NetworkManager>.Instance.Send(req, packet =>
			{
				if (mTab == 1)
				{
					mAllRecvUI.IsWaitRecv = false;
				}

				// Removed before the result is checked, so a failed claim is dropped from the
				// batch rather than retried forever.
				mAllRecvList.RemoveAt(0);

				TakeGiftPacket packetRes = new TakeGiftPacket(packet, sGift, true);
				if (packetRes.ErrorCode == 0 && packetRes.StatusCode == 0)
				{
					// Called with IsAllRecv still true, so this callback does not start its own
					// TakeMore for each gift.
					Callback_TakeGift(sGift);

					if (packetRes.IsLevelUp)
						mIsLevelUp = true;

					if (mTab == 1)
					{
						mAllRecvUI.AddRecvItem(sGift);
					}
					else
					{
						mAllRecvFP += sGift.item_quantity;
					}
				}

				Process_AllRecv(true);
			});
	}

	/// 수령 완료 콜백
	private void Callback_TakeGift(S_GiftInfo sGiftInfo)
	{
		List<S_GiftInfo> giftList = (mTab == 1 ? MonoSingleton<UserInfo>.Instance.GiftList : MonoSingleton<UserInfo>.Instance.GiftFPList);
		// Matches by uid, so every entry with this id leaves the current tab's list.
		giftList.RemoveAll(x => { return x.uid == sGiftInfo.uid; });

		// 페이지 갱신
		Update_Page(false);
		Update_UI();

		// 새로운 선물함 타이틀 업데이트
		NGUITools.SetActive(goNew[0], MonoSingleton<UserInfo>.Instance.GiftFPList.Count > 0);
		NGUITools.SetActive(goNew[1], MonoSingleton<UserInfo>.Instance.GiftList.Count > 0);

		// AllRecv시 Gift카운트는 선물상자 사이드UI에서 처리한다.
		// 이유는 MailBoxUI의 리스트카운트는 100개씩 표시하기때문에 100개가 넘어가는 경우에는
		// MailBoxUI에서 100이하로 내려가더라도 사이드UI는 달려있기 때문에 업데이트 처리를 한다.
		if (MonoSingleton<UserInfo>.Instance.GiftList.Count == 0 && MonoSingleton<UserInfo>.Instance.GiftFPList.Count == 0)
		{
			MainUI ui = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.MainUI, false) as MainUI;
			ui.GetSideUI.Hide_New();
		}

		if (IsAllRecv == false)
		{
			TakeMore(false);
		}
	}

	/// 선물상자 수령 최대치일 경우 추가로 받을 수 있는지 체크
	private void TakeMore(bool isReset)
	{
		// 선물상자 100개 달린거 아니면 체크 안함
		if (isMaxCount == false)
			return;

		// Cleared before the request so that repeated calls send only one refresh. It is set again
		// from the new count once the list returns.
		isMaxCount = false;

		// 패킷
		GetGiftBoxPacket req = new GetGiftBoxPacket();
		MonoSingleton<NetworkManager>.Instance.Send(req, result =>
		{
			GetGiftBoxPacket packet = new GetGiftBoxPacket(result);
			if (packet.ErrorCode == 0)
			{
				if (MonoSingleton<UserInfo>.Instance.GiftList.Count > 0 || MonoSingleton<UserInfo>.Instance.GiftFPList.Count > 0)
				{
					// 새로운 선물 타이틀
					MainUI mainUI = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.MainUI, false) as MainUI;
					mainUI.GetSideUI.Update_UI();
				}

				// 페이지 갱신
				Update_Page(isReset);
				Update_UI();

				// 최대 갯수 유무 체크
				isMaxCount = (nGiftCount >= 100);
			}
		});
	}
	#endregion
}
