/*
 * Shows one stage reward entry: a "stage N" title and either an item icon with its count or a
 * random box made from a prefab. The type stored by SetReward decides which of the two ShowTooltip
 * reads.
 */
using UnityEngine;

public class ECReward_Item : MonoBehaviour
{
	[SerializeField] private UILabel	lbTitle		= null;
	[SerializeField] private UILabel	lbCount		= null;
	[SerializeField] private UISprite	spIcon		= null;
	[SerializeField] private GameObject	prefEquipBox = null;

	RandomBox	mRandomBox		= null;
	ItemInfo	mItemInfo		= null;
	
	int			mRewardType		= 0;


	public void SetReward(int stageNum, ECRewardInfo rewardInfo)
	{
		// For stage 9 the label keeps whatever title it already has.
		if (stageNum != 9)
			lbTitle.text = string.Format("{0} {1}", MessageManager.GetMessage(MessageID.eEpisode_Stage_Eng), stageNum);

		mRewardType = rewardInfo.type;

		if (mRewardType == 1)
		{	// Item
			NGUITools.SetActive(lbCount.gameObject, true);
			NGUITools.SetActive(spIcon.gameObject, true);

			if (mRandomBox != null)
				NGUITools.SetActive(mRandomBox.gameObject, false);

			mItemInfo = ItemTable.GetItemInfo(rewardInfo.item_index);
			if (mItemInfo != null)
			{
				spIcon.spriteName = mItemInfo.icon_name;
				// The count is written without comma grouping, e.g. 1500 shows x1500.
				lbCount.text = "x" + rewardInfo.item_value;
			}
		}
		else if (mRewardType == 2)
		{	// Random Box
			NGUITools.SetActive(lbCount.gameObject, false);
			NGUITools.SetActive(spIcon.gameObject, false);

			// The box child is created on the first box reward and reused after that; an item
			// reward hides it rather than removing it.
			if (mRandomBox == null)
			{
				GameObject goRandomBox = UIInvert.AddChild(this.gameObject, prefEquipBox);
				mRandomBox = goRandomBox.GetComponent<RandomBox>();
				mRandomBox.SetTransform(Vector3.down * 12, 0.6f);
			}
			else
				NGUITools.SetActive(mRandomBox.gameObject, true);

			mRandomBox.SetRandomBox(rewardInfo.item_index, spIcon.depth);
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
