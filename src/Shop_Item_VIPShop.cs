/*
 * Drives a VIP shop entry that is gated by VIP level and a per-period purchase limit.
 * SetDetailInfo draws the grade stars, the VIP badge, the countdown, the description and the
 * overlays, in that order. mMaxRemainTime is set from purchase_limit_type and divides the
 * remaining time for the progress bar on each SHOP_ITEM_INIT tick for this index. PurchaseEquip
 * shows the equipment received, using a ten-result or a single-result window depending on
 * mIsSetBuy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Shop_Item_VIPShop : Shop_Item
{
#pragma warning disable 649
	[SerializeField] private UISprite spVipLevel;           //!< 최소 요구 VIP 레벨
	[SerializeField] private UIProgressBar barRemainTime;	//!< 남은 시간 프로그레스바
	[SerializeField] private UILabel lbRemainTime;	        //!< 남은 시간
	[SerializeField] private GameObject goSoldOut;	        //!< 구입 가능 수량 소진시 활성화 하는 오브젝트
	/// <summary>
	/// Covers the entry both when the VIP level is too low and when it is sold out.
	/// </summary>
	[SerializeField] private GameObject goDisable;	        //!< 등급 또는 VIP 등급 미흡시 비활성화 표시를 위한 오브젝트

	// 등급표시
	[SerializeField] private GameObject goStarBG;           //!< 등급 범위 표시용
		[SerializeField] private UILabel lbStarMin;         
		[SerializeField] private UILabel lbStarMax;

	// 등급표시(하나일때)
	[SerializeField] private GameObject goStarSingleBG;     //!< 등급 단일 표시용
		[SerializeField] private UILabel lbStarSingle;

	[SerializeField] private UILabel lbExplain;             //!< 설명

	// private
	private int mMaxRemainTime;	// 최대 남은 시간
#pragma warning restore 649

	protected override void SetDetailInfo()
	{
		base.SetDetailInfo();

		SetEquipGrade();
		SetVIPLevel();
		SetTime();
		SetExplain(lbExplain);
		SetBuyState();
	}

	void SetEquipGrade()
	{
		// Both star displays are hidden first, so only index 507 shows the range and only 509 the
		// single value; any other index shows neither.
		NGUITools.SetActive(goStarBG, false);
		NGUITools.SetActive(goStarSingleBG, false);

		if (mCurrInfo.index == 507)
		{
			NGUITools.SetActive(goStarBG, true);

			lbStarMin.text = "4";
			lbStarMax.text = "5";
		}
		else if (mCurrInfo.index == 509)
		{
			NGUITools.SetActive(goStarSingleBG, true);

			lbStarSingle.text = "5";
		}
	}

	void SetVIPLevel()
	{
		NGUITools.SetActive(spVipLevel.gameObject, true);
		// The sprite name encodes both the on/off state and the required level as two digits. With
		// limit_vip 3, VipLevel 5 gives icon_vipon_03 and VipLevel 2 gives icon_vipoff_03.
		string str = (MonoSingleton<UserInfo>.Instance.VIPInfo.VipLevel >= mCurrInfo.limit_vip) ? "icon_vipon_{0:00}" : "icon_vipoff_{0:00}";
		spVipLevel.spriteName = string.Format(str, mCurrInfo.limit_vip);
	}

	/// <summary>
	/// The month length comes from the current date, so a 31-day month gives 31 × SecondInDay. The
	/// callback is attached only if the index's timer already exists.
	/// </summary>
	void SetTime()
	{
		DateTime currTime	= Utility.GetTime();

		switch (mCurrInfo.purchase_limit_type)
		{
		case ShopInfo.SalesType.MONTH:
			{
				int daysInMonth	= DateTime.DaysInMonth(currTime.Year, currTime.Month);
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
		bool isLowVipLevel	= MonoSingleton<UserInfo>.Instance.VIPInfo.VipLevel < mCurrInfo.limit_vip;
		bool isSoldOut		= mBoughtCount >= mCurrInfo.purchase_limit_value;

		// goDisable appears for either reason; goSoldOut appears only when purchases reach the
		// limit.
		NGUITools.SetActive(goDisable, isLowVipLevel || isSoldOut);
		NGUITools.SetActive(goSoldOut, isSoldOut);
	}

	public override void ResetBuyTime(int remainTime)
	{
		// The new remaining time becomes the maximum, so the bar restarts full. Both overlays are
		// cleared and the callback is attached without an existence check.
		mMaxRemainTime = remainTime;

		// 구입 가능 수량 초과일 수도 있으니 비활성화 하고 새로 받은 타임으로 다시 체크
		NGUITools.SetActive(goDisable, false);
		NGUITools.SetActive(goSoldOut, false);

		// 남은 시간 돌도록 설정
		MonoSingleton<TimeManager>.Instance.SetUpdateCallback(TimerType.SHOP_ITEM_INIT, mCurrInfo.index, Update_Callback);
	}

	public override void StopUpdateCallback()
	{
		// Clears the callback only when this index's timer is registered.
		if (MonoSingleton<TimeManager>.Instance.IsTimerExist(TimerType.SHOP_ITEM_INIT, (long)mCurrInfo.index))
			MonoSingleton<TimeManager>.Instance.SetUpdateCallback(TimerType.SHOP_ITEM_INIT, mCurrInfo.index, null);
	}

	public override void PurchaseEquip(List<S_EquipInfo> list)
	{
		// A ten-purchase passes the whole list to the ten-result window.
		if (mIsSetBuy)
		{
			ShopTenGachaEquipmentUI t_UI = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.ShopTenGachaEquipmentUI) as ShopTenGachaEquipmentUI;
			t_UI.SetUI(list, this);
		}
		else
		{
			ShopGachaEquipmentUI t_UI = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.ShopGachaEquipmentUI) as ShopGachaEquipmentUI;
			// A single purchase passes only the first equipment in the list, with the flag set to
			// false.
			t_UI.SetUI(list[0], this, false);
		}
	}

	void Update_Callback(int remain)
	{
		string	t_Str = string.Empty;
		TimeSpan time = TimeSpan.FromSeconds(remain);

		// Month and week limits show days, hours and minutes, and every other type shows hours,
		// minutes and seconds, each followed by the bought count and the limit.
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
		// Casts both values to float so the fraction is not cut to 0 by integer division; for
		// example, 21600 of 86400 gives 0.25.
		barRemainTime.value = (float)remain / (float)mMaxRemainTime;
	}
}
