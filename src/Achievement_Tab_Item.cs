using UnityEngine;

/// <summary>
/// Left-side tab for one main achievement: progress bar, lock marker and completable marker.
/// </summary>
public class Achievement_Tab_Item : MonoBehaviour
{
    #region SerializeField Var
    [SerializeField] private GameObject goSelect;
    [SerializeField] private GameObject goLock;				// 잠긴상태
    [SerializeField] private GameObject goNew;				// 달성 가능 업적 표시

    [SerializeField] private UIProgressBar barStep;			// 진행도
    [SerializeField] private UILabel lbCount;				// 진행도 보여주는 라벨
    [SerializeField] private UILabel lbTitle; 				// 업적 이름
    #endregion

    // 순서와 클릭했을 때 메인 UI에게 알려주기 위한 것들
    private int mNum;
	private System.Action<int> mClickCallback;
	
	// 업적 중 메인 업적의 정보
	private AchievementLinkInfo mInfo;
	public AchievementLinkInfo GetInfo { get { return mInfo; } }
	
	// 업적 유저 정보
	private S_Achievement mAchievement;
	public S_Achievement GetAchievement { get { return mAchievement; } }
	
	public void SetTab(int num, AchManager.AchievementType type, AchievementLinkInfo info, System.Action<int> callback) // 파라미터는 순서번호, 메인 업적 정보, 클릭했을 때 콜백 함수
	{
		// 값을 받아서 저장시키자
		mNum = num;
		mInfo = info;
		mClickCallback = callback;
		
		// 진행 상황을 보기 위해 유저 정보 저장한거 가져옴
		mAchievement = MonoSingleton<AchManager>.Instance.GetAchievemenetInfo(info.id);
		
		// 정보 입력
		lbTitle.text = info.GetTitle;
		
		SetLock = false;
		SetOn = false;		// 일단 꺼준다 ...
		
		// Only normal achievements are locked; the tab stays locked until the previous achievement
		// is completed.
		if (type == AchManager.AchievementType.eNormal && info.prev_index > 0)
		{
			// 전에 업적이 있는데 그 업적 완료를 안했으면 잠금 UI 보여주기
			S_Achievement lockInfo = MonoSingleton<AchManager>.Instance.GetAchievemenetInfo(info.prev_index);
			
			// If there is no user record for the previous achievement, the tab stays unlocked.
			if (lockInfo != null)
			{
				if (lockInfo.State != AchManager.AchievementState.eComplted)
				{
					SetLock = true;
				}
			}
		}
		
		Update_CompletableCount(); // 달성 가능 업적 있는 지 체크
	}
	
	public bool SetLock // 잠금 상태면 단계 UI를 꺼주기
	{
		set
		{
			NGUITools.SetActive(goLock, value);
			NGUITools.SetActive(barStep.gameObject, !value);
			
			// 아까는 업적 UI에 진행할 수 있는 업적이 있는 지 확인해야 해서 SetProgress에 Update 뺐는데
			// 이렇게하니 잠겨있는 상태에서도 진행수치가 완료버튼에서 바뀌는거 체크함,,, 이거 수정함. 
			if (!value)
			{
				// Progress is written only when unlocked, so a locked tab keeps its hidden bar
				// unchanged.
				SetProgress();
			}
		}
	}
	
	public bool SetOn
	{
		set
		{
			NGUITools.SetActive(goSelect, value);
		}
	}
	
	public void UpdateState() // 업적 상태 변화 생겼을 때 업데이트 UI
	{
		SetProgress();
		
		Update_CompletableCount(); // 달성 가능 업적 있는 지 체크
	}
	
	private void SetProgress()
	{
		// 진행도
		lbCount.text = string.Format("({0}/{1})", mAchievement.Count, mAchievement.NeedCount);
		
		// 단계 UI
		barStep.value = (float)mAchievement.Count / (float)mAchievement.NeedCount;
	}
	
	// 달성 가능한 업적이 있으면 신규유니 UI해주기
	private void Update_CompletableCount()
	{
		// Counts completable sub-achievements under this main id only.
		int newCount = MonoSingleton<AchManager>.Instance.GetCompletableCount(mAchievement.Type, (int)mInfo.id);
		
		NGUITools.SetActive(goNew, newCount > 0);
	}
	
	public void OnClick_Tab() // 탭 누르면 메인 UI에게 현재 탭번호 넘겨주기 클릭했을 때 행동은 각각의 진행상황 UI를 띄우기 ...
	{
		if (mClickCallback != null)
		{
			mClickCallback(mNum);
		}
	}
}
