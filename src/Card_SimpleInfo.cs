/*
 * Displays a card looked up by index as a mini portrait, star sprite, level label and max-level
 * marker, and opens CardDetailUI for it on icon click. SetItem builds a fresh UserCardInfo from
 * the given stat and skill data; Clear nulls it, so Click_Icon does nothing until SetItem succeeds
 * again.
 */
using UnityEngine;

public class Card_SimpleInfo : MonoBehaviour 
{
	[SerializeField] private UITexture 	texImage;
	[SerializeField] private UISprite	spStar;
	[SerializeField] private UILabel	lbLevel;
	[SerializeField] private GameObject goMax;

	private UserCardInfo 	userCardInfo;
	private CardInfo 		cardInfo;
	private int				cardLevel = 0;
	
	public void SetItem( int cardIndex, int level, CardStatInfo stat, CardSkillData[] skill ) 
	{
		cardInfo = CardTable.GetCardInfo( cardIndex );
		// An unknown index hides the display instead of showing the previous card, leaving
		// userCardInfo null.
		if( cardInfo == null )
		{
			Clear();
			return;
		}
		
		cardLevel = level;
		
		NGUITools.SetActive( texImage.gameObject, true );
		ImageManager.LoadImage(texImage, ImageManager.ImageType.Hero_Mini, cardInfo.image_name);
		
		if( spStar != null ) 
		{
			NGUITools.SetActive(spStar.gameObject,true);
			Utility.SetCardStar( spStar,cardInfo );
		}
		
		if( lbLevel != null )
		{
			lbLevel.text = cardLevel.ToString();
		}
		
		if( goMax != null )
		{
			// The max marker shows only on exact equality, e.g. level 30 with max_level 30; any
			// other level hides it.
			NGUITools.SetActive( goMax, cardLevel == cardInfo.max_level );
		}
		
		SetExtraInfo( stat, skill );
	}
	
	public void Clear() 
	{
		userCardInfo = null;

		NGUITools.SetActive( texImage.gameObject, false );
		
		if( spStar != null ) 
		{
			NGUITools.SetActive( spStar.gameObject,false );
		}
		
		if( lbLevel != null )
		{
			lbLevel.text = string.Empty;
		}
		
		if( goMax != null )
		{
			NGUITools.SetActive( goMax, false );
		}
	}
	
	private void SetExtraInfo(CardStatInfo stat, CardSkillData[] skill) {
		userCardInfo = new UserCardInfo();
		userCardInfo.SetInfo(cardInfo.index, cardLevel, stat, skill);	
	}

	public void Click_Icon() 
	{
		if( userCardInfo == null ) 
		{
			return;
		}
		
		CardDetailUI cardDetail = (CardDetailUI)UIManager.Instance.OpenUI( UI_ID.CardDetailUI );
		cardDetail.SetHero( true, userCardInfo, transform );
	}	
}
