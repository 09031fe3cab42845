/*
 * Shows one buff row in the campaign buff tooltip, with an icon and a remaining-time label.
 * SetBuffItem stores the buff and colours the row. When the buff is active, it registers
 * Callback_Update on the CAMPAIGN_BUFF timer under the buff's index. EndBuff greys out the row if
 * its buff has ended. RemoveUpdateCallback clears the timer entry under the same index.
 */
using UnityEngine;
using System;


public class Tooltip_CampaignBuff_Item : MonoBehaviour
{
    [SerializeField]
    private UISprite spIcon = null;
    [SerializeField]
    private UILabel lbTime = null;
    [SerializeField]
    private Color colorEnableLabel;
    [SerializeField]
    private Color colorDisable;

    private CampaignBuffInfo mBuffInfo = null;

    public void SetBuffItem(CampaignBuffInfo info, bool isEnable)
    {
        // Kept so EndBuff and RemoveUpdateCallback can match and unregister by this buff's index.
        mBuffInfo = info;
        spIcon.spriteName = mBuffInfo.iconName;
        
        if (isEnable)
        {
            EnableBuff();
        }
        else
        {
            DisableBuff();
        }
    }

    private void EnableBuff()
    {
        spIcon.color = Color.white;
        lbTime.color = colorEnableLabel;

        // Keyed by buff index, so rows for different buffs hold separate timer entries.
        MonoSingleton<TimeManager>.Instance.SetUpdateCallback(TimerType.CAMPAIGN_BUFF, mBuffInfo.index, Callback_Update);
    }

    private void DisableBuff()
    {
        spIcon.color = colorDisable;
        lbTime.color = colorDisable;
        // Placeholder shown when the buff is inactive; no timer is registered in that case.
        lbTime.text = "--:--:--";
    }

    private void Callback_Update(int remain)
    {
        // Example: 3725 seconds is shown as "01:02:05".
        TimeSpan ts = TimeSpan.FromSeconds(remain);
        // Whole days are folded into the hours.
        lbTime.text = string.Format("{0:00}:{1:00}:{2:00}", (int)ts.TotalHours, ts.Minutes, ts.Seconds);
    }

    public void EndBuff(int buffIndex)
    {
        if (mBuffInfo == null)
        {
            return;
        }

        if (mBuffInfo.index == buffIndex)
        {
            DisableBuff();
        }
    }

    public void RemoveUpdateCallback()
    {
        // A row that was never given a buff has nothing registered, so it is skipped.
        if (mBuffInfo != null)
        {
            MonoSingleton<TimeManager>.Instance.SetUpdateCallback(TimerType.CAMPAIGN_BUFF, mBuffInfo.index, null);
        }
    }
}
