/*
 * Shows one reward slot of the challenge panel, either an item icon with an optional count or a
 * random box built from a prefab. SetReward picks the mode from the reward type and keeps the item
 * or box that ShowTooltip reads later.
 */
using UnityEngine;

public class ECInfo_Challenge_Reward : MonoBehaviour
{
	[SerializeField] private UISprite	spIcon				= null;
	[SerializeField] private UILabel	lbCount				= null;
	[SerializeField] private GameObject	goClear				= null;
	[SerializeField] private GameObject	prefEquipBox		= null;	// 랜덤박스 출력에 사용


	ItemInfo	mItemInfo		= null;
	RandomBox	mRandomBox		= null;

	int			mRewardType		= 0;


	/// <summary>
	/// Write-only; it shows the cleared mark when true and does nothing if no mark object is
	/// assigned.
	/// </summary>
	public bool SetGetReward
	{
		set
		{
			if (goClear != null)
				NGUITools.SetActive(goClear, value);
		}
	}

	public void SetReward(int rewardIndex, bool showEA)
	{
		ECRewardInfo rInfo = ECRewardTable.GetECRewardInfo(rewardIndex);
		// An unknown reward index leaves the slot as it was.
		if (rInfo == null)
			return;

		mRewardType = rInfo.type;

		if (mRewardType == 1)
		{	// Item
			NGUITools.SetActive(spIcon.gameObject, true);
			NGUITools.SetActive(lbCount.gameObject, showEA);

			if (mRandomBox != null)
				NGUITools.SetActive(mRandomBox.gameObject, false);

			mItemInfo = ItemTable.GetItemInfo(rInfo.item_index);
			if (mItemInfo != null)
			{
				spIcon.spriteName = mItemInfo.icon_name;
				if (showEA)
					lbCount.text = "x" + Utility.InsertComma(rInfo.item_value);
			}
		}
		else if (mRewardType == 2)
		{	// Random Box
			NGUITools.SetActive(spIcon.gameObject, false);
			NGUITools.SetActive(lbCount.gameObject, false);

			// The random box child is created from the prefab on the first box reward and reused
			// after that; an item reward only hides it.
			if (mRandomBox == null)
			{
				GameObject goRandomBox = UIInvert.AddChild(this.gameObject, prefEquipBox);
				mRandomBox = goRandomBox.GetComponent<RandomBox>();
				mRandomBox.SetTransform(Vector3.down * 11, 0.45f);
			}
			else
				NGUITools.SetActive(mRandomBox.gameObject, true);

			mRandomBox.SetRandomBox(rInfo.item_index, spIcon.depth);
		}
	}

	public void ShowTooltip(Transform tf)
	{
		if (mRewardType == 1)
		{
			UITooltip.ShowItemText(mItemInfo.GetItemName, mItemInfo.GetTooltip, tf);
		}
		else if (mRewardType == 2)
		{
			UITooltip.ShowItemText(mRandomBox.GetName, mRandomBox.GetTooltip, tf);
		}
	}
}
