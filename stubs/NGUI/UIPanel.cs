// Stand-in for NGUI's UIPanel: the root of a screen's widgets, with its draw depth and alpha.
// Without clipping it covers the UIRoot's design size (or the screen) around its position.
using UnityEngine;

public class UIPanel : UIRect
{
	[SerializeField] int mDepth = 0;
	[SerializeField] float mAlpha = 1f;

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	public override Vector3[] worldCorners
	{
		get
		{
			float w = Screen.width, h = Screen.height;
			if (UIRoot.list.Count > 0)
			{
				w = UIRoot.list[0].manualWidth;
				h = UIRoot.list[0].manualHeight;
			}

			Vector3[] c = new Vector3[] {
				new Vector3(-w * 0.5f, -h * 0.5f), new Vector3(-w * 0.5f, h * 0.5f),
				new Vector3(w * 0.5f, h * 0.5f), new Vector3(w * 0.5f, -h * 0.5f) };
			for (int i = 0; i < 4; ++i) c[i] = transform.TransformPoint(c[i]);
			return c;
		}
	}

	/// <summary>
	/// A panel's rectangle follows the screen, not its anchors.
	/// </summary>
	protected override void OnAnchor () { }
}
