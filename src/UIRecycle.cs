using UnityEngine;

/// <summary>
/// Recycling list: a fixed pool of rows stands for a longer list. The rows in view are placed at
/// their list index and handed to the update callback with their pool index (wrapIndex) and list
/// index (realIndex); scrolling moves the rows along the list instead of making more of them.
/// </summary>
public class UIRecycle : MonoBehaviour
{
	public delegate void OnUpdateItem(GameObject go, int wrapIndex, int realIndex);

	[SerializeField] GameObject[] items = null;			// the pool of rows
	[SerializeField] UIScrollView scrollView = null;
	[SerializeField] int itemSize = 100;
	[SerializeField] bool isHorizontal = false;

	public System.Func<int> OnGetMaxCount;

	OnUpdateItem mOnUpdateItem;
	int mMaxCount;
	int mFirstIndex;
	Vector3 mScrollStart;

	public int SetMaxCount { set { mMaxCount = value; } }

	int MaxCount { get { return (OnGetMaxCount != null) ? OnGetMaxCount() : mMaxCount; } }

	public void Create(OnUpdateItem onUpdateItem)
	{
		mOnUpdateItem = onUpdateItem;
		mScrollStart = scrollView.transform.localPosition;
	}

	/// <summary>
	/// Each row is asked for T first, so that a row made from a placeholder carries it.
	/// </summary>
	public new T[] GetComponentsInChildren<T>(bool includeInactive)
	{
		foreach (GameObject item in items)
			item.GetComponent<T>();
		return base.GetComponentsInChildren<T>(includeInactive);
	}

	public void ResetPosition()
	{
		scrollView.ResetPosition();
		mFirstIndex = 0;
		Refresh();
	}

	public void UpdatePosition()
	{
		mFirstIndex = FirstIndexInView();
		Refresh();
	}

	public void DeleteItem(Transform item)
	{
		UpdatePosition();
	}

	void LateUpdate()
	{
		if (mOnUpdateItem == null) return;

		int first = FirstIndexInView();
		if (first != mFirstIndex)
		{
			mFirstIndex = first;
			Refresh();
		}
	}

	// The list index of the first row in view, from how far the scroll view has moved.
	int FirstIndexInView()
	{
		Vector3 moved = scrollView.transform.localPosition - mScrollStart;
		int first = (int)((isHorizontal ? -moved.x : moved.y) / itemSize);
		return Mathf.Max(0, Mathf.Min(first, MaxCount - items.Length));
	}

	// The count is asked anew for each row: an update may drop entries whose data is gone (a
	// deleted friend's key), and a row left past the list's end leaves it.
	void Refresh()
	{
		for (int i = 0; i < items.Length; ++i)
		{
			int realIndex = mFirstIndex + i;
			bool show = realIndex < MaxCount;
			NGUITools.SetActive(items[i], show);
			if (show == false) continue;

			items[i].transform.localPosition = isHorizontal ? new Vector3(realIndex * itemSize, 0f, 0f) : new Vector3(0f, -realIndex * itemSize, 0f);
			if (mOnUpdateItem != null)
				mOnUpdateItem(items[i], i, realIndex);
			if (realIndex >= MaxCount)
				NGUITools.SetActive(items[i], false);
		}
	}
}
