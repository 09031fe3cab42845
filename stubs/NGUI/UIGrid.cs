// Stand-in for NGUI's UIGrid: lays its children out in cells, in rows of maxPerLine, in the order
// of its sorting (by object name), offset by its pivot.
using UnityEngine;
using System.Collections.Generic;

public class UIGrid : MonoBehaviour
{
	/// <summary>
	/// Child order: as in the hierarchy, by name as text, or by name as a number.
	/// </summary>
	public enum Sorting
	{
		None,
		Alphabetic,
		AlphabeticDescending,
		Alphabetic_LowHigh,
		Alphabetic_HighLow,
		Numeric_LowHigh,
		Ascending,
		Descending,
	}

	public Sorting sorting = Sorting.None;
	public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;

	/// <summary>
	/// Cells in a row before the next row starts; 0 for no limit.
	/// </summary>
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;

	/// <summary>
	/// Inactive children take no cell.
	/// </summary>
	public bool hideInactive = true;

	/// <summary>
	/// Rows go up instead of down.
	/// </summary>
	public bool reversePosY = false;

	protected virtual void Start () { Reposition(); }

	List<Transform> GetChildList ()
	{
		Transform myTrans = transform;
		List<Transform> list = new List<Transform>();

		for (int i = 0; i < myTrans.childCount; ++i)
		{
			Transform t = myTrans.GetChild(i);
			if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
		}

		switch (sorting)
		{
		case Sorting.Alphabetic:
		case Sorting.Alphabetic_LowHigh:	Sort(list, SortByName);						break;
		case Sorting.AlphabeticDescending:
		case Sorting.Alphabetic_HighLow:	Sort(list, (a, b) => SortByName(b, a));		break;
		case Sorting.Numeric_LowHigh:
		case Sorting.Ascending:				Sort(list, SortByNumber);					break;
		case Sorting.Descending:			Sort(list, (a, b) => SortByNumber(b, a));	break;
		}
		return list;
	}

	/// <summary>
	/// A stable sort, so equal names keep their hierarchy order.
	/// </summary>
	static void Sort (List<Transform> list, System.Comparison<Transform> comp)
	{
		for (int i = 1; i < list.Count; ++i)
		{
			Transform t = list[i];
			int j = i - 1;
			for (; j >= 0 && comp(list[j], t) > 0; --j) list[j + 1] = list[j];
			list[j + 1] = t;
		}
	}

	static int SortByName (Transform a, Transform b) { return string.CompareOrdinal(a.name, b.name); }

	static int SortByNumber (Transform a, Transform b)
	{
		double x, y;
		if (double.TryParse(a.name, out x) && double.TryParse(b.name, out y)) return x.CompareTo(y);
		return SortByName(a, b);
	}

	/// <summary>
	/// Places the children in their cells now.
	/// </summary>
	public virtual void Reposition ()
	{
		List<Transform> list = GetChildList();
		int x = 0, y = 0, maxX = 0, maxY = 0;
		float dirY = reversePosY ? 1f : -1f;

		for (int i = 0; i < list.Count; ++i)
		{
			Transform t = list[i];
			float depth = t.localPosition.z;
			t.localPosition = new Vector3(cellWidth * x, dirY * cellHeight * y, depth);

			maxX = Mathf.Max(maxX, x);
			maxY = Mathf.Max(maxY, y);

			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}

		if (pivot == UIWidget.Pivot.TopLeft) return;

		Vector2 po = UIWidget.GetPivotOffset(pivot);
		float fx = Mathf.Lerp(0f, maxX * cellWidth, po.x);
		float fy = reversePosY ? Mathf.Lerp(maxY * cellHeight, 0f, po.y) : Mathf.Lerp(-maxY * cellHeight, 0f, po.y);

		for (int i = 0; i < list.Count; ++i)
		{
			Transform t = list[i];
			Vector3 pos = t.localPosition;
			pos.x -= fx;
			pos.y -= fy;
			t.localPosition = pos;
		}
	}
}
