/*
 * Fills one reward slot with a title and a reward shown in one of three ways, chosen by reward
 * type: an item icon with a count, a random-box child spawned on demand, or a hero portrait with
 * stars. SetReward stores the type and the looked-up item or card, and ShowTooltip later reads
 * them, so ShowTooltip relies on an earlier SetReward call. SetAllReward and SetFiveReward show an
 * icon for a fixed item index with the count hidden.
 */
using UnityEngine;

public class ATReward_Item : MonoBehaviour
{
	[SerializeField]
	private UILabel lbTitle;
	
	[SerializeField]
	private UILabel lbCount;
	
	[SerializeField]
	private UISprite spIcon;
	
	[SerializeField]
	private GameObject prefEquipBox;
	
	[SerializeField]
	private GameObject goHero;
	
	[SerializeField]
	private UITexture texHeroImage;
	
	[SerializeField]
	private UISprite spStar;
	
	[SerializeField]
	private UIToolTipMessage scTip;
	
	/// <summary>
	/// Created from prefEquipBox the first time a type-2 reward is shown and reused afterwards. The
	/// other reward types only hide it, so it stays null until a type-2 reward appears.
	/// </summary>
	private RandomBox mRandomBox;
	private ItemInfo mItemInfo;
	private CardInfo mCardInfo;
	
	//보상타입 ( 1: 일반 아이템 보상, 2: 랜덤 아이템 보상, 3: 영웅 보상 )
	private int mRewardType;
	
	/// <summary>
	/// Each branch shows the widgets for its own type and hides the others, so the same slot can be
	/// refilled with a different type. Any type other than 1 to 3 only sets the title and the
	/// stored type.
	/// </summary>
	public void SetReward(int floor, int reward_type, int reward_item_inex, int reward_item_count)
	{
		lbTitle.text = MessageManager.GetMessage(MessageID.eAT_Floor, new object[] { floor });
		
		mRewardType = reward_type;
		if(mRewardType == 1)
		{
			// Item and random-box rewards open their tooltip on press. Hero rewards use OnClick,
			// and for them ShowTooltip opens the card detail window instead.
			scTip.trigger = UIToolTipMessage.Trigger.OnPressed;
			
			NGUITools.SetActive(lbCount.gameObject, true);
			NGUITools.SetActive(spIcon.gameObject, true);
			
			NGUITools.SetActive(goHero.gameObject, false);
			
			if(mRandomBox != null)
				NGUITools.SetActive(mRandomBox.gameObject, false);
			
			mItemInfo = ItemTable.GetItemInfo(reward_item_inex);
			if(mItemInfo != null)
			{
				spIcon.spriteName = mItemInfo.icon_name;
				
				// For example, a count of 3 shows "x3".
				lbCount.text = "x" + reward_item_count;
			}
		}
		else if(mRewardType == 2)
		{
			scTip.trigger = UIToolTipMessage.Trigger.OnPressed;
			
			NGUITools.SetActive(lbCount.gameObject, false);
			NGUITools.SetActive(spIcon.gameObject, false);
			
			NGUITools.SetActive(goHero.gameObject, false);
			
			if(mRandomBox == null)
			{
				// The box is parented under this slot and configured with SetTransform only once,
				// at creation. Later type-2 rewards just reactivate it.
				GameObject go = UIInvert.AddChild(gameObject, prefEquipBox);
				mRandomBox = go.GetComponent<RandomBox>();
				mRandomBox.SetTransform(Vector3.down * 12f, 0.6f);
			}
			else
			{
				NGUITools.SetActive(mRandomBox.gameObject, true);
			}
			
			// The box receives spIcon's depth even though spIcon is hidden in this branch.
			mRandomBox.SetRandomBox(reward_item_inex, spIcon.depth);
		}
		else if(mRewardType == 3)
		{
			scTip.trigger = UIToolTipMessage.Trigger.OnClick;
			
			NGUITools.SetActive(lbCount.gameObject, false);
			NGUITools.SetActive(spIcon.gameObject, false);
			
			NGUITools.SetActive(goHero.gameObject, true);
			
			if(mRandomBox != null)
				NGUITools.SetActive(mRandomBox.gameObject, false);
			
			mCardInfo = CardTable.GetCardInfo(reward_item_inex);
			if(mCardInfo != null)
			{
				ImageManager.LoadImage(texHeroImage, ImageManager.ImageType.Hero_Mini, mCardInfo.image_name);
				Utility.SetCardStar(spStar, mCardInfo, 2);
			}
		}
	}
	
	public void SetAllReward()
	{
		lbTitle.text = MessageManager.GetMessage(MessageID.eAT_All_Floor);
		
		NGUITools.SetActive(lbCount.gameObject, false);
		NGUITools.SetActive(spIcon.gameObject, true);
		
		if(mRandomBox != null)
			NGUITools.SetActive(mRandomBox.gameObject, false);
		
		// Uses a fixed item index rather than a passed one, and leaves the count label hidden.
		mItemInfo = ItemTable.GetItemInfo(1001);
		if(mItemInfo != null)
		{
			spIcon.spriteName = mItemInfo.icon_name;
		}
	}
	
	public void SetFiveReward()
	{
		lbTitle.text = MessageManager.GetMessage(MessageID.eAT_Five_Floor);
		
		NGUITools.SetActive(lbCount.gameObject, false);
		NGUITools.SetActive(spIcon.gameObject, true);
		
		if(mRandomBox != null)
			NGUITools.SetActive(mRandomBox.gameObject, false);
		
		mItemInfo = ItemTable.GetItemInfo(1002);
		if(mItemInfo != null)
		{
			spIcon.spriteName = mItemInfo.icon_name;
		}
	}
	
	/// <summary>
	/// Type 1 shows the cached item's name and tooltip, and type 2 shows the random box's name and
	/// tooltip. Type 3 opens the card detail window with the cached card, parented to the hero
	/// texture.
	/// </summary>
	public void ShowTooltip(Transform tf)
	{
		if( mRewardType == 1 )
		{
			UITooltip.ShowItemText( mItemInfo.GetItemName, mItemInfo.GetTooltip, tf );
		}
		else if(mRewardType == 2)
		{
			UITooltip.ShowItemText(mRandomBox.GetName, mRandomBox.GetTooltip, tf);
		}
		else if(mRewardType == 3)
		{
			// Any open tooltip is closed before the detail window opens.
			UITooltip.Hide();
			
			CardDetailUI scUI = MonoSingleton<UIManager>.Instance.OpenUI( UI_ID.CardDetailUI, UI_ID.None ) as CardDetailUI;
			scUI.SetHero
			( 
				true, // player hero 
				mCardInfo, // card_data_info 
				1, // 1: basic, 2: deck 
				texHeroImage.transform, // hero parent [ 1/3 ] 
				true
			);
		}
	}
}
