// Stand-in for NGUI's UIRect: the base of widgets and panels, with alpha and the four side
// anchors that tie a rectangle's edges to other objects.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	/// <summary>
	/// One side's anchor: the side sits at 'relative' between the target's near (0) and far (1)
	/// edge, plus 'absolute' pixels.
	/// </summary>
	[System.Serializable]
	public class AnchorPoint
	{
		public Transform target;
		public float relative = 0f;
		public int absolute = 0;

		public AnchorPoint () { }
		public AnchorPoint (float relative) { this.relative = relative; }

		public void Set (float relative, float absolute)
		{
			this.relative = relative;
			this.absolute = Mathf.FloorToInt(absolute + 0.5f);
		}
	}

	public enum AnchorUpdate
	{
		OnEnable,
		OnUpdate,
		OnStart,
	}

	public AnchorPoint leftAnchor = new AnchorPoint(0f);
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint(0f);
	public AnchorPoint topAnchor = new AnchorPoint(1f);

	public AnchorUpdate updateAnchors = AnchorUpdate.OnUpdate;

	public abstract float alpha { get; set; }

	/// <summary>
	/// Corners in world space: bottom-left, top-left, top-right, bottom-right.
	/// </summary>
	public abstract Vector3[] worldCorners { get; }

	public bool isAnchored
	{
		get
		{
			return leftAnchor.target != null || rightAnchor.target != null ||
				bottomAnchor.target != null || topAnchor.target != null;
		}
	}

	/// <summary>
	/// Centres of the left, top, right and bottom sides, in relativeTo's space (world if null).
	/// </summary>
	public Vector3[] GetSides (Transform relativeTo)
	{
		Vector3[] c = worldCorners;
		Vector3[] sides = new Vector3[4];
		sides[0] = Vector3.Lerp(c[0], c[1], 0.5f);
		sides[1] = Vector3.Lerp(c[1], c[2], 0.5f);
		sides[2] = Vector3.Lerp(c[2], c[3], 0.5f);
		sides[3] = Vector3.Lerp(c[3], c[0], 0.5f);

		if (relativeTo != null)
			for (int i = 0; i < 4; ++i) sides[i] = relativeTo.InverseTransformPoint(sides[i]);
		return sides;
	}

	/// <summary>
	/// Moves the anchored sides to their targets.
	/// </summary>
	public void UpdateAnchors ()
	{
		if (isAnchored) OnAnchor();
	}

	protected abstract void OnAnchor ();

	protected virtual void OnEnable ()
	{
		if (updateAnchors == AnchorUpdate.OnEnable) UpdateAnchors();
	}

	protected virtual void Start ()
	{
		UpdateAnchors();
	}

	protected virtual void Update ()
	{
		if (updateAnchors == AnchorUpdate.OnUpdate) UpdateAnchors();
	}

	/// <summary>
	/// Sides of an anchor target in relativeTo's space: a rectangle's sides, or its position on
	/// every side for a plain object.
	/// </summary>
	static protected Vector3[] GetTargetSides (Transform target, Transform relativeTo)
	{
		UIRect[] rects = target.GetComponents<UIRect>();
		if (rects.Length > 0) return rects[0].GetSides(relativeTo);

		Vector3 p = relativeTo != null ? relativeTo.InverseTransformPoint(target.position) : target.position;
		return new Vector3[] { p, p, p, p };
	}
}
