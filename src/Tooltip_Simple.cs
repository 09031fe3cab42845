/*
 * Fills a body-only tooltip. Long text is wrapped at 350 px, and the background is sized to the
 * printed text with 10 px padding on every side. An empty note sets mTarget to 0; otherwise the
 * size is reported through mSize.
 */
using UnityEngine;

public class Tooltip_Simple : MonoBehaviour
{
    #region Unity_Value

    [SerializeField]
    private UILabel  lbText       = null;
    [SerializeField]
    private UISprite spBG         = null;
    
    #endregion

    #region Function_Tooltip

    public void SetSimpleTip(UITooltip instance, string note, Transform tf)
    {
        lbText.text = string.Empty;
        // Reset on every call, so a wrapped width from an earlier tooltip does not stick.
        lbText.overflowMethod = UILabel.Overflow.ResizeFreely;

        if (string.IsNullOrEmpty(note))
        {
            instance.mTarget = 0;
            return;
        }

        instance.mTarget = 1;
        lbText.text = note;

        // Example: text measuring 420 px wraps at 350; reassigning the text makes printedSize
        // reflect the wrapped layout.
        if (lbText.printedSize.x > 350)
        {
            lbText.overflowMethod = UILabel.Overflow.ResizeHeight;
            lbText.width = 350;
            lbText.text = note;
        }

        spBG.width = (int)lbText.printedSize.x + 20;
        spBG.height = (int)lbText.printedSize.y + 20;

        instance.mSize = spBG.localSize;
    }
    #endregion
}
