/*
 * Shows one material slot as filled or empty; a filled slot with card info loads that hero's mini
 * image into its texture.
 */
using UnityEngine;

public class Hero_BreakLimit_Material : MonoBehaviour {
	[SerializeField] GameObject goActive;
	[SerializeField] GameObject goEmpty;
	[SerializeField] UITexture	texHero;

	public void SetUI( bool isActive, CardInfo cardInfo = null ) {
		NGUITools.SetActive( goActive, isActive );
		NGUITools.SetActive( goEmpty, !isActive );
		if( isActive && cardInfo != null ) {
			ImageManager.LoadImage( texHero, ImageManager.ImageType.Hero_Mini, cardInfo.image_name );
		}
	}
}
