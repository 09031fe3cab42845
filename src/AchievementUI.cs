/*
 * Hosts the achievement type tabs and switches between two panels. Daily and scenario types go to
 * scNormal, and normal and special types go to scLink. Create must run before Open, since it
 * collects the Tab_Item children and binds each tab's index to Click_Tab. That index is cast
 * straight to AchievementType, so child order must match the enum.
 */
using UnityEngine;

public class AchievementUI : UIBase
{
	#region SerializeField Var
	[SerializeField] private GameObject goTabRoot;
	[SerializeField] private GameObject[] goNewIcons;
	[SerializeField] private Achievement_Normal scNormal;
	[SerializeField] private Achievement_Link scLink;
	#endregion
	
	private Tab_Item[] mTabList;
	
	private AchManager.AchievementType mCurrTab;
		
	public Achievement_Normal GetNormal { get { return scNormal; } }
	public Achievement_Link GetLink { get { return scLink; } }
	
	public override void Create()
	{
		base.Create();
		
		// 여기서 탭 정보를 넣어준다
		mTabList = goTabRoot.GetComponentsInChildren<Tab_Item>(true);
		
		for (int i = 0; i < mTabList.Length; ++i)
		{
			mTabList[i].SetTabNum = i;
			mTabList[i].SetOnClick = Click_Tab;
			mTabList[i].SetOn = false;
		}
	}
	
	public override void Open()
	{
		base.Open();
		 
		// Clears the highlight left from the previous open before resetting to daily. On the first
		// Open, mCurrTab holds the enum's zero value.
		mTabList[(int)mCurrTab].SetOn = false;
		
		mCurrTab = AchManager.AchievementType.eDaily;
		
		Update_New();
		
		Update_UI(true);
	}
	
	public override void Close()
	{
		base.Close();
		
		// 업적 잠금 정보가 바뀌어있을 수 있으니 꼭 메뉴 UI에 알려주자.
		MainUI main = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.MainUI) as MainUI;
		
		if (main != null)
		{
			main.GetMenuUI.Update_Achievement();
		}
	}
	
	#region 업적 UI 관리
	// 신규유니 체크
	public void Update_New()
	{
		for (int i = 0; i < goNewIcons.Length; i++)
		{
			// The icon index is cast to the type, so goNewIcons must follow enum order.
			AchManager.AchievementType type = (AchManager.AchievementType)i;
			
			int newUnitCount = MonoSingleton<AchManager>.Instance.GetCompletableCount(type);
			
			// 신규유니가 있다면 켜주고 아니라면 꺼줌
			NGUITools.SetActive(goNewIcons[i], newUnitCount > 0);
		}
	}
	
	public void Update_UI(bool isReset = true)
	{
		// Achievement_Item calls this with false after a claim, which keeps the scroll position
		// instead of resetting it.
		mTabList[(int)mCurrTab].SetOn = true;
		
		// 모두 끄고 시작하자~
		NGUITools.SetActive(scNormal.gameObject, false);
		NGUITools.SetActive(scLink.gameObject, false);
		
		// A type not listed here leaves both panels hidden.
		switch (mCurrTab)
		{
			case AchManager.AchievementType.eDaily:
			case AchManager.AchievementType.eScenario:
				scNormal.Show_UI(mCurrTab, isReset);
				break;
			
			case AchManager.AchievementType.eNormal:
			case AchManager.AchievementType.eSpecial:
				scLink.Show_UI(mCurrTab, isReset);
				break;
		}
	}
	
	public void Click_Tab(int num) 
	{
		AchManager.AchievementType type = (AchManager.AchievementType)num;
		
		if (type == mCurrTab)
		{
			return;
		}
		
		mTabList[(int)mCurrTab].SetOn = false;
		
		mCurrTab = type;
		
		Update_UI(true);
	}
	#endregion
}
