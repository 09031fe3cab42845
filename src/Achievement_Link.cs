using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 업적 링크 : 연결된 업적이 존재하는 업적. 일반/특수 업적에서 사용
/// 상위 업적을 하나 달성해야 다음 업적이 달성 가능
/// </summary>

public class Achievement_Link : MonoBehaviour
{
    #region SerializeField Var
    [SerializeField] private UIScrollView svRight;
	[SerializeField] private UIGrid gridRight;
	[SerializeField] private GameObject prefRight;
	[SerializeField] private UIScrollView svLeft;
	[SerializeField] private UIGrid gridLeft;
	[SerializeField] private GameObject prefLeft;
	
	[SerializeField] private GameObject goPlus;		// 업적이 Two Reward일 때
	// plus
	[SerializeField] private UITexture texHero;
	[SerializeField] private UISprite spStar;
	[SerializeField] private UISprite[] spRewardIcon;
	[SerializeField] private UILabel[] lbRewardCount;
	// plus
	[SerializeField] private GameObject goOne;		// 업적이 One Reward
	[SerializeField] private UITexture texHeroOne;
	[SerializeField] private UISprite spStarOne;
	[SerializeField] private UISprite spRewardIconOne;
	[SerializeField] private UILabel lbRewardCountOne;
	[SerializeField] private GameObject goCompleted;	// 완료 보상받았을 때
	#endregion

	// 실제 이루어지는 업적 리스트(오른쪽 스크롤뷰)
	private List<Achievement_Item> mAchievementList = new List<Achievement_Item>();
	// 업적 탭 리스트(왼쪽 스크롤뷰)
	private List<Achievement_Tab_Item> mTabList = new List<Achievement_Tab_Item>();
	
	private int mCurrTab;		// 현재 탭번호
	private AchManager.AchievementType mCurrType = AchManager.AchievementType.eNormal;
	
	public void Show_UI(AchManager.AchievementType type, bool isReset)
	{
		NGUITools.SetActive(gameObject, true);
		
		// 첫화면 셋팅 소소한 부분
		if (isReset)
		{
			// Tab index and type change only on reset; a refresh after a claim keeps the current
			// tab.
			mCurrTab = 0;
			mCurrType = type;
		}
		
		// 좌측 탭 리스트 정보들
		List<AchievementLinkInfo> linkInfoList = null;
		
		if (type == AchManager.AchievementType.eNormal)
		{
			// linkInfoList stays null for any type other than normal or special, so this must only
			// be called with those two.
			linkInfoList = AchievementNorMainTable.GetList;
		}
		else if (type == AchManager.AchievementType.eSpecial)
		{
			linkInfoList = AchievementSpeMainTable.GetList;
		}
		
		for (int i = 0; i < linkInfoList.Count; i++)
		{
			AchievementLinkInfo info = linkInfoList[i];
			
			Achievement_Tab_Item tabItem = null; // 탭 아이템
			
			// Tab objects are pooled: new ones are created only when more are needed, and extra
			// ones are hidden rather than destroyed.
			if (i >= mTabList.Count) // 탭이 기존 리스트보다 크면 새로 생성
			{
				GameObject item = UIInvert.AddChild(gridLeft.gameObject, prefLeft);
				tabItem = item.GetComponent<Achievement_Tab_Item>();
				mTabList.Add(tabItem);
			}
			else // 탭이 기존의 리스트보다 작다면 기존의 리스트에서 가져옴
			{
				tabItem = mTabList[i];
			}
			
			NGUITools.SetActive(tabItem.gameObject, true); // 켜주자
			tabItem.SetTab(i, type, info, OnClick_Tab); // 정보 연결
			
			if (i == mCurrTab)
			{
				// 현재 탭이면 선택
				tabItem.SetOn = true;
			}
		}
		
		// 자투리 아이템이 존재하면 얘네는 잠자는 숲 속의 공주님이야 깨우지마
		for (int i = linkInfoList.Count; i < mTabList.Count; i++)
		{
			NGUITools.SetActive(mTabList[i].gameObject, false);
		}
		
		// 탭 리스트 리포지션 후 스크롤
		UpdateScroll(isReset, true);
		
		// 다음으로 리스트 업 ! 
		Update_UI(isReset);
	}
	
	// 오른쪽 리스트 정보 가져오기
	private void Update_UI(bool isReset = true) 
	{
		mTabList[mCurrTab].SetOn = true;
		
		// mCurrTab must be a valid index into the tabs filled in Show_UI.
		AchievementEventType mainId = mTabList[mCurrTab].GetInfo.id;
		
		// 서브 업적 정보들
		List<AchievementInfo> achList = null;
		
		if (mCurrType == AchManager.AchievementType.eNormal)
		{
			// The detail table is keyed by main achievement id; a missing key throws.
			achList = AchievementNorDetailTable.GetList[mainId];
		}
		else if (mCurrType == AchManager.AchievementType.eSpecial)
		{
			achList = AchievementSpeDetailTable.GetList[mainId];
		}
		
		for (int i = 0; i < achList.Count; i++)
		{
			AchievementInfo info = achList[i];
			
			Achievement_Item achItem = null;
			
			if (i >= mAchievementList.Count) 			// 기존 리스트 크기보다 크면 새로 만들어준다 ...
			{
				GameObject item = UIInvert.AddChild(gridRight.gameObject, prefRight);
				achItem = item.GetComponent<Achievement_Item>();
				mAchievementList.Add(achItem);
			}
			else 										// 기존 리스트에서 가져옴
			{
				achItem = mAchievementList[i];
			}
			
			NGUITools.SetActive(achItem.gameObject, true);			// 켜던지
			achItem.SetUI(info); 									// 세팅하든지 ...
		}
		
		// 자투리 아이템이 존재하면 얘네도 잠을 재우자
		for (int i = achList.Count; i < mAchievementList.Count; i++)
		{
			NGUITools.SetActive(mAchievementList[i].gameObject, false);
		}
		
		// Numeric sorting reads the names set by Achievement_Item.GetSortName, so it is assigned
		// after every SetUI call and before Reposition.
		gridRight.sorting = UIGrid.Sorting.Numeric_LowHigh; 		// 이게 제일 마지막에 실행되어야 한다. 다른거 하나 실행하고 시키면 이상해짐.
		
		// 그리드 정렬 + 스크롤
		UpdateScroll(isReset, false);
		
		// 보상 받아와서 설정
		SetReward();
	}
	
