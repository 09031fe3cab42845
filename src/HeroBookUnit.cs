/*
 * Card slot in the hero book grid. SetInfo stores the card and click callback, then loads the
 * thumbnail and the frame for the card's birth grade. ClickUI reports this unit back through the
 * stored callback.
 */
using System;
using UnityEngine;

public class HeroBookUnit : MonoBehaviour
{
	[SerializeField] UISprite                   spFrame			= null;
	[SerializeField] UITexture                  texThumnail		= null;
	[SerializeField] GameObject                 select			= null;
							
	[SerializeField] GameObject                 goDisable		= null;
	[SerializeField] GameObject                 goGoldFrame		= null;
	[SerializeField] GameObject                 go6Max			= null;
	[SerializeField] GameObject                 goMax			= null;

	Action<HeroBookUnit>                        mClickCallback  = null;
	CardInfo									mCardInfo       = null;

	public CardInfo GetCardInfo
	{
		get { return mCardInfo;}
	}

	public void SetInfo( CardInfo cInfo, Action<HeroBookUnit> call)
	{
		mCardInfo = cInfo;
		mClickCallback = call;

		// goDisable is hidden before SetCollectUI receives it together with the max and gold-frame
		// objects, so a reused unit does not keep the previous card's state.
		NGUITools.SetActive( goDisable, false );

        ImageManager.LoadHeroMiniImage( texThumnail, mCardInfo.index );

		spFrame.spriteName = CardFrameTable.Instance.GetCardFrameInfo( mCardInfo.birth_grade ).Slot;

		// The collection markers are decided by UserInfo from the card's group id.
		MonoSingleton<UserInfo>.Instance.SetCollectUI( mCardInfo.group_id, null, goDisable, goMax, go6Max, goGoldFrame );
	}

	public void Select( bool bSelect )
	{
		NGUITools.SetActive( select, bSelect );
	}

	public void ClickUI()
	{
		if( mClickCallback != null )
		{
			mClickCallback( this );
		}
	}

}
