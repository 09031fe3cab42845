using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// A package page (PackagePageTable's ui/package/Package_*), shown in the shop's package tab and in
/// PackageUI: the packages of its type, a slot each, with name, price, original price and purchase
/// limit. A package is bought for real money through IABManager, as a charge entry is; what it
/// gives arrives in the mailbox.
/// </summary>
public class PackagePage : MonoBehaviour
{
	[SerializeField] PackageType type;

	[SerializeField] GameObject[] btnBuy;
	[SerializeField] UILabel[] lbName;
	[SerializeField] UILabel[] lbPrice;
	[SerializeField] UILabel[] lbOriginalPrice;
	[SerializeField] UILabel[] lbLimit;
	[SerializeField] GameObject[] goSoldOut;

	private List<PackageInfo> mList = new List<PackageInfo>();
	private bool mIsPopup;

	/// <summary>
	/// isPopup: the page is PackageUI's, else the shop's. Slots beyond the type's packages are
	/// hidden.
	/// </summary>
	public void SetUI(bool isPopup)
	{
		mIsPopup = isPopup;
		mList = PackageTable.GetPackageList(type) ?? new List<PackageInfo>();

		for(int i = 0; i < btnBuy.Length; ++i)
		{
			bool active = i < mList.Count;
			NGUITools.SetActive(btnBuy[i], active);
			NGUITools.SetActive(lbName[i].gameObject, active);
			NGUITools.SetActive(lbPrice[i].gameObject, active);
			NGUITools.SetActive(lbOriginalPrice[i].gameObject, active);
			NGUITools.SetActive(lbLimit[i].gameObject, active && mList[i].purchase_limit_value > 0);
			NGUITools.SetActive(goSoldOut[i], active && IsSoldOut(mList[i]));

			if(active == false)
				continue;

			PackageInfo info = mList[i];
			lbName[i].text = info.GetName;
			lbPrice[i].text = Utility.GetCachePrice(info.price_value, false);
			lbOriginalPrice[i].text = Utility.GetCachePrice(info.price_original_value, false);
			lbLimit[i].text = string.Format("{0}/{1}", BoughtCount(info), info.purchase_limit_value);
		}
	}

	static int BoughtCount(PackageInfo info)
	{
		int count = 0;
		MonoSingleton<UserInfo>.Instance.BoughtItemList.TryGetValue(info.index, out count);
		return count;
	}

	static bool IsSoldOut(PackageInfo info)
	{
		return info.purchase_limit_value > 0 && BoughtCount(info) >= info.purchase_limit_value;
	}

	/// <summary> The buy button of a slot: its package paid through the store. </summary>
	public void Click_Buy(GameObject button)
	{
		int slot = Array.IndexOf(btnBuy, button);
		if(slot < 0 || slot >= mList.Count)
			return;

		PackageInfo info = mList[slot];
		if(IsSoldOut(info))
		{
			MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eError_Over_BuyCount, 2f);
			return;
		}

		MonoSingleton<IABManager>.Instance.CallPaymentRequest(info, (mileage) => BuyCashCallback(info, mileage));
	}

	void BuyCashCallback(PackageInfo info, int mileage)
	{
		string msg = MessageManager.GetMessage(MessageID.eBuy_Shop_Result, new object[] {info.GetName});
		MonoSingleton<UIManager>.Instance.ShowNotice(msg, 2f);

		if(mileage > 0)
		{
			msg = MessageManager.GetMessage(MessageID.eShop_Get_Mileage, new object[] {mileage});
			MonoSingleton<UIManager>.Instance.ShowNotice(msg, 2f);
		}

		// The package's contents are mailed.
		MonoSingleton<UserInfo>.Instance.NewInfo.IsGiftBox = true;

		// Keeps the local bought-count table in step, as a charge entry does.
		MonoSingleton<UserInfo>.Instance.BoughtItemList[info.index] = BoughtCount(info) + 1;

		// The shop hides a sold-out type and shows its first page left; the main screen's icons
		// follow under the popup.
		if(mIsPopup)
		{
			SetUI(true);
			MainUI mui = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.MainUI, false) as MainUI;
			if(mui != null)
				mui.Update_Package();
		}
		else
		{
			ShopUI ui = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.ShopUI, false) as ShopUI;
			if(ui != null)
			{
				ui.Update_PackageTab(false);
				ui.Update_PackageShop();
			}
		}
	}
}
