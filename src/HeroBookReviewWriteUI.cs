/*
 * Popup for writing a hero review with a star score. Star buttons set the score and light that
 * many star objects. The input holds the text, which can be prefilled from an existing review.
 * Confirm passes the text and score to the static HeroBookReview.WWWCallBack, which sends the
 * write request, and then closes the popup.
 */
using UnityEngine;
using System;
using System.IO;
using String = System.String;

//------------------------------------------------------------------------------
//	HeroBookReviewWriteUI
//------------------------------------------------------------------------------
public class HeroBookReviewWriteUI : UIBase
{
    public int SetStar
    {
        set { mStarPoint = value;
              // Lights the first mStarPoint stars and hides the rest; a value of 3 activates
              // goStar[0] through goStar[2].
              for( int i = 0; i < goStar.Length; ++i ){
                  NGUITools.SetActive( goStar[i], i < mStarPoint );
              }
            }
    }
    public string SetReview
    {
        set {   inputReview.value = value;
                inputReview.defaultColor = string.IsNullOrEmpty( value ) ? Color.grey : Color.white;
            }
    }

	[SerializeField] GameObject[]	goStar      = null;
	[SerializeField] UIInput    	inputReview = null;

    int mStarPoint = 5;

    public override void Create()
    {
        base.Create();

        inputReview.defaultText = MessageManager.GetMessage( MessageID.eHeroReview_Default );
    }

	public void OnClick_Star( GameObject go )
	{
        // The clicked star object's name is parsed as the score, so each star button must be named
        // with its number; a non-numeric name makes int.Parse throw.
        SetStar = int.Parse( go.name );
	}

	public void OnClick_Confirm()
	{
        string review = inputReview.value;
        // An empty review sends nothing and leaves the popup open.
        if( string.IsNullOrEmpty( review ) ){ return; }

        // The score is whatever was last clicked, or 5 if no star was clicked.
        HeroBookReview.WWWCallBack( ReviewSendType.WRITE, review, mStarPoint );

        Event_ESC();
	}
}
