/*
 * Holds the per-user contribution list for one conquest battle and animates its window. The owner
 * feeds the user list, the battle info and the total HP through write-only properties; UpdateList
 * fills pooled rows from them, and ShowUI plays the open, change or close clip while UIManager is
 * locked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ECInfo_BattleDetail : MonoBehaviour
{
	public enum AnimationType
	{
		OPEN,
		CLOSE,
		CHANGE,
		/// <summary>
		/// SHOW and SIBLING carry the same values as OPEN and CHANGE, so they play the same clips.
		/// </summary>
		SHOW = OPEN,
		SIBLING = CHANGE,
	}

	[SerializeField]
	private SwitchAnimation		animWindow;
	[SerializeField]
	private UIScrollView		svDetail;
	[SerializeField]
	private UIGrid				gridDetail;
	[SerializeField]
	private GameObject			prefEmpireDetailItem;

	private	List<S_ECDetailUserInfo>	mUserInfoList;
	private	S_EmpireConquestInfo		mECInfo;
	private float					mTotalHP;

	private List<ECInfo_BattleDetail_Item> mDetailList	= new List<ECInfo_BattleDetail_Item>();
	//===================================================================================
	public List<S_ECDetailUserInfo> SetUsreInfoListt	
	{ 
		set { mUserInfoList = value; }	
	}
	
	//-----------------------------------------------------------------------------------
	public S_EmpireConquestInfo	SetECInfo	
	{ 
		set { mECInfo = value; }	
	}
	//-----------------------------------------------------------------------------------
	public float	SetTotalHP
	{
		set	{	mTotalHP	= value;	}
	}
	//===================================================================================
	public void	ShowUI( AnimationType animType )
	{
		StartCoroutine( ShowUI_CR(animType) );
	}
	//-----------------------------------------------------------------------------------
	IEnumerator ShowUI_CR( AnimationType animType )
	{
		// The lock holds for the whole clip, polled once per frame, and the same key releases it
		// once isPlaying turns false.
		MonoSingleton<UIManager>.Instance.Lock("ECDetail");

		if ( animType == AnimationType.OPEN )
		{
			animWindow.Play("ec_info_detail_open");
		}		
		else if ( animType == AnimationType.CHANGE )
		{
			animWindow.Play("ec_info_detail_change");
		}
		else if ( animType == AnimationType.CLOSE )
		{
			animWindow.Play("ec_info_detail_close");
		}

		while ( animWindow.isPlaying )
		{
			yield return null;
		}
		MonoSingleton<UIManager>.Instance.UnLock("ECDetail");
	}
	//-----------------------------------------------------------------------------------
	private void UpdateList()
	{
		// Both the user list and the battle info must be set; otherwise the rows are left
		// untouched.
		if ( mUserInfoList == null || mECInfo == null )
			return;

		int	i	= 0;
		for(; i<mUserInfoList.Count; i++ )
		{
			S_ECDetailUserInfo	info	= mUserInfoList[i];
			ECInfo_BattleDetail_Item	newItem	= null;			
			// Rows are pooled: new ones are instantiated only when the list outgrows the pool, and
			// the second loop hides the surplus, so a shorter list never destroys rows.
			if ( i >= mDetailList.Count )
			{
				GameObject go	= UIInvert.AddChild( gridDetail.gameObject, prefEmpireDetailItem );
				newItem			= go.GetComponent<ECInfo_BattleDetail_Item>();
				mDetailList.Add( newItem );
			}
			else
			{
				newItem	= mDetailList[i];
			}

			NGUITools.SetActive( newItem.gameObject, true );
			// Rank is the 1-based list position, so rows are ranked in the order the list arrives.
			newItem.SetDetail( info, mECInfo.duid, i+1, mTotalHP, info.isAttacking );
			newItem.gameObject.name	= string.Format("{0}", info.total_point );
		}

		for(; i<mDetailList.Count; i++ )
		{
			NGUITools.SetActive( mDetailList[i].gameObject, false );
		}

		gridDetail.Reposition();
		svDetail.ResetPosition();
	}
}