	private void SetReward()
	{
		AchievementInfo.RewardInfo [] rewardInfo = mTabList[mCurrTab].GetInfo.reward;
		
		// 모든 보상들 UI 가려주기
		NGUITools.SetActive(texHero.gameObject, false);
		NGUITools.SetActive(texHeroOne.gameObject, false);
		NGUITools.SetActive(goPlus, false);
		NGUITools.SetActive(goOne, false);
		
		// 단일 보상이라면 true
		bool isOne = rewardInfo[1].reward_type == (int)AchManager.RewardType.eNone;
		
		if (isOne) // 하나 보상이라면
		{
			NGUITools.SetActive(goOne, true);
			
			SetReward_Display(rewardInfo[0], texHeroOne, spStarOne, spRewardIconOne, lbRewardCountOne);
		}
		else // 두개의 보상이라면
		{
			NGUITools.SetActive(goPlus, true);
			
			for (int i = 0; i < 2; i++)
			{
				// Both slots share texHero and spStar, so if both are character rewards the second
				// overwrites the first.
				SetReward_Display(rewardInfo[i], texHero, spStar, spRewardIcon[i], lbRewardCount[i]);
			}
		}
		
		// 보상을 받았다면 완료 라벨 보여주기
		S_Achievement info = MonoSingleton<AchManager>.Instance.GetAchievemenetInfo(mTabList[mCurrTab].GetInfo.id);
		
		NGUITools.SetActive(goCompleted, info.State == AchManager.AchievementState.eComplted);
	}
	
	private void SetReward_Display(AchievementInfo.RewardInfo info, UITexture texHero, UISprite spStar, UISprite spRewardIcon, UILabel lbRewardCount)
	{
		if (info.reward_type == (int)AchManager.RewardType.eNone)
		{
			NGUITools.SetActive(lbRewardCount.gameObject, false);		// 보상이 null이라면 보기에 안좋으니까 가려줬음
		}
		else if (info.reward_type == (int)AchManager.RewardType.eItem)
		{
			NGUITools.SetActive(lbRewardCount.gameObject, true);
			
			ItemInfo itemInfo = ItemTable.GetItemInfo(info.reward_index);
			if (itemInfo != null)
			{
				spRewardIcon.spriteName = itemInfo.icon_name;
			}
			
			lbRewardCount.text = "x" + Utility.InsertComma(info.reward_value);
		}
		else if (info.reward_type == (int)AchManager.RewardType.eCharacter)
		{
			NGUITools.SetActive(lbRewardCount.gameObject, false);
			NGUITools.SetActive(texHero.gameObject, true);
			
			CardInfo cardInfo = CardTable.GetCardInfo(info.reward_index);
			
			// 성급 입력
			Utility.SetCardStar(spStar, cardInfo);
			
			// 이미지 입력, 네이밍을 그 정보에 맞게 바꿔줄 필요가 있다
			ImageManager.LoadImage(texHero, ImageManager.ImageType.Hero_Mini, cardInfo.image_name);
			
			// The card index is stored in the object name so that OnClick_Hero can read it back
			// with int.Parse.
			texHero.gameObject.name = cardInfo.index.ToString();
		}
		else if (info.reward_type == (int)AchManager.RewardType.eEXP)
		{
			NGUITools.SetActive(lbRewardCount.gameObject, true);
			
			spRewardIcon.spriteName = "icon_exp";
			
			lbRewardCount.text = "x" + Utility.InsertComma(info.reward_value);
		}
	}

	private void UpdateScroll(bool isReset, bool isTab)
	{
		UIGrid grid = isTab? gridLeft : gridRight;
		UIScrollView sv = isTab? svLeft : svRight;
		
		// Reposition must come before the scroll update so the scroll view measures the new
		// layout.
		grid.Reposition();
		
		if (isReset)
		{
			sv.ResetPosition();
		}
		else 
		{
			sv.UpdatePosition();
		}
	}
	
	private void OnClick_Tab(int tab)			// 탭을 눌렀을 때
	{
		if (tab == mCurrTab)
		{
			return;
		}
		
		mTabList[mCurrTab].SetOn = false;
		
		mCurrTab = tab;
		
		Update_UI(true);
	}
	
	public void OnClick_Hero(GameObject obj) 	// 인물 누르면 인물 정보 보여주기
	{
		// obj.name must be a card index written by SetReward_Display, otherwise int.Parse throws.
		int id = int.Parse(obj.name);

		CardInfo cardInfo = CardTable.GetCardInfo(id);

        if (cardInfo != null)
		{
			CardDetailUI cardDetail = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.CardDetailUI, UI_ID.None) as CardDetailUI;
			cardDetail.SetHero(true, cardInfo, 1, obj.transform, true);         // 수치를 몰라서 레벨 1로 넣었음.
		}
	}
}
