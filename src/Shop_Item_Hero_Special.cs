using UnityEngine;
using System;

/// <summary>
/// Shop entry for the special-employment event, where hires open SpecialEmployEventUI instead of a
/// dialog.
/// </summary>
public class Shop_Item_Hero_Special : Shop_Item
{
#pragma warning disable 649
	[SerializeField] private UILabel		lbExplain;					// 설명

	[SerializeField] private UISprite		spHaveGoodsIcon;			// 보유 재화 아이콘
	[SerializeField] private UILabel		lbHaveGoodsValue;			// 보유 재화 값

	[SerializeField] private UILabel		lbSpecialCount;				// 스페셜 고용 카운트

	[SerializeField] private UILabel		lbRemainTime;				// 남은 시간

	[SerializeField] private GameObject		goNoEvent;					// 이벤트 정보가 등록되어 있지 않을때 활성화하는 객체
	[SerializeField] private GameObject		goEvent;					// 이벤트 정보가 등록되어 있을때 활성화하는 객체

	[SerializeField] private UITexture		texEventHero;				// 대표 영웅 - 영웅 이미지
	[SerializeField] private UISprite		spEventHeroStar;			// 대표 영웅 - 성급 별
	[SerializeField] private UILabel		lbHeroName;					// 대표 영웅 - 영웅 이름
	[SerializeField] private UILabel		lbHeroCount;				// 대표 영웅 - 영웅 숫자
#pragma warning restore 649

	/// <summary>
	/// A ten-hire costs nine single prices, so one hire is free; e.g. a price of 100 gives 900 for
	/// ten.
	/// </summary>
	public int GetTenCost
	{
		get { return GetOneCost * 9; }
	}

	public int GetOneCost
	{
		get { return (int)mCurrInfo.price_value; }
	}

	protected override void SetDetailInfo()
	{
		base.SetDetailInfo();

		SetBuyExtraCost(lbHaveGoodsValue, spHaveGoodsIcon);			// 보유 재화 설정
		SetExplain(lbExplain);										// 설명 설정

		SetSpecialEmploymentEvent();								// 특별 고용 이벤트 설정
	}
	
	// 특별 고용 이벤트 설정
	public void SetSpecialEmploymentEvent()
	{
		// Uses SEInfo, not SE_HEROIC_Info, so this entry follows a separate event and timer from
		// the heroic one.
		lbSpecialCount.text	= MessageManager.GetMessage(MessageID.eShop_SE_Count, new object[] { MonoSingleton<UserInfo>.Instance.SEInfo.EmploymentCount });

		lbRemainTime.text	= "--:--";
		bool t_IsSpecialEmployment	= MonoSingleton<UserInfo>.Instance.SEInfo.HeroIndex > 0;

		NGUITools.SetActive(goEvent,   t_IsSpecialEmployment);			// 이벤트 정보가 등록되어 있으면
		NGUITools.SetActive(goNoEvent, !t_IsSpecialEmployment);			// 이벤트 정보가 등록되어 있지 않으면

		MonoSingleton<TimeManager>.Instance.SetUpdateCallback(TimerType.SE_THUMBNAIL, 0, Update_Callback);
		if(t_IsSpecialEmployment == true)
		{
            CardInfo t_CardInfo = CardTable.GetCardInfo(MonoSingleton<UserInfo>.Instance.SEInfo.HeroIndex);	// 대표 영웅 정보 가져옴
			
			if (t_CardInfo != null)
			{
				// 대표 영웅 이미지 설정
				ImageManager.LoadImage(texEventHero, ImageManager.ImageType.Hero_Mini, t_CardInfo.image_name);
				// 대표 영웅 성급 설정
				Utility.SetCardStar(spEventHeroStar, t_CardInfo, 1);
				// 대표 영웅 이름 설정
				lbHeroName.text = t_CardInfo.GetName;
                // 대표 영웅 숫자 설정
                lbHeroCount.text = MessageManager.GetMessage(MessageID.eShop_AndSoOn, new object[] { MonoSingleton<UserInfo>.Instance.SEInfo.HeroCount - 1 });
			}
		}
	}

	public override void StopUpdateCallback()
	{
		if (MonoSingleton<TimeManager>.Instance.IsTimerExist(TimerType.SE_THUMBNAIL))
			MonoSingleton<TimeManager>.Instance.SetUpdateCallback(TimerType.SE_THUMBNAIL, 0, null);
	}

	void Update_Callback(int remain)
	{
		TimeSpan time = TimeSpan.FromSeconds(remain);
		lbRemainTime.text = string.Format(MessageManager.GetMessage(MessageID.eNormal_Remain_Hour_Min_Simple), 
										  (int)time.TotalHours, 
										  time.Minutes,
										  time.Seconds);
	}

	// 스페셜 고용 이벤트
	public void OnClick_SpecialEvent()
	{
		// Event hire info is fetched from the server first; the event window opens only when the
		// reply has no error, otherwise nothing happens.
		GetSpecialHireInfoPacket packet = new GetSpecialHireInfoPacket();
		MonoSingleton<NetworkManager>.Instance.Send(packet, (Packet recvPacket) =>
		{
			GetSpecialHireInfoPacket t_Packet = new GetSpecialHireInfoPacket(recvPacket);
			if (t_Packet.ErrorCode == 0)
			{
				SpecialEmployEventUI t_UI = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.SpecialEmployEventUI) as SpecialEmployEventUI;
				t_UI.SetUI(this);
			}
		});
	}

	/// <summary>
	/// Entry point for the event window; the ten flag must be set before Click_ShopItem runs the
	/// price check and message.
	/// </summary>
	public void Hire(bool isTen)
	{
		mIsSetBuy = isTen;
		Click_ShopItem();
	}

	public override void Repurchase()
	{
		base.Click_ShopItem();
	}

	/// <summary>
	/// Only the first currency is checked; price_type2 is not charged for this entry.
	/// </summary>
	protected override bool CheckHaveItem(ItemInfo mainItemInfo, ItemInfo subItemInfo)
	{
		int t_Price = mIsSetBuy == true ? GetTenCost : GetOneCost;

		if (mCurrInfo.price_type != 0)
		{
			if (MonoSingleton<UserInfo>.Instance.CheckItemCount(mCurrInfo.price_type, t_Price) == false)
			{
				string t_Msg = MessageManager.GetMessage(MessageID.eNotEnough_Goods_Index, new object[] { mainItemInfo.GetItemName });
                MonoSingleton<UIManager>.Instance.ShowNotice(t_Msg, 2f);
				return false;
			}
		}

		return true;
	}

	protected override string GetPurchaseMsg(ItemInfo mainItemInfo, ItemInfo subItemInfo)
	{
		int t_Price = mIsSetBuy == true ? GetTenCost : GetOneCost;
		int t_Count = mIsSetBuy == true ? 10 : 1;

		// Passes the total price and hire count, e.g. 900 and 10, or 100 and 1.
		string t_Msg = MessageManager.GetMessage(MessageID.eShop_Ask_TenHire, new object[] { t_Price, t_Count });
		return t_Msg;
	}

	protected override void PurchaseEnd()
	{
		SpecialEmployEventUI t_UI = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.SpecialEmployEventUI, false) as SpecialEmployEventUI;
		if (t_UI != null)
			t_UI.Update_EmploymentCount();
	}
}
