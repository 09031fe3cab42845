/*
 * Hosts a review panel. Create instantiates the review prefab under this object and keeps its
 * HeroBookReview, and Set_Reviews passes a card on to it, so Create must run first.
 */
using UnityEngine;
using System.IO;

//------------------------------------------------------------------------------
//	HeroBookReviewUI
//------------------------------------------------------------------------------
public class HeroBookReviewUI : UIBase
{
	[SerializeField] GameObject	prefReview  = null;

    HeroBookReview mReview = null;

    public override void Create()
    {
        base.Create();

        GameObject go = UIInvert.AddChild( gameObject, prefReview );
        mReview = go.GetComponent< HeroBookReview >();
    }

    public void Set_Reviews( CardInfo ci )
    {
        mReview.Set_Reviews( ci );
    }
}
