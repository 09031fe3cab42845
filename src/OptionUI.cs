/*
 * An options window with Game, Language and Info tabs. Create wires each Tab_Item under the grid,
 * inactive ones included, to Click_Tab with its child index. Open shows the current tab's panel,
 * and Close saves the game options.
 */
using UnityEngine;

public class OptionUI : UIBase 
{
	#region SerializeField

	[SerializeField] UIGrid gridTabRoot;

	[SerializeField] Option_Game scGame;
	[SerializeField] Option_Language scLanguage;
	[SerializeField] Option_Info scInfo;

	#endregion

	Tab_Item[] mTab;

	private TabType mTabType;

	public Option_Info GetInfo { get { return scInfo; } }

	public override void Create()
	{
		base.Create();

		//버튼 설정
		mTab = gridTabRoot.GetComponentsInChildren<Tab_Item>(true);
		for(int i = 0; i < mTab.Length; i++)
		{
			mTab[i].SetOn = false;
			mTab[i].SetOnClick = Click_Tab;
			// The index is cast straight to TabType, so child order must match eGame, eLanguage,
			// eInfo.
			mTab[i].SetTabNum = i;
		}

		gridTabRoot.Reposition();
	}

	public override void Open()
	{
		base.Open();

		Update_UI();
	}

	public override void Close()
	{
		base.Close();

		scGame.Save_GameOption();
	}

	#region Function
	
	private void Update_UI()
	{
		// Only the current tab is switched on here, since Click_Tab switches the old one off
		// first. mTabType starts at eGame, so the first open shows the game panel.
		mTab[(int)mTabType].SetOn = true;
		
		NGUITools.SetActive(scGame.gameObject, false);
		NGUITools.SetActive(scLanguage.gameObject, false);
		NGUITools.SetActive(scInfo.gameObject, false);
		
		switch (mTabType)
		{
		case TabType.eGame:
			scGame.Show_UI();
			break;
			
		case TabType.eLanguage:
			scLanguage.Show_UI();
			break;
			
		case TabType.eInfo:
			scInfo.Show_UI();
			break;		
		}
	}
	
	private void Click_Tab(int tabNum)
	{
		TabType type = (TabType)tabNum;
		//버튼 누르기 이전과 동일하다면 리턴
		if (type == mTabType)
			return;
		
		mTab[(int)mTabType].SetOn = false;
		
		mTabType = type;
		
		Update_UI();
	}
	
	#endregion

	#region Nested

	private enum TabType
	{
		eGame = 0,
		eLanguage,
		eInfo,
	}

	#endregion
}
