/*
 * Review list for one hero card group, backed by a web service. Set_Reviews resets the pooled
 * review items and starts two requests: the best reviews and then the first page of the rest.
 * Every request goes through SendWWW_CR, which locks the UI, waits up to four seconds and leaves
 * its outcome in the shared mIsSendResult and mResultData. Each caller reads these after its
 * yield. Other UIs reach this object only through the static WWWCallBack. Write, like and delete
 * responses update the score label and the affected item in place. HeroBookReviewItem renders one
 * entry and encodes its sort order in its GameObject name.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using String = System.String;
using Boomlagoon.JSON;

//------------------------------------------------------------------------------
//	HeroBookReview
//------------------------------------------------------------------------------
public class HeroBookReview : MonoBehaviour
{
    public delegate void OnReviewDelegate( ReviewSendType type, params object[] param );
    /// <summary>
    /// Static entry point assigned in Awake, so calls from the write popup and review items go to
    /// the most recently awoken instance.
    /// </summary>
    public static OnReviewDelegate WWWCallBack;

	[SerializeField] UILabel	lbName_R	= null;
	[SerializeField] UISprite	spGrade_R	= null;
	[SerializeField] UISprite	spArmyType_R= null;
	[SerializeField] UILabel	lbPoint		= null;

	[SerializeField] UILabel	    lbWriteButton	= null;
	[SerializeField] UIScrollView	scrollItemList	= null;
	[SerializeField] UIGrid		    gridItemList	= null;
	[SerializeField] GameObject	    goItemPref		= null;
	[SerializeField] GameObject	    goMore			= null;
	[SerializeField] GameObject	    goEmpty			= null;
	[SerializeField] GameObject	    goLoading		= null;

    CardInfo mCardInfo;
    string mBaseURL = string.Empty;
    List< HeroBookReviewItem > mItemList = new List< HeroBookReviewItem >();

    /// <summary>
    /// Ids from the best response; the normal list skips these so a best review does not appear
    /// twice.
    /// </summary>
    List< long > mBestId = new List<long>();

    int mEndOfItem = 0;
    /// <summary>
    /// Counts deleted items that are hidden but still counted in mEndOfItem; it is reset only by
    /// Set_Reviews.
    /// </summary>
    int mDeleteItemCount = 0;
    bool mIsSendResult = false;
    bool mIsRecvBest = false;
    JSONObject mResultData = null;
    HeroBookReviewItem mLastItem = null;
    HeroBookReviewItem mMyReview = null;

    private void Awake()
    {
        WWWCallBack = SendWWW;

        // Sorting by name works together with the name that HeroBookReviewItem.SetItem gives each
        // item.
        gridItemList.sorting = UIGrid.Sorting.Alphabetic_HighLow;

        // Every endpoint URL below is built by appending a script name to mBaseURL. On live builds
        // the base comes from the message table, and otherwise a fixed address is used.
        if (MonoSingleton<GameSetting>.Instance.PublishType == PublishRangeType.LIVE) {
            mBaseURL = MessageManager.GetMessage( MessageID.eHeroReview_URL );
        }
        else {
            mBaseURL = "http://203.0.113.10:9000/ext/hero_review/";
        }
    }

	public void Set_Reviews( CardInfo cardInfo )
	{
        mEndOfItem = 0;
        mDeleteItemCount = 0;

        // mEndOfItem is already 0 here, so this hides every pooled item from the previous card.
        for( int i = mEndOfItem; i < mItemList.Count; ++i ){
            NGUITools.SetActive( mItemList[i].gameObject, false );
        }

        mBestId.Clear();
        mLastItem = null;
        mMyReview = null;
        NGUITools.SetActive( goEmpty, false );
        NGUITools.SetActive( goLoading, false );
        NGUITools.SetActive( goMore, false );

        lbPoint.text = string.Empty;
        mCardInfo = cardInfo;
        lbName_R.text = cardInfo.GetName;
		Utility.SetCardStar( spGrade_R, cardInfo.birth_grade, cardInfo.birth_grade, 3 );
		spArmyType_R.spriteName = Utility.GetArmyTypeName( (ArmyType)cardInfo.army_index );

        // Both coroutines start now, but the LOAD coroutine waits on mIsRecvBest. This keeps the
        // two from sharing mResultData at the same time and lets it page after the best items and
        // skip their ids.
        SendWWW( ReviewSendType.BEST );
        SendWWW( ReviewSendType.LOAD );
    }

	HeroBookReviewItem GetReviewItem()
	{
        HeroBookReviewItem item;
		// Items are handed out in order from the pool; mEndOfItem counts how many are in use, and
		// the pool only grows when it runs out.
		if( mEndOfItem < mItemList.Count ){
			item = mItemList[ mEndOfItem ];
		}
		else {
			GameObject go = UIInvert.AddChild( gridItemList.gameObject, goItemPref );
			item = go.GetComponent< HeroBookReviewItem >();
			mItemList.Add( item );
		}

        ++mEndOfItem;
		return item;
	}

    void SendWWW( ReviewSendType type, params object[] param )
    {
        switch( type )
        {
        case ReviewSendType.BEST:
            StartCoroutine( SendGetBestReview_CR() );
            break;
        case ReviewSendType.LOAD:
            StartCoroutine( SendGetReview_CR() );
            break;
        case ReviewSendType.WRITE:
            // WRITE expects a string and an int in that order, and LIKE and DELETE expect the
            // HeroBookReviewItem; other argument types throw on the cast.
            StartCoroutine( SendWriteReview_CR((string)param[0], (int)param[1]) );
            break;
        case ReviewSendType.LIKE:
            StartCoroutine( SendRecommendReview_CR((HeroBookReviewItem)param[0]) );
            break;
        case ReviewSendType.DELETE:
            StartCoroutine( SendDeleteReview_CR((HeroBookReviewItem)param[0]) );
            break;
        }
    }

    IEnumerator SendGetBestReview_CR()
    {
        // The flag is cleared so a LOAD started at the same time waits until this response is
        // handled.
        mIsRecvBest = false;
        mBestId.Clear();
        
        var url = string.Format( "{0}get_best_hero_review.php?ui={1}&sid={2}&cn={3}", mBaseURL,
                                 MonoSingleton<UserInfo>.Instance.UserIndex,
                                 MonoSingleton<UserInfo>.Instance.SessionID,
                                 mCardInfo.group_id );

        yield return StartCoroutine( SendWWW_CR( ReviewSendType.BEST, url ) );
        if( mIsSendResult ){
            double star = mResultData.GetDouble( "as" );
            lbPoint.text = star.ToString( "F2" );

            JSONArray jArr = mResultData.GetArray( "tl", true );
            if( jArr != null ){
                for( int i = 0; i < jArr.Length; ++i ){
                    JSONObject jObj = jArr[i].Obj;
                    S_ReviewInfo s = new S_ReviewInfo();
                    s.id = jObj.GetLong( "id", true );
                    s.user_index = jObj.GetLong( "ui", true );
                    s.name = jObj.GetString( "un", true );
                    s.level = jObj.GetInt( "ul", true );
                    s.contents = WWW.UnEscapeURL( jObj.GetString( "tx", true ) );
                    s.likeCount = jObj.GetInt( "rc", true );
                    s.isliked = jObj.GetBoolean( "ar", true );
                    s.write_time = jObj.GetString( "wt", true );
                    s.isBest = jObj.GetBoolean( "b", true );

                    // Reviews flagged best are recorded so the normal page skips them.
                    if( s.isBest ){
                        mBestId.Add( s.id );
                    }

                    mLastItem = GetReviewItem();
                    // The player's own review is marked isMe and remembered, so writing replaces
                    // this item and the button shows the my-review text.
                    if( s.user_index == MonoSingleton<UserInfo>.Instance.UserIndex ){
                        s.isMe = true;
                        mMyReview = mLastItem;
                    }
                    mLastItem.SetItem( s );
                }
            }

            // Unused pooled items after the last filled one are hidden.
            for( int i = mEndOfItem; i < mItemList.Count; ++i ){
                NGUITools.SetActive( mItemList[i].gameObject, false );
            }

            gridItemList.Reposition();

            MessageID mID = (mMyReview == null) ? MessageID.eHeroReview_WriteReview : MessageID.eHeroReview_MyReview;
            lbWriteButton.text = MessageManager.GetMessage( mID );
        }

        // Set even when the request failed, so a waiting LOAD still runs.
        mIsRecvBest = true;
    }

    IEnumerator SendGetReview_CR()
    {
        // Waits for the best response; each later LOAD passes straight through, because
        // mIsRecvBest stays true after the first.
        while( !mIsRecvBest ){
            yield return null;
        }

        // The id of the last shown item is sent as the paging cursor, and 0 asks for the first
        // page. For example, after items with ids 90 and 75, the next request sends nl=75.
        long lastItemID = (mLastItem == null) ? 0 : mLastItem.Info.id;
        var url = string.Format( "{0}get_hero_review.php?ui={1}&sid={2}&cn={3}&nl={4}", mBaseURL,
                                 MonoSingleton<UserInfo>.Instance.UserIndex,
                                 MonoSingleton<UserInfo>.Instance.SessionID,
                                 mCardInfo.group_id, lastItemID );

        yield return StartCoroutine( SendWWW_CR( ReviewSendType.LOAD, url ) );
        if( mIsSendResult ){
            JSONArray jArr = mResultData.GetArray( "tl", true );
            if( jArr != null ){
                for( int i = 0; i < jArr.Length; ++i ){
                    JSONObject jObj = jArr[i].Obj;
                    long id = jObj.GetLong( "id", true );
                    // Already shown as a best review.
                    if( mBestId.Contains( id ) ){
                        continue;
                    }

                    long ui = jObj.GetLong( "ui", true );
                    // The player's own review is left out of normal pages; it appears only through
                    // the best response or after writing.
                    if( ui == MonoSingleton<UserInfo>.Instance.UserIndex ){
                        continue;
                    }

                    S_ReviewInfo s = new S_ReviewInfo();
                    s.id = id;
                    s.user_index = ui;
                    s.name = jObj.GetString( "un", true );
                    s.level = jObj.GetInt( "ul", true );
                    s.contents = WWW.UnEscapeURL( jObj.GetString( "tx", true ) );
                    s.likeCount = jObj.GetInt( "rc", true );
                    s.isliked = jObj.GetBoolean( "ar", true );
                    s.write_time = jObj.GetString( "wt", true );

                    mLastItem = GetReviewItem();
                    mLastItem.SetItem( s );
                }
            }

            for( int i = mEndOfItem; i < mItemList.Count; ++i ){
                NGUITools.SetActive( mItemList[i].gameObject, false );
            }

            // The more button stays visible until the response sets "cl" to true.
            bool EOF = mResultData.GetBoolean( "cl", false );
            NGUITools.SetActive( goMore, !EOF );

            // Best items count too, so the empty marker shows only when nothing at all is listed.
            bool isEmpty = (mEndOfItem == 0);
            NGUITools.SetActive( goEmpty, isEmpty );

            gridItemList.Reposition();
            // The first page scrolls back to the top, while later pages keep the current scroll
            // position.
            if( lastItemID == 0 ){
                scrollItemList.ResetPosition();
            }
            else {
                scrollItemList.UpdatePosition();
            }
        }
    }

    IEnumerator SendWriteReview_CR( string review, int star )
    {
        // Only the review text is URL-escaped; it is stored unescaped below, the same way loaded
        // reviews are unescaped.
        var url = string.Format("{0}insert_hero_review.php?ui={1}&sid={2}&cn={3}&tx={4}&star={5}&un={6}&ul={7}",
                                 mBaseURL,
                                 MonoSingleton<UserInfo>.Instance.UserIndex,
                                 MonoSingleton<UserInfo>.Instance.SessionID,
                                 mCardInfo.group_id, WWW.EscapeURL( review ), star,
                                 MonoSingleton<UserInfo>.Instance.NickName,
                                 MonoSingleton<UserInfo>.Instance.Level );

        yield return StartCoroutine( SendWWW_CR( ReviewSendType.WRITE, url ) );
        if( mIsSendResult ){
            double point = mResultData.GetDouble( "as" );
            lbPoint.text = point.ToString( "F2" );

            S_ReviewInfo s = new S_ReviewInfo();
            s.id = mResultData.GetLong( "id", true );
            s.user_index = MonoSingleton<UserInfo>.Instance.UserIndex;
            s.name = MonoSingleton<UserInfo>.Instance.NickName;
            s.level = MonoSingleton<UserInfo>.Instance.Level;
            s.write_time = mResultData.GetString( "wt", true );
            s.contents = review;
            s.isMe = true;

            // Reuses the player's existing item, so a rewrite replaces it instead of adding a
            // second entry. A new pooled item is taken only when none is shown.
            if( mMyReview == null ){
                mMyReview = GetReviewItem();
            }
            mMyReview.SetItem( s );
            NGUITools.SetActive( goEmpty, false );

            gridItemList.Reposition();
            scrollItemList.ResetPosition();

            lbWriteButton.text = MessageManager.GetMessage( MessageID.eHeroReview_MyReview );
            MonoSingleton<AchManager>.Instance.Update_HeroChallenge(true, 4, AchievementEventType.eHC_4D_WRITE_REVIEW , 1);
        }
    }

    IEnumerator SendRecommendReview_CR( HeroBookReviewItem item )
    {
        var url = string.Format( "{0}recommend_hero_review.php?ui={1}&sid={2}&cn={3}&id={4}", mBaseURL,
                                 MonoSingleton<UserInfo>.Instance.UserIndex,
                                 MonoSingleton<UserInfo>.Instance.SessionID,
                                 mCardInfo.group_id, item.Info.id );

        yield return StartCoroutine( SendWWW_CR( ReviewSendType.LIKE, url ) );
        if( mIsSendResult ){
            int rc = mResultData.GetInt( "rc", true );
            item.Info.likeCount = rc;
            // The item's own info object is updated and re-rendered, which disables its like
            // button.
            item.Info.isliked = true;
            item.SetItem( item.Info );
        }
    }

    IEnumerator SendDeleteReview_CR( HeroBookReviewItem item )
    {
        var url = string.Format( "{0}delete_hero_review.php?ui={1}&sid={2}&cn={3}&id={4}", mBaseURL,
                                 MonoSingleton<UserInfo>.Instance.UserIndex,
                                 MonoSingleton<UserInfo>.Instance.SessionID,
                                 mCardInfo.group_id, item.Info.id );

        yield return StartCoroutine( SendWWW_CR( ReviewSendType.DELETE, url ) );
        if( mIsSendResult ){
            bool result = mResultData.GetBoolean( "dr", true );
            if( result ){
                double point = mResultData.GetDouble( "as" );
                lbPoint.text = point.ToString( "F2" );

                // The deleted item is hidden but stays counted in mEndOfItem, so visible items are
                // mEndOfItem minus mDeleteItemCount. For example, 5 used and 2 deleted leaves 3,
                // and the empty marker stays off.
                ++mDeleteItemCount;
                NGUITools.SetActive( item.gameObject, false );

                int count = (mEndOfItem - mDeleteItemCount);
                bool isEmpty = (count == 0);
                NGUITools.SetActive( goEmpty, isEmpty );

                if( item.Info.isMe ){
                    mMyReview = null;
                    lbWriteButton.text = MessageManager.GetMessage( MessageID.eHeroReview_WriteReview );
                }

                gridItemList.Reposition();
                scrollItemList.UpdatePosition();
            }
        }
    }

    IEnumerator SendWWW_CR( ReviewSendType type, string url )
    {
        // Cleared at the start so a timeout, network error, parse failure or error code all leave
        // it false for the caller.
        mIsSendResult = false;
        MonoSingleton<UIManager>.Instance.Lock("REVIEW", false, 1.0f);

        NGUITools.SetActive( goLoading, true );

        PacketType pt = RT2PT( type, true );
        // Only the part of the URL before '?' is logged for the request; the query string is not
        // included.
        LogManager.Log( LogType.Log, "[Send] {0} : {1} | ({3})\n{2}", (int)pt, pt, url.Split( '?' )[0], TimeManager.RealTimeSinceStartUp );

        using (WWW w = new WWW(url))
        {
            float time = 0.0f;

            // Polls each frame until the request finishes, reports an error, or 4 seconds of frame
            // time add up.
            while( !w.isDone && string.IsNullOrEmpty( w.error ) ){
                time += Time.deltaTime;
                if( time >= 4.0f ){ break; }
                yield return null;
            }

            MonoSingleton<UIManager>.Instance.UnLock( "REVIEW" );
            NGUITools.SetActive( goLoading, false );

            // Timeout is checked first, because breaking out at 4 seconds leaves the request
            // unfinished with no error.
            if( time >= 4.0f ){
                LogManager.Log( LogType.Error, "[LoadReviews_CR] Failed to send review : timeout" );
                MonoSingleton<UIManager>.Instance.ShowNotice( MessageID.eHeroReview_WWWError, 2.0f );
            }
            else if( !string.IsNullOrEmpty( w.error ) ){
                LogManager.Log( LogType.Error, "[LoadReviews_CR] Failed to send review : {0}", w.error );
                MonoSingleton<UIManager>.Instance.ShowNotice( MessageID.eHeroReview_WWWError, 2.0f );
            }
            else {
                pt = RT2PT( type, false );
                LogManager.Log( LogType.Log, "[Recv] {0} : {1} | ({3})\n{2}", (int)pt, pt, w.text, TimeManager.RealTimeSinceStartUp );

				mResultData = JSONObject.Parse( w.text.Trim() );
                // An unparsable response ends here with mIsSendResult still false and no notice
                // shown.
                if( mResultData == null ){ yield break; }
				Int32 ErrorCode = mResultData.GetInt( "error", true );
				if (ErrorCode != 0) {
					// Server error codes are reported under the response packet type.
					NetErrorMessage.Error(pt, ErrorCode);
                    yield break;
				}

                mIsSendResult = true;
            }
        }
    }

    PacketType RT2PT( ReviewSendType r, bool req_res )
    {
        // Maps a send type to a log packet id: 10000 plus twice the enum value, minus one for the
        // request. An enum value of 2 gives 10003 for the request and 10004 for the response.
        int start = 10000;
        int i = (int)r * 2;

        if( req_res ){
            --i;
        }

        return (PacketType)(start + i);
    }

	public void OnClick_WriteReview()
	{
        HeroBookReviewWriteUI ui = MonoSingleton<UIManager>.Instance.OpenUI( UI_ID.HeroBookReviewWriteUI, UI_ID.None ) as HeroBookReviewWriteUI;
        // An existing review of the player's is prefilled for editing; otherwise the input is
        // cleared.
        ui.SetReview = ( mMyReview != null ) ? mMyReview.Info.contents : string.Empty;
	}

	public void OnClick_MoreReview()
	{
        // Loads the next page after the last shown item, using the same cursor as the first load.
        SendWWW( ReviewSendType.LOAD );
	}
}

/// <summary>
/// Data for one review entry, filled from the service response or built locally after writing.
/// </summary>
public class S_ReviewInfo
{
    public long id;
    public long user_index;
    public int level;
    public string name;
    public string write_time;
    public bool isMe;
    public bool isBest;
    public string contents;
	public int likeCount;
	public bool isliked;
}

public class HeroBookReviewItem : MonoBehaviour
{
    public S_ReviewInfo Info
    {
        get { return mInfo; }
        set { mInfo = value; }
    }

	[SerializeField] UILabel	lbLevel	= null;
	[SerializeField] UILabel	lbName	= null;
	[SerializeField] UILabel	lbDate	= null;
	[SerializeField] GameObject	goBest	= null;
	[SerializeField] UILabel	lbContents	= null;
	[SerializeField] UIButton	btnLike	= null;
	[SerializeField] GameObject	goDelete= null;
	[SerializeField] UILabel	lbLikeCount	= null;

    bool mIsElipse = false;
    S_ReviewInfo mInfo = null;

	public void SetItem( S_ReviewInfo item )
	{
        mInfo = item;

		lbLevel.text = MessageManager.GetMessage( MessageID.eNormal_Level, item.level );
		lbName.text = item.name;
        lbDate.text = item.write_time;
        NGUITools.SetActive( goBest, item.isBest );
		lbContents.text = item.contents;
        // The entry counts as shortened when the label's processed text differs from the full
        // contents, and Tooltip_Show then shows the full text.
        mIsElipse = (lbContents.processedText.Equals( item.contents ) == false);

        // The player's own review shows a delete button instead of a like button; the like button
        // is disabled once the player has liked the review.
        NGUITools.SetActive( goDelete, item.isMe );
        NGUITools.SetActive( btnLike.gameObject, !item.isMe );
		btnLike.isEnabled = !(item.isliked);
        lbLikeCount.text = Utility.InsertComma( item.likeCount );

		// The name gives the best flag (2 or 1) followed by the id zero-padded to 64 digits, so
		// string order matches numeric order. With the grid's high-to-low name sorting, best
		// reviews come first and higher ids come before lower ones; for example, "2_…0005" sorts
		// above "1_…0900".
		name = string.Format( "{0}_{1:D64}", (item.isBest ? 2 : 1), item.id );
		NGUITools.SetActive( gameObject, true );
	}

	public void Click_Like()
	{
		HeroBookReview.WWWCallBack( ReviewSendType.LIKE, this );
	}

	public void Click_Delete()
	{
		HeroBookReview.WWWCallBack( ReviewSendType.DELETE, this );
	}

    public void Tooltip_Show()
    {
        // Only shortened entries show a tooltip; the others hide any tooltip already shown.
        if( mIsElipse ){
		    UITooltip.ShowSimpleText(mInfo.contents, transform);
        }
        else {
            UITooltip.Hide();
        }
    }
}
