/*
 * Draws one point-threshold marker of the Christmas event; tapping it asks the owning panel to
 * show its rewards. Set restyles the marker by whether it is in SALE state, and Reset repeats Set
 * with the stored values.
 */
using UnityEngine;

public class Event_Christmas_Flag : MonoBehaviour
{
    private const string COLOR_BRIGHT = "[FAAA00]{0}[-]";

    [SerializeField]
    private GameObject goClick;

    [SerializeField]
    private UISprite spBall;

    [SerializeField]
    private UILabel lbCount;
    
    public S_Event_Christmas.S_ItemInfo Info { get { return this.mInfo; } }






    private S_Event_Christmas.S_ItemInfo mInfo;
    private S_Event_Christmas mEventInfo;

    private Event_Christmas mEventUI;

    public void Set(Event_Christmas event_ui, S_Event_Christmas.S_ItemInfo info)
    {
        this.mInfo = info;
        this.mEventUI = event_ui;

        // Only a SALE marker keeps its click area active and gets the "on" ball sprite and the
        // highlighted price.
        var isSale = info.state == S_Event_Christmas.S_ItemInfo.ItemStateType.SALE;
        NGUITools.SetActive(this.goClick, isSale);
        this.spBall.spriteName = string.Format("btn_cristmas_reward_{0}", isSale ? "on" : "off");

        var price = info.price;
        this.lbCount.text = isSale ? string.Format(COLOR_BRIGHT, price) : price.ToString();
    }

    public void Reset()
    {
        this.Set(this.mEventUI, this.mInfo);
    }

    /// <summary>
    /// Set must have run first, since mEventUI is assigned there.
    /// </summary>
    public void onClick_Flag()
    {
        this.mEventUI.ShowFlag = this;
    }
}
