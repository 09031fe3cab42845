/*
 * Shows what the max-level main card becomes after a grade upgrade and decides when the upgrade
 * button is enabled: every required item must be on hand and three material cards must be chosen.
 * Hero_Growth calls Create once, Set_MainCard when the card is chosen, and Set_SubCard or
 * Release_SubCard as materials change. Click_Upgrade checks gold, confirms, and asks Hero_Growth
 * to send the request.
 */
using UnityEngine;

public class Hero_Growth_Upgrade : MonoBehaviour
{
	[SerializeField]
	private UILabel					lbStatTitle;
	[SerializeField]
	private UILabel					lbStatBefore;
	[SerializeField]
	private UILabel					lbStatAfter;
	[SerializeField]
	private UISprite				spStar;
	[SerializeField]
	private UILabel					lbCost;
	[SerializeField]
	private UIButton				btnUpgrade;
	[SerializeField]
	private Transform				tfSubHeroRoot;
	[SerializeField]
	private UIGrid					gridStuffItem;

	private UserCardInfo			mSelectCard;
	private Hero_Growth_Upgrade_Stuff[]	mStuffs;
	/// <summary>
	/// Materials chosen so far; Hero_Growth caps this at STUFF_CARD_COUNT.
	/// </summary>
	private int						mSubCardCount;
	private int						mUpgradeCost;
	/// <summary>
	/// False if any required item is short, which keeps the button disabled whatever the card
	/// count.
	/// </summary>
	private bool					mIsStuffOK;
	private readonly int			STUFF_CARD_COUNT 	= 3;
	private Hero_Growth				mHeroGrowth;

	public void Create(Hero_Growth scGrowth)
	{
		mHeroGrowth = scGrowth;
		mStuffs = gridStuffItem.GetComponentsInChildren<Hero_Growth_Upgrade_Stuff>(true);
		lbStatTitle.text = string.Format("{0}\n{1}\n{2}\n{3}\n{4}",
		                                 MessageManager.GetMessage(MessageID.eHero_MaxLv),
		                                 MessageManager.GetMessage(MessageID.eHero_Level),
		                                 MessageManager.GetMessage(MessageID.eHero_Atk),
		                                 MessageManager.GetMessage(MessageID.eHero_Def),
		                                 MessageManager.GetMessage(MessageID.eHero_Hp));
	}
	
	private void Clear_UI()
	{
		mSubCardCount 	= 0;
		mUpgradeCost 	= 0;

		lbCost.text = "0";
		btnUpgrade.isEnabled = false;
	}

	public void Set_MainCard(UserCardInfo main)
	{
		Clear_UI();

		mSelectCard = main;
		SetResultHeroInfo();
		SetStuff();
	}

	void SetResultHeroInfo()
	{
		CardInfo resultInfo = CardTable.GetCardInfo(mSelectCard.GetCardInfo.upgrade_result_index);
		// The before column shows the current max level, level and status; the after column shows
		// the result card at level 1 with its base stat[0] values.
		lbStatBefore.text = string.Format("{0}\n{1}\n{2}\n{3}\n{4}", mSelectCard.GetCardInfo.max_level, mSelectCard.Level, mSelectCard.Status.atk, mSelectCard.Status.def, mSelectCard.Status.hp);
		lbStatAfter.text = string.Format("{0}\n{1}\n{2}\n{3}\n{4}", resultInfo.max_level, 1, resultInfo.stat[0].atk, resultInfo.stat[0].def, resultInfo.stat[0].hp);
		Utility.SetCardStar(spStar, resultInfo, 3);
		mUpgradeCost = CardUpgradePriceTable.GetUpgradePrice(mSelectCard.GetCardInfo.grade);
		lbCost.text = Utility.InsertComma(mUpgradeCost);
	}

	private void SetStuff()
	{
		mIsStuffOK = true;
		CardUpgradeStuffInfo info = CardUpgradeStuffTable.GetCardUpgradeStuffInfo(mSelectCard.GetCardInfo.upgrade_link_index);
		// With no item requirement the material row sits at y 8, otherwise at 52; the position
		// then goes through UIInvert.
		tfSubHeroRoot.localPosition = new Vector3(-168, (info == null ? 8 : 52), 0);
		tfSubHeroRoot.localPosition = UIInvert.InvertVector3(tfSubHeroRoot.localPosition);

		if (info != null)
		{
			// Only the first two item widgets are used; an item index of 0 means that requirement
			// is absent, and its widget stays hidden.
			for (int i = 0; i < 2; ++i)
			{
				NGUITools.SetActive(mStuffs[i].gameObject, false);
				int itemIndex = info.stuff_index[i];
				int needCount = info.stuff_count[i];
				if (itemIndex == 0)
				{
					continue;
				}
				
				NGUITools.SetActive(mStuffs[i].gameObject, true);
				int haveCount = MonoSingleton<UserInfo>.Instance.GetItemCount(itemIndex);
				// A false result from SetStuff marks this item as short.
				if (!mStuffs[i].SetStuff(itemIndex, needCount, haveCount))
				{
					mIsStuffOK = false;
				}
			}

			gridStuffItem.Reposition();
		}
		else
		{
			for (int i = 0; i < 2;++i )
			{
				NGUITools.SetActive(mStuffs[i].gameObject, false);
			}
		}
	}

	public void Set_SubCard(UserCardInfo sub)
	{
		if (mSelectCard == null) {
			return;
		}

		mSubCardCount++;

		// Example: with the items on hand, adding the third card makes the count 3 and enables the
		// button.
		if (mIsStuffOK && mSubCardCount >= STUFF_CARD_COUNT) {
			btnUpgrade.isEnabled = true;
		}
	}

	public void Release_SubCard(UserCardInfo sub)
	{
		if (mSelectCard == null) {
			return;
		}

		mSubCardCount--;
		// Under Hero_Growth's cap of three, any removal drops the count below STUFF_CARD_COUNT, so
		// the button is disabled.
		btnUpgrade.isEnabled = false;
	}
	//==================================================================
	//
	//	Button
	//
	//==================================================================
	public void Click_Upgrade()
	{
		// Only gold is checked here; the item and card requirements are enforced through the
		// button state.
		if (MonoSingleton<UserInfo>.Instance.Gold < mUpgradeCost) {
			MonoSingleton<UIManager>.Instance.ShowNotice (MessageID.eNotEnough_Gold, 2f);
			return;
		}

		MessageID msg = MessageID.eAsk_HeroUpgrade;
		// A material of higher grade than the main card switches the dialog to the warning
		// message.
		for (int i = 0; i < mHeroGrowth.GetSubCardList.Count; ++i) {
			UserCardInfo ci = mHeroGrowth.GetSubCardList [i];
			if (ci != null && ci.GetCardInfo.grade > mSelectCard.GetCardInfo.grade) {
				msg = MessageID.eAsk_HeroUpgrade_Warning;
				break;
			}
		}

		MonoSingleton<UIManager>.Instance.ShowDialog(msg, (bool ok) => {
			if (ok) {
				mHeroGrowth.Req_Upgrade_Card_Grade();
			}
		}, true);
	}
}
