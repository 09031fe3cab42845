/*
 * Drives a campaign screen that switches between an episode list and the chapter view of one
 * selected episode, under a row of difficulty tabs. Create gathers the tabs and initialises both
 * child views; Open restores the saved difficulty, refreshes the view that isEpisode picks and
 * shows only that one. Click_EpisodeTab flips isEpisode, tweens the chapter root in or out over
 * 0.5 s, and starts a coroutine that swaps which view is active once the tween has run.
 * selectEpisode and currDiff are shared by every refresh; the chapter-side paths read
 * selectEpisode without a null check, so they need an episode to have been clicked first.
 */
using UnityEngine;

public class CampaignUI : UIBase
{
	#region Variable
	[SerializeField] private Campaign_Episode scEpisode;
	[SerializeField] private Campaign_Chapter scChapter;

	[SerializeField] private Transform tfNomalPanel;
	[SerializeField] private Transform tfExtendPanel;

	[SerializeField] private GameObject goDiffRoot;
	[SerializeField] private GameObject goChapterRoot;

	/// <summary>
	/// Filled in Create in child order, so index i always stands for the difficulty whose enum
	/// value is i + 1.
	/// </summary>
	private Campaign_Diff[] tabDiffs = null;
	private Campaign_Diff currTab = null;

	private Campaign_Episode_Item selectEpisode;

	private DifficultyType currDiff = DifficultyType.eEasy;

	/// <summary>
	/// True while the episode list is shown, false while the chapter view is shown; only
	/// Click_EpisodeTab changes it.
	/// </summary>
	private bool isEpisode = true;
	#endregion

	#region Property
	public Campaign_Episode GetEpisode
	{
		get { return scEpisode; }
	}

	public Campaign_Chapter GetChapter
	{
		get { return scChapter; }
	}

	public DifficultyType GetDifficulty
	{
		get { return currDiff; }
	}
	#endregion

	public override void Create()
	{
		base.Create();

		// Passing true also collects tabs that are inactive at creation time.
		tabDiffs = goDiffRoot.GetComponentsInChildren<Campaign_Diff>(true);

		for (int i = 0, length = tabDiffs.Length; i < length; i++)
		{
			// A tab is locked when its index reaches the limit; if the limit were 3, tabs 0 to 2
			// stay open and every later tab is locked.
			tabDiffs[i].SetLock = (i >= GameInfoTable.MAX_DIFFICULTY_ADV);
			tabDiffs[i].SetOn = false;

			// Tab 0 gets enum value 1, tab 1 value 2, and so on; Update_DiffTab relies on this to
			// find a tab again with value − 1.
			tabDiffs[i].DiffType = (DifficultyType)(i + 1);
		}
		scEpisode.Init_UI();
		scChapter.Init_UI();
	}

	public override void Open()
	{
		base.Open();

		var quickUi = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.QuickMenuUI, UI_ID.CampaignUI) as QuickMenuUI;
		quickUi.Init_UI(true, true);

