/*
 * Drives a mileage shop entry that has a purchase limit and one of two countdowns. SetDetailInfo
 * draws the owned currency, the timer and the description, and shows the sold-out overlay. SetTime
 * takes the maximum time from the shop data and attaches a callback for a SHOP_ITEM_INIT timer,
 * or, if none exists, for a SHOP_ITEM_EXPIRE timer keyed by the entry index. The two callbacks
 * format the text differently and fill the bar against different denominators.
 */
using UnityEngine;
using System;

public class Shop_Item_Mileage : Shop_Item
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
	/// The INIT timer takes priority. The EXPIRE callback is attached only when no INIT timer
	/// exists for this index, and if neither exists nothing updates the label.
	/// </summary>
	void SetTime()
	{
		mMaxRemainTime	= mCurrInfo.MaxRemainTime;		// 최대 남은 시간 가져옴

		// 남은 시간 돌도록 설정
		if (MonoSingleton<TimeManager>.Instance.IsTimerExist(TimerType.SHOP_ITEM_INIT, (long)mCurrInfo.index))
			MonoSingleton<TimeManager>.Instance.SetUpdateCallback(TimerType.SHOP_ITEM_INIT, mCurrInfo.index, Update_Callback_InitType);
		else if (MonoSingleton<TimeManager>.Instance.IsTimerExist(TimerType.SHOP_ITEM_EXPIRE, (long)mCurrInfo.index))
			MonoSingleton<TimeManager>.Instance.SetUpdateCallback(TimerType.SHOP_ITEM_EXPIRE, mCurrInfo.index, Update_Callback_ExpireType);
	}

	void SetBuyState()
	{
		// The entry is sold out once mBoughtCount reaches purchase_limit_value, for example 5 of
		// 5.
		bool isSoldOut	= mBoughtCount >= mCurrInfo.purchase_limit_value;

		NGUITools.SetActive(goSoldOut, isSoldOut);
	}

	/// <summary>
	/// Hides the sold-out overlay, then calls SetTime so the callback is attached again to
	/// whichever timer now exists.
	/// </summary>
	public override void ResetBuyTime(int remainTime)
	{
		mMaxRemainTime = remainTime;

		// 구입 가능 수량 초과일 수도 있으니 비활성화 하고 새로 받은 타임으로 다시 체크
		NGUITools.SetActive(goSoldOut, false);

		// 최대 남은 시간을 재설정했으니 다시 타이머 설정함
		SetTime();
	}

	public override void StopUpdateCallback()
	{
		// Both timer types are checked separately, so the callback is cleared from whichever one
		// is registered.
		if (MonoSingleton<TimeManager>.Instance.IsTimerExist(TimerType.SHOP_ITEM_INIT, (long)mCurrInfo.index))
			MonoSingleton<TimeManager>.Instance.SetUpdateCallback(TimerType.SHOP_ITEM_INIT, mCurrInfo.index, null);
		if (MonoSingleton<TimeManager>.Instance.IsTimerExist(TimerType.SHOP_ITEM_EXPIRE, (long)mCurrInfo.index))
			MonoSingleton<TimeManager>.Instance.SetUpdateCallback(TimerType.SHOP_ITEM_EXPIRE, mCurrInfo.index, null);
	}

	/// <summary>
	/// Month and week limits use the day format; all other types use hours, minutes and seconds.
	/// The bar is measured against mMaxRemainTime.
	/// </summary>
	void Update_Callback_InitType(int remain)
	{
		string	t_Str = string.Empty;
		TimeSpan time = TimeSpan.FromSeconds(remain);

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
		// For example, 302400 left of a 604800-second week fills half the bar.
		barRemainTime.value = (float)remain / mMaxRemainTime;
	}

	/// <summary>
	/// Always uses the day format whatever the limit type, and fills the bar against
	/// UserInfo.MileageShopTime instead of mMaxRemainTime.
	/// </summary>
	void Update_Callback_ExpireType(int remain)
	{
		TimeSpan time = TimeSpan.FromSeconds(remain);

		// Passes the values as GetMessage arguments rather than through string.Format; the field
		// order matches the INIT day format.
		string t_Str = MessageManager.GetMessage(MessageID.eShop_RemainTime_Day, new object[]{
							 time.Days,
							 time.Hours,
							 time.Minutes,
							 mBoughtCount,
							 mCurrInfo.purchase_limit_value});

		lbRemainTime.text = t_Str;
		barRemainTime.value = (float)remain / MonoSingleton<UserInfo>.Instance.MileageShopTime;
	}

	public override void Update_HaveItemCount()
	{
		// Shows price_type2 when it is set, otherwise price_type, and moves the icon left of the
		// centred count by half its printed width plus 4.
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
