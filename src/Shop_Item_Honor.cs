/*
 * Drives a shop entry with a per-period purchase limit. SetDetailInfo draws the owned currency,
 * the countdown and the description, and turns on the sold-out overlay. SetTime sets
 * mMaxRemainTime to the length of the period from purchase_limit_type, so Update_Callback can fill
 * the bar with remaining over maximum. The SHOP_ITEM_INIT timer is keyed by the entry index, and
 * callbacks are attached and removed through TimeManager.
 */
using UnityEngine;
using System;

public class Shop_Item_Honor : Shop_Item
{
#pragma warning disable 649
	[SerializeField] private UILabel			lbExplain;				// 설명

	[SerializeField] private UIProgressBar		barRemainTime;			// 남은 시간 프로그레스바
	[SerializeField] private UILabel			lbRemainTime;			// 남은 시간

	[SerializeField] private UISprite			spHaveGoodsIcon;		// 보유 재화 아이콘
	[SerializeField] private UILabel			lbHaveGoodsValue;		// 보유 재화 값

	[SerializeField] private GameObject			goSoldOut;				// 구입 가능 수량 소진시 활성화 하는 오브젝트
#pragma warning restore 649
	// private
	private int mMaxRemainTime;	// 최대 남은 시간

	protected override void SetDetailInfo()
	{
		base.SetDetailInfo();

		SetBuyExtraCost(lbHaveGoodsValue, spHaveGoodsIcon);		// 보유 재화 설정
		SetTime();
		SetExplain(lbExplain);									// 설명 설정
		SetBuyState();
	}

	/// <summary>
	/// Works out the full period length in seconds; the callback is attached only if a
	/// SHOP_ITEM_INIT timer already exists for this index.
	/// </summary>
	void SetTime()
	{
		DateTime currTime	= Utility.GetTime();

		switch (mCurrInfo.purchase_limit_type)
		{
		case ShopInfo.SalesType.MONTH:
			{
				int daysInMonth = DateTime.DaysInMonth(currTime.Year, currTime.Month);
				// Uses the current month from Utility.GetTime, so a 30-day month gives 30 ×
				// SecondInDay and February gives 28 or 29 days.
				mMaxRemainTime	= daysInMonth * Utility.SecondInDay;
			}
			break;
		case ShopInfo.SalesType.WEEK:
			{
				mMaxRemainTime = Utility.SecondInWeek;
			}
			break;
		case ShopInfo.SalesType.DAY:
			{
				mMaxRemainTime = Utility.SecondInDay;
			}
			break;
		case ShopInfo.SalesType.WEEK_x2:
			{
				mMaxRemainTime = Utility.SecondInWeek * 2;
			}
			break;
		}

		// 남은 시간 돌도록 설정
		if (MonoSingleton<TimeManager>.Instance.IsTimerExist(TimerType.SHOP_ITEM_INIT, (long)mCurrInfo.index))
			MonoSingleton<TimeManager>.Instance.SetUpdateCallback(TimerType.SHOP_ITEM_INIT, mCurrInfo.index, Update_Callback);
	}

	void SetBuyState()
	{
		// The entry is sold out once purchases reach the limit, for example 3 bought of 3.
		bool isSoldOut	= mBoughtCount >= mCurrInfo.purchase_limit_value;

		NGUITools.SetActive(goSoldOut, isSoldOut);
	}

	/// <summary>
	/// Takes the remaining time supplied by the caller as the new maximum, so the bar restarts
	/// full. The callback is attached without the existence check SetTime uses.
	/// </summary>
	public override void ResetBuyTime(int remainTime)
	{
		mMaxRemainTime = remainTime;

		// 남은 시간 돌도록 설정
		MonoSingleton<TimeManager>.Instance.SetUpdateCallback(TimerType.SHOP_ITEM_INIT, mCurrInfo.index, Update_Callback);
	}

	public override void StopUpdateCallback()
	{
		if (MonoSingleton<TimeManager>.Instance.IsTimerExist(TimerType.SHOP_ITEM_INIT, (long)mCurrInfo.index))
			MonoSingleton<TimeManager>.Instance.SetUpdateCallback(TimerType.SHOP_ITEM_INIT, mCurrInfo.index, null);
	}

	void Update_Callback(int remain)
	{
		string	t_Str = string.Empty;
		TimeSpan time = TimeSpan.FromSeconds(remain);

		// Month and week limits show days, hours and minutes; any other type, including DAY, shows
		// hours, minutes and seconds. Both formats also show the bought count and the limit.
		switch (mCurrInfo.purchase_limit_type)
		{
		case ShopInfo.SalesType.MONTH:
		case ShopInfo.SalesType.WEEK:
		case ShopInfo.SalesType.WEEK_x2:
			{
				t_Str = string.Format(MessageManager.GetMessage(MessageID.eShop_RemainTime_Day), 
									  time.Days,
									  time.Hours,
									  time.Minutes,
									  mBoughtCount,
									  mCurrInfo.purchase_limit_value);
			}
			break;
		default:
			{
				t_Str = string.Format(MessageManager.GetMessage(MessageID.eShop_RemainTime_Hour), 
									  time.Hours,
									  time.Minutes,
									  time.Seconds,
									  mBoughtCount,
									  mCurrInfo.purchase_limit_value);
			}
			break;
		}

		lbRemainTime.text = t_Str;
		// The bar shows the fraction left, for example 43200 of 86400 seconds gives 0.5.
		barRemainTime.value = (float)remain / mMaxRemainTime;
	}

	public override void Update_HaveItemCount()
	{
		// Shows price_type2 when it is set, otherwise price_type, and moves the icon left of the
		// centred count by half its width plus 4.
		int t_PriceType = mCurrInfo.price_type2 == 0 ? mCurrInfo.price_type : mCurrInfo.price_type2;
		int t_Price		= MonoSingleton<UserInfo>.Instance.GetItemCount(t_PriceType);

		lbHaveGoodsValue.text = Utility.InsertComma(t_Price);

		// 물건 1개 가격 아이콘 위치 변경
		float t_Distance = (lbHaveGoodsValue.printedSize.x * 0.5f) + 4f;
		spHaveGoodsIcon.transform.localPosition = UIInvert.VectorLeft * t_Distance;
	}

	protected override void PurchaseEnd()
	{
		// Only refreshes the shop's owned-currency display when the ShopUI is found.
		ShopUI t_ShopUI = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.ShopUI, false) as ShopUI;
		if (t_ShopUI != null)
			t_ShopUI.Update_HaveItemCount();
	}
}