		// DontRequireReceiver keeps SendMessage from logging an error when nothing on the top UI
		// handles SetTopUI.
		MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.TopUI, UI_ID.None).SendMessage("SetTopUI", UI_ID.CampaignUI, SendMessageOptions.DontRequireReceiver);
		MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.SimpleChatUI, UI_ID.None);

		// Must run before Update_UI so currDiff already holds the saved difficulty when the views
		// are refreshed.
		Update_DiffTab();
		Update_UI();

		NGUITools.SetActive(scEpisode.gameObject, isEpisode);
		NGUITools.SetActive(scChapter.gameObject, !isEpisode);
	}

	private void Update_DiffTab()
	{
		// During the tutorial the saved difficulty is forced to 1, so the first tab is always
		// chosen.
		if (MonoSingleton<TutorialManager>.Instance.IsTutorialPlaying)
		{
			MonoSingleton<SaveDataManager>.Instance.SetUserData(SaveDataType.DIFFICULTY_CAMPAIGN, 1);
		}

		// Defaults to 1 when nothing is stored; the value is both the difficulty and a 1-based tab
		// index, so a stored 3 turns on tabDiffs[2].
		var tabIndex = MonoSingleton<SaveDataManager>.Instance.GetUserData(SaveDataType.DIFFICULTY_CAMPAIGN, 1);

		currDiff = (DifficultyType)tabIndex;
		tabDiffs[tabIndex - 1].SetOn = true;
		currTab = tabDiffs[tabIndex - 1];
		currTab.DiffType = currDiff;
	}

	private void Update_UI()
	{
		if (isEpisode)
		{
			// -1 stands for no selected episode.
			var episodeNum = selectEpisode == null ? -1 : selectEpisode.GetEpisodeInfo.episode_num;
			
			scEpisode.Update_UI(currDiff, episodeNum);
			scEpisode.Update_Event_UI();
		}
		else
			scChapter.Update_UI(currDiff, selectEpisode.GetEpisodeInfo.episode_num);
	}

	/// <summary>
	/// The episode view is always refreshed; the chapter view only while it is the one on screen.
	/// </summary>
	public void Update_SpecialCampaign()
	{
		scEpisode.Update_SpecialCampaign();

		if (!isEpisode)
			scChapter.Update_SpecialCampaign((int)currDiff, selectEpisode.GetEpisodeInfo.episode_num);
	}

	public void Toggle_Difficulty(Campaign_Diff diff)
	{
		currDiff = diff.DiffType;
		// Saved so that the next Open restores this tab.
		MonoSingleton<SaveDataManager>.Instance.SetUserData(SaveDataType.DIFFICULTY_CAMPAIGN, (int)currDiff);

		// currTab stays null until Update_DiffTab has run at least once.
		if (currTab != null)
		{
			currTab.SetOn = false;
		}
		currTab = diff;
		currTab.SetOn = true;

		var episodeNum = selectEpisode == null ? -1 : selectEpisode.GetEpisodeInfo.episode_num;

		// The episode view is refreshed even while hidden, so it is current when the user switches
		// back to it.
		scEpisode.Update_UI(currDiff, episodeNum);

		if (!isEpisode)
			scChapter.Update_UI(currDiff, selectEpisode.GetEpisodeInfo.episode_num);
	}

	/// <summary>
	/// Each call toggles between the two views whichever item is passed, and the item becomes
	/// selectEpisode in both directions.
	/// </summary>
	public void Click_EpisodeTab(Campaign_Episode_Item episode)
	{
		if (MonoSingleton<TutorialManager>.Instance.IsTutorialPlaying)
		{
			// The tutorial overlay is closed and a lock is taken under the key "Tutorial";
			// Update_TabUI_CR reopens the overlay and releases that key after the tween.
			MonoSingleton<UIManager>.Instance.Lock("Tutorial", false, 1.0f);
			MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.TutorialUI, false);
		}

		isEpisode = !isEpisode;
		selectEpisode = episode;

		scEpisode.Update_TabUI(isEpisode);

		if (isEpisode)
		{
			scEpisode.Update_UI(currDiff, -1);
			// Going back to the list slides the chapter root 310 units down; opening a chapter
			// slides it back to the origin, both over 0.5 s.
			var twPos = TweenPosition.Begin(goChapterRoot, 0.5f, Vector3.down * 310);
			twPos.method = UITweener.Method.EaseInOut;
		}
		else
		{
			// The chapter view is filled before it slides in, so it shows the right data during
			// the tween.
			scChapter.Update_UI(currDiff, selectEpisode.GetEpisodeInfo.episode_num);
			scChapter.ShowChapter_UI(true);
			var twPos = TweenPosition.Begin(goChapterRoot, 0.5f, Vector3.zero);
			twPos.method = UITweener.Method.EaseInOut;
		}
		StartCoroutine(Update_TabUI_CR());
		// The clicked item moves to the extend panel right away in both directions; only the
		// coroutine, on the return to the list, moves it back.
		ChangePanel_EpisodeTab(episode.transform, true);
	}

	private System.Collections.IEnumerator Update_TabUI_CR()
	{
		// The "Episode" lock is held for the whole 0.5 s wait, which matches the tween length, and
		// released at the end.
		MonoSingleton<UIManager>.Instance.Lock("Episode", false, 1.0f);

		yield return new WaitForSeconds(0.5f);

		// Restores the tutorial overlay closed in Click_EpisodeTab and moves the tutorial one step
		// on.
		if (MonoSingleton<TutorialManager>.Instance.IsTutorialPlaying)
		{
			MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.TutorialUI, UI_ID.None);
			MonoSingleton<TutorialManager>.Instance.NextTutorial();
			MonoSingleton<UIManager>.Instance.UnLock("Tutorial");
		}
		if (isEpisode)
		{
			NGUITools.SetActive(scChapter.gameObject, false);
			NGUITools.SetActive(GetEpisode.gameObject, true);

			scChapter.ShowChapter_UI(false);
			// The item is put back into the normal panel only after the tween has finished.
			ChangePanel_EpisodeTab(selectEpisode.transform, false);
		}
		else
		{
			NGUITools.SetActive(scChapter.gameObject, true);
			NGUITools.SetActive(GetEpisode.gameObject, false);
		}

		MonoSingleton<UIManager>.Instance.UnLock("Episode");
	}

	private void ChangePanel_EpisodeTab(Transform tf, bool isMove)
	{
		tf.parent = isMove ? tfExtendPanel : tfNomalPanel;

		// Switching the object off and on puts its widgets through a disable and enable under the
		// new parent panel.
		NGUITools.SetActive(tf.gameObject, false);
		NGUITools.SetActive(tf.gameObject, true);
	}

	/// <summary>
	/// Click_EpisodeTab toggles, so this reaches the chapter view only when the episode list is
	/// showing; afterwards the one-time open request in TempValue is reset to HOME.
	/// </summary>
	public void Force_Open(int episodeNum)
	{
		var ui = scEpisode.GetEpisodeItem(episodeNum);

		Click_EpisodeTab(ui);

		TempValue.FirstOpenType = TempValue.OpenUIType.HOME;
		TempValue.FirstOpenType_Extra = 0;
	}
}
