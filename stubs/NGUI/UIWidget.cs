// Stand-in for NGUI's UIWidget: a rectangle with colour, alpha, depth, size and pivot. Nothing is
// drawn; the widget keeps what the game sets and reads.
using UnityEngine;

public class UIWidget : UIRect
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth = 0;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public override float alpha
	{
		get { return mColor.a; }
		set { mColor.a = value; }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public int width
	{
		get { return mWidth; }
		set
		{
			mWidth = Mathf.Max(2, value);
			MarkAsChanged();
		}
	}

	public int height
	{
		get { return mHeight; }
		set
		{
			mHeight = Mathf.Max(2, value);
			MarkAsChanged();
		}
	}

	public Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }

	/// <summary>
	/// Changing the pivot keeps the rectangle where it is: the object moves instead.
	/// </summary>
	public Pivot pivot
	{
		get { return mPivot; }
		set
		{
			if (mPivot == value) return;
			Vector2 before = pivotOffset;
			mPivot = value;
			Vector2 after = pivotOffset;

			Vector3 scale = transform.localScale;
			Vector3 pos = transform.localPosition;
			pos.x += (after.x - before.x) * mWidth * scale.x;
			pos.y += (after.y - before.y) * mHeight * scale.y;
			transform.localPosition = pos;
		}
	}

	/// <summary>
	/// Where the pivot sits in the rectangle: (0,0) bottom-left to (1,1) top-right.
	/// </summary>
	public Vector2 pivotOffset { get { return GetPivotOffset(mPivot); } }

	static public Vector2 GetPivotOffset (Pivot pv)
	{
		Vector2 v = Vector2.zero;

		if (pv == Pivot.Top || pv == Pivot.Center || pv == Pivot.Bottom) v.x = 0.5f;
		else if (pv == Pivot.TopRight || pv == Pivot.Right || pv == Pivot.BottomRight) v.x = 1f;

		if (pv == Pivot.Left || pv == Pivot.Center || pv == Pivot.Right) v.y = 0.5f;
		else if (pv == Pivot.TopLeft || pv == Pivot.Top || pv == Pivot.TopRight) v.y = 1f;
		return v;
	}

	/// <summary>
	/// Corners relative to the pivot: bottom-left, top-left, top-right, bottom-right.
	/// </summary>
	public Vector3[] localCorners
	{
		get
		{
			Vector2 po = pivotOffset;
			float x0 = -po.x * mWidth;
			float y0 = -po.y * mHeight;
			float x1 = x0 + mWidth;
			float y1 = y0 + mHeight;
			return new Vector3[] { new Vector3(x0, y0), new Vector3(x0, y1), new Vector3(x1, y1), new Vector3(x1, y0) };
		}
	}

	public override Vector3[] worldCorners
	{
		get
		{
			Vector3[] c = localCorners;
			for (int i = 0; i < 4; ++i) c[i] = transform.TransformPoint(c[i]);
			return c;
		}
	}

	/// <summary>
	/// Called when the size changes; a label lays its text out again.
	/// </summary>
	public virtual void MarkAsChanged () { }

	/// <summary>
	/// Fits the object's box collider, if it has one, to the rectangle.
	/// </summary>
	public void ResizeCollider ()
	{
		BoxCollider[] boxes = GetComponents<BoxCollider>();
		if (boxes.Length == 0) return;
		BoxCollider box = boxes[0];

		Vector3[] c = localCorners;
		box.center = Vector3.Lerp(c[0], c[2], 0.5f);
		box.size = new Vector3(mWidth, mHeight, box.size.z);
	}

	/// <summary>
	/// Snaps the position to whole pixels.
	/// </summary>
	public virtual void MakePixelPerfect ()
	{
		Vector3 pos = transform.localPosition;
		pos.x = Mathf.Round(pos.x);
		pos.y = Mathf.Round(pos.y);
		transform.localPosition = pos;
	}

	/// <summary>
	/// Lays the anchored sides on their targets, in the parent's space, and keeps the others.
	/// </summary>
	protected override void OnAnchor ()
	{
		Transform parent = transform.parent;
		Vector3 pos = transform.localPosition;
		Vector3 scale = transform.localScale;
		Vector2 po = pivotOffset;

		float left = pos.x - po.x * mWidth * scale.x;
		float bottom = pos.y - po.y * mHeight * scale.y;
		float right = left + mWidth * scale.x;
		float top = bottom + mHeight * scale.y;

		if (leftAnchor.target != null)
		{
			Vector3[] s = GetTargetSides(leftAnchor.target, parent);
			left = Mathf.Lerp(s[0].x, s[2].x, leftAnchor.relative) + leftAnchor.absolute;
		}
		if (rightAnchor.target != null)
		{
			Vector3[] s = GetTargetSides(rightAnchor.target, parent);
			right = Mathf.Lerp(s[0].x, s[2].x, rightAnchor.relative) + rightAnchor.absolute;
		}
		if (bottomAnchor.target != null)
		{
			Vector3[] s = GetTargetSides(bottomAnchor.target, parent);
			bottom = Mathf.Lerp(s[3].y, s[1].y, bottomAnchor.relative) + bottomAnchor.absolute;
		}
		if (topAnchor.target != null)
		{
			Vector3[] s = GetTargetSides(topAnchor.target, parent);
			top = Mathf.Lerp(s[3].y, s[1].y, topAnchor.relative) + topAnchor.absolute;
		}

		pos.x = Mathf.Lerp(left, right, po.x);
		pos.y = Mathf.Lerp(bottom, top, po.y);
		transform.localPosition = pos;

		mWidth = Mathf.Max(2, Mathf.RoundToInt((right - left) / (scale.x != 0f ? scale.x : 1f)));
		mHeight = Mathf.Max(2, Mathf.RoundToInt((top - bottom) / (scale.y != 0f ? scale.y : 1f)));
		MarkAsChanged();
	}
}
