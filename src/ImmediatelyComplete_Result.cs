/*
 * One numbered result row with a grid of reward entries. Awake collects the entries; Clear sets
 * the number and hides them all; SetResult fills the first entries from the list, hides the rest
 * and repositions the grid. With six entries and two rewards, two are shown and four are hidden.
 */
using UnityEngine;

public class ImmediatelyComplete_Result : MonoBehaviour
{
	[SerializeField] private UILabel lbNumber;
	[SerializeField] private UIGrid gridRoot;
	
	private ImmediatelyComplete_Item[] mGetItemList;
	
	private void Awake()
	{
		// Collected in Awake, including inactive entries, so Clear and SetResult can use them.
		mGetItemList = gridRoot.GetComponentsInChildren<ImmediatelyComplete_Item>(true);
	}

	public void Clear(int number)
	{
		lbNumber.text = MessageManager.GetMessage(MessageID.eEC_Attack_No, number);

		for (int i = 0; i < mGetItemList.Length; i++)
			NGUITools.SetActive(mGetItemList[i].gameObject, false);
	}

	public void SetResult(int number, System.Collections.Generic.List<S_ImmediatelyCompleteResult> getList)
	{
		lbNumber.text = MessageManager.GetMessage(MessageID.eEC_Attack_No, number);

		// Declared outside the loop so the hiding loop carries on from the first unused entry.
		int i = 0;

		for (var length = getList.Count; i < length; i++)
		{
			NGUITools.SetActive(mGetItemList[i].gameObject, true);
			mGetItemList[i].SetItem(getList[i]);
		}

		for (; i < mGetItemList.Length; i++) 
			NGUITools.SetActive(mGetItemList[i].gameObject, false);

		gridRoot.Reposition();
	}
}
