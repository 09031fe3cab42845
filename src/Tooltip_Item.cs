/*
 * Fills the item tooltip with a title and a body. The body is wrapped at 350 px when it would be
 * wider. The background is sized to the printed text, and the result is reported to UITooltip
 * through mTarget and mSize.
 */
using UnityEngine;


public class Tooltip_Item : MonoBehaviour
{
    #region Unity_Value

    [SerializeField]
    private UILabel lbTitle = null;
    [SerializeField]
    private UILabel lbText  = null;
    [SerializeField]
    private UISprite spBG   = null;
    
    #endregion

    #region Function_Tooltip

    public void SetItemTip(UITooltip instance, string title, string note, Transform tf)
    {
        lbTitle.text        = string.Empty;
        lbText.text         = string.Empty;
        // Reset on every call, so a width from an earlier wrapped tooltip does not stick.
        lbText.overflowMethod = UILabel.Overflow.ResizeFreely;

        // An empty note hides the tooltip even when a title is given.
        if (string.IsNullOrEmpty(note))
        {
            instance.mTarget = 0;
            return;
        }

        instance.mTarget    = 1;

        lbTitle.text        = title;
        lbText.text = note;

        // Example: a note that prints 500 px wide is switched to a 350 px fixed width. It is
        // assigned again so the label lays it out at that width before printedSize is read.
        if (lbText.printedSize.x > 350)
        {
            lbText.overflowMethod = UILabel.Overflow.ResizeHeight;
            lbText.width = 350;
            lbText.text = note;
        }

        spBG.width          = (int)lbText.printedSize.x + 20;
        // The extra 50 px of height leaves room for the title above the body; the width gets 10 px
        // on each side.
        spBG.height         = (int)lbText.printedSize.y + 50;

        instance.mSize      = spBG.localSize;
    }
    #endregion
}
