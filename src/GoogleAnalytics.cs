using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Collects the pages the player reaches and the events the game adds, and hands them on to the
/// analytics SDK (Analytics). Events wait in a queue until the next Dispatch.
/// </summary>
public class GoogleAnalytics : MonoSingleton<GoogleAnalytics>
{
    private List<GAEvent> mEventList = new List<GAEvent>();

    public void Add(GAEvent gaEvent)
    {
        mEventList.Add(gaEvent);
    }

    /// <summary>
    /// Records the page, named with its sub pages ("PLAY/CAMPAIGN"), then sends the waiting events.
    /// </summary>
    public void Dispatch(UserPage page, params Enum[] subPages)
    {
        StringBuilder sb = new StringBuilder(page.ToString());
        for (int i = 0; i < subPages.Length; i++)
        {
            sb.AppendFormat("/{0}", subPages[i]);
        }
        Analytics.LogScreen(sb.ToString());

        Dispatch();
    }

    public void Dispatch()
    {
        for (int i = 0; i < mEventList.Count; i++)
        {
            GAEvent e = mEventList[i];
            Analytics.LogEvent(e.Category, e.Action, e.Label, e.Value);
        }
        mEventList.Clear();
    }
}
