using UnityEngine;

/// <summary>
/// Phase counter of the battle screen for runs made of several fights (dungeon, abyss tower).
/// </summary>
public class Adventure_Phase : MonoBehaviour
{
	[SerializeField] private UILabel lbPhase;

	private int mMaxPhase = 1;
	private int mCurrPhase = 0;

	public void Set_MaxPhase(int maxPhase)
	{
		mMaxPhase = maxPhase;
		mCurrPhase = 0;
		lbPhase.text = string.Format("{0}/{1}", mCurrPhase, mMaxPhase);
	}

	public void Set_NextPhase()
	{
		mCurrPhase = Mathf.Min(mCurrPhase + 1, mMaxPhase);
		lbPhase.text = string.Format("{0}/{1}", mCurrPhase, mMaxPhase);
	}
}
