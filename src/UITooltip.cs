/*
 * Shows one shared tooltip whose content comes from one of five child panels, placed beside a
 * hovered widget, with a fade and optional slide-and-shrink animation. The static Show* entry
 * points forward to the instance stored in Awake. Each path activates only its own panel, lets
 * that panel fill itself in, then computes a position from the target Transform. If no UI camera
 * is set, every path instead sets the fade target to 0 and returns. Update eases mCurrent toward
 * mTarget and drives alpha, position and scale from it; Hide sets the target to 0 and clears the
 * campaign-buff panel's update callback.
 */
using UnityEngine;

/// <summary>
/// Simple tooltip that shows up when the mouse hovers over something.
/// </summary>
[AddComponentMenu("NGUI/UI/Tooltip")]
public class UITooltip : MonoBehaviour
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy; every static entry point does nothing while it is
	/// null.
	/// </summary>
	static protected UITooltip mInstance;

    [System.NonSerialized]
	public float mTarget = 0f;

	/// <summary>
	/// Used as a lerp factor times the frame delta: at 10 with a 0.02 s frame, mCurrent covers 20%
	/// of the remaining gap each frame.
	/// </summary>
	public float appearSpeed = 10f;
	public bool scalingTransitions = true;

    [SerializeField] private Tooltip_Simple scSimple;
    [SerializeField] private Tooltip_Equip scEquip;
    [SerializeField] private Tooltip_Skill scSkill;
    [SerializeField] private Tooltip_CampaignBuff scCampaignBuff;
    [SerializeField] private Tooltip_Item scItem;

	public Camera uiCamera;

    [System.NonSerialized]
    public Vector3 mSize = Vector3.zero;

    
	protected Transform mTrans;
	protected float mCurrent = 0f;
	protected Vector3 mPos;
	protected UIWidget[] mWidgets;

	/// <summary>
	/// Whether the tooltip is currently visible.
	/// </summary>

	static public bool isVisible { get { return mInstance != null && mInstance.mTarget == 1f; } }

	void Awake () { mInstance = this; }
	void OnDestroy () { mInstance = null; }

	protected virtual void Start ()
	{
        mTrans = transform;
		// Includes inactive children, so panels that are later switched on with SetActive(true)
		// are faded too.
		mWidgets = GetComponentsInChildren<UIWidget>(true);
		// Resting position: Update lerps toward it and SetTransPosition overwrites it.
		mPos = mTrans.localPosition;

		if (uiCamera == null)
		{
			uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
		}

        SetAlpha(0f);
	}

	protected virtual void Update ()
	{
        if (mCurrent != mTarget)
        {
            // Runs only while a fade is in progress, so a settled tooltip keeps whatever position
            // SetTransPosition gave it.
            mCurrent = Mathf.Lerp(mCurrent, mTarget, RealTime.deltaTime * appearSpeed);
            // Snaps to the target once it is within 0.001, because the lerp alone only gets closer
            // and would never make the two values equal.
            if (Mathf.Abs(mCurrent - mTarget) < 0.001f) mCurrent = mTarget;

            // Squaring gives a slow start: at mCurrent 0.5 the alpha is 0.25.
            SetAlpha(mCurrent * mCurrent);

            if (scalingTransitions)
            {
                // A quarter of the size with y negated: a size of (200, 100) gives (50, -50)
                // before UIInvert.InvertVector3 adjusts it.
                Vector3 offset = mSize * 0.25f;
                offset.y = -offset.y;

                offset = UIInvert.InvertVector3(offset);

                Vector3 minSize = Vector3.one * 1.5f; 
				Vector3 fSize = Vector3.Lerp(mPos - offset, mPos, mCurrent);

                mTrans.localPosition = fSize;
                // Scale moves from 1.5 at mCurrent 0 down to 1.0 at mCurrent 1.
                mTrans.localScale = minSize - Vector3.one * mCurrent * 0.5f;
            }
        }
	}

	protected virtual void SetAlpha (float val)
	{
		// Changes only the alpha of each cached widget and keeps its RGB.
		for (int i = 0, imax = mWidgets.Length; i < imax; ++i)
		{
			UIWidget w = mWidgets[i];
			Color c = w.color;
			c.a = val;
			w.color = c;
		}
	}

	protected virtual void SetSimpleText (string note, Transform tf)
	{
		// The camera is read from mInstance; this check comes before any panel is switched.
		if ( mInstance.uiCamera == null )
		{
			mTarget = 0.0f;
			return;
		}

        // Exactly one panel stays active, so content from an earlier tip cannot show through.
        scSimple.gameObject.SetActive(true);
        scEquip.gameObject.SetActive(false);
        scSkill.gameObject.SetActive(false);
        scCampaignBuff.gameObject.SetActive(false);
        scItem.gameObject.SetActive(false);

        scSimple.SetSimpleTip(mInstance, note, tf);

        SetTransPosition(tf);
	}

    protected virtual void ShowEquipTip(S_EquipInfo info, Transform tf)
    {
        if (mInstance.uiCamera == null)
        {
            mTarget = 0f;
            return;
        }

        scSimple.gameObject.SetActive(false);
        scEquip.gameObject.SetActive(true);
        scSkill.gameObject.SetActive(false);
        scCampaignBuff.gameObject.SetActive(false);
        scItem.gameObject.SetActive(false);

        scEquip.SetEquipTip(mInstance, info, tf);

        SetTransPosition(tf);
    }

    protected virtual void ShowSkillTip(int skillIndex, int skillLevel, Transform tf)
    {
        if (mInstance.uiCamera == null)
        {
            mTarget = 0f;
            return;
        }

        scSimple.gameObject.SetActive(false);
        scEquip.gameObject.SetActive(false);
        scSkill.gameObject.SetActive(true);
        scCampaignBuff.gameObject.SetActive(false);
        scItem.gameObject.SetActive(false);

        scSkill.SetSkillTip(mInstance, skillIndex, skillLevel, tf);

        SetTransPosition(tf);
    }

    protected virtual void ShowCampaignBuffTip(CampaignBuffType buffType, Transform tf)
    {
        if (mInstance.uiCamera == null)
        {
            mTarget = 0f;
            return;
        }

        scSimple.gameObject.SetActive(false);
        scEquip.gameObject.SetActive(false);
        scSkill.gameObject.SetActive(false);
        scCampaignBuff.gameObject.SetActive(true);
        scItem.gameObject.SetActive(false);

        scCampaignBuff.SetCampaignBuffTip(mInstance, buffType, tf);

        SetTransPosition(tf);
    }

    protected virtual void ShowItemTip(string title, string note, Transform tf)
    {
        if (mInstance.uiCamera == null)
        {
            mTarget = 0f;
            return;
        }

        scSimple.gameObject.SetActive(false);
        scEquip.gameObject.SetActive(false);
        scSkill.gameObject.SetActive(false);
        scCampaignBuff.gameObject.SetActive(false);
        scItem.gameObject.SetActive(true);

        scItem.SetItemTip(mInstance, title, note, tf);

        SetTransPosition(tf);
    }

    /// <summary>
    /// Places the tooltip next to the given widget and keeps it below the top of the screen.
    /// </summary>
    private void SetTransPosition(Transform tf)
    {
        // The loop below adds each parent's local offset to the widget's own.
        float pX = tf.localPosition.x;
        float pY = tf.localPosition.y;

        Transform tempTrans = tf;
        // Sums local positions up the parents until one has a Rigidbody. If no ancestor has one,
        // the sum stops at the root.
        while (true)
        {
            tempTrans = tempTrans.parent;
            // Stops at the first ancestor with a Rigidbody and leaves its own offset out.
            if (tempTrans == null || tempTrans.GetComponent<Rigidbody>() != null) break;

            pX += tempTrans.localPosition.x;
            pY += tempTrans.localPosition.y;
        }

        // tf must carry a UIWidget, since its size and pivot are read next.
        UIWidget tempWidget = tf.GetComponent<UIWidget>();

        Vector2 localSize = tempWidget.localSize;

        Vector2 offset = Vector2.zero;
        // Turns the pivot x into the widget's centre. A right-side pivot moves x left by half the
        // width, a left-side pivot moves it right, and a centred pivot adds nothing.
        if (tempWidget.pivot == UIWidget.Pivot.TopRight ||
            tempWidget.pivot == UIWidget.Pivot.Right    ||
            tempWidget.pivot == UIWidget.Pivot.BottomRight)
        {
            offset = -localSize / 2;
        }
        else if (tempWidget.pivot == UIWidget.Pivot.TopLeft     ||
                 tempWidget.pivot == UIWidget.Pivot.Left     ||
                 tempWidget.pivot == UIWidget.Pivot.BottomLeft)
        {
            offset = localSize / 2;
        }

        // Invert
        mPos.x = pX + offset.x;

        // With IsInvert set, a negative x is shifted right by the tooltip width; otherwise a
        // positive x is shifted left. For example, centre x 100 with width 300 gives -200.
        if ( MonoSingleton<UIManager>.Instance.IsInvert == true )
        {
            if (mPos.x < 0)
            {
                mPos.x += mSize.x;
            }
        }
        else
        {
            if (mPos.x > 0)
            {
                mPos.x -= mSize.x;
            }
        }

        // additional offset
        offset = Vector2.zero;
        if (tempWidget.pivot == UIWidget.Pivot.Top      ||
            tempWidget.pivot == UIWidget.Pivot.TopLeft  ||
            tempWidget.pivot == UIWidget.Pivot.TopRight)
        {
            offset = -localSize / 2;
        }
        else if (tempWidget.pivot == UIWidget.Pivot.Bottom      ||
                 tempWidget.pivot == UIWidget.Pivot.BottomLeft  ||
                 tempWidget.pivot == UIWidget.Pivot.BottomRight)
        {
            offset = localSize / 2;
        }

        // Places the tooltip above the widget's top edge by its own height: centre y 50, height 40
        // and mSize.y 100 give 190.
        mPos.y = pY + offset.y + (localSize.y * 0.5f) + mSize.y;

        // Any y at or above 240 ends up at 230; for example, 300 becomes 300 - (60 + 10).
        if (mPos.y >= 240f)
        {
            // Over screen
            mPos.y -= ((mPos.y - 240f) + 10f);
        }

        // Writes the position at once, through the mTrans that Start assigns.
        mTrans.localPosition = mPos;
    }

	static public void ShowSimpleText (string note, Transform tf)
	{
		if (mInstance != null)
            mInstance.SetSimpleText(note, tf);
	}

    static public void ShowEquipText (S_EquipInfo info, Transform tf)
    {
        if (mInstance != null)
            mInstance.ShowEquipTip(info, tf);
    }

    static public void ShowSkillText (int skillIndex, int skillLevel, Transform tf)
    {
        if (mInstance != null)
            mInstance.ShowSkillTip(skillIndex, skillLevel, tf);
    }

    static public void ShowCampaignBuffText( CampaignBuffType buffType, Transform tf )
    {
        if ( mInstance != null )
            mInstance.ShowCampaignBuffTip(buffType, tf);
    }

    static public void ShowItemText(string title, string note, Transform tf)
    {
        if ( mInstance != null )
            mInstance.ShowItemTip(title, note, tf);
    }

    /// <summary>
    /// Also clears the campaign-buff panel's callback, whichever panel was shown.
    /// </summary>
    static public void Hide ()
	{
        if ( mInstance != null )
		{
			mInstance.mTarget = 0f;
            mInstance.RemoveUpdateCallback();
		}
	}



    /// <summary>
    /// Temp Method
    /// </summary>
    static public void EndBuff( int buffIndex )
    {
        if ( mInstance != null )
        {
            mInstance.EndBuffEvent(buffIndex);
        }
    }

    /// <summary>
    /// Forwards the index unchanged to the campaign-buff panel.
    /// </summary>
    protected virtual void EndBuffEvent( int buffIndex )
    {
        scCampaignBuff.EndCampaignBuff(buffIndex);
    }



    protected virtual void RemoveUpdateCallback()
    {
        scCampaignBuff.RemoveUpdateCallback();
    }
}
