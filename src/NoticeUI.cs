/*
 * Shows a stack of at most three toast messages, each with its own lifetime. ShowNotice adds a
 * message, trims the list to the newest three, redraws and pops the box. Update ages every entry
 * each frame, drops expired ones and redraws. Once the list is empty it fades out over 1s and
 * closes after 1s unless a new notice arrived meanwhile.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;


public class NoticeUI : UIBase
{
    [SerializeField]
    private GameObject goBase;
    [SerializeField]
    private UILabel lbText;
    [SerializeField]
    private TweenAlpha tweenAlpha;

    private class NoticeData
    {
        public string mText;
        public float mShowTime;
        /// <summary>
        /// Time elapsed since the entry was added, counted up in Update; the entry is removed once
        /// this reaches mShowTime.
        /// </summary>
        public float mDeltaTime;
    }
    
    private List<NoticeData> mDataList = new List<NoticeData>();

    private readonly int MIN_WIDTH = 300;
    private readonly int MAX_WIDTH = 600;
    private bool mIsUpdate;
    
    public void ShowNotice(string text, float showtime = 2.0f)
    {
        // Setting both from and to to 1 replaces any running fade-out and holds the box fully
        // opaque.
        tweenAlpha.to = 1.0f;
        tweenAlpha.from = 1.0f;
        tweenAlpha.ResetToBeginning();
        tweenAlpha.PlayForward();

        NoticeData data = new NoticeData();
        data.mText = text;
        data.mShowTime = showtime;

        mDataList.Add(data);
        if (mDataList.Count > 3)
        {
            // Keeps the newest three, for example removing the first two of five entries.
            mDataList.RemoveRange(0, mDataList.Count - 3);
        }
        
        Update_Notice();

        TweenScale scale = TweenScale.Begin(goBase, 0.5f, Vector3.one);
        scale.method = UITweener.Method.EaseInOut;
        scale.from = Vector3.one * 1.2f;

        mIsUpdate = true;
    }

    private void Update_Notice()
    {
        string[] text = new string[3];

        int count = 0;
        // Colours by age while walking newest first: with three entries index 2 is white, 1 is
        // A0A0A0 and 0 is 606060, and the lines are joined oldest first.
        for (int i = mDataList.Count - 1; i >= 0; i--)
        {
            if (count == 0)
            {
                text[i] = string.Format("[FFFFFF]{0}[-]", mDataList[i].mText);
            }
            else if (count == 1)
            {
                text[i] = string.Format("[A0A0A0]{0}[-]", mDataList[i].mText);
            }
            else if (count == 2)
            {
                text[i] = string.Format("[606060]{0}[-]", mDataList[i].mText);
            }

            count++;
        }

        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < mDataList.Count; i++)
        {
            if (i > 0) sb.AppendLine();
            sb.AppendFormat(text[i]);
        }

        // The text is first measured at its free width, then clamped to 300 to 600 by fixing the
        // width and letting the height grow.
        lbText.overflowMethod = UILabel.Overflow.ResizeFreely;
        lbText.text = sb.ToString();

        if (lbText.printedSize.x < MIN_WIDTH)
        {
            lbText.overflowMethod = UILabel.Overflow.ResizeHeight;
            lbText.width = MIN_WIDTH;
            lbText.text = sb.ToString();
        }
        else if(lbText.printedSize.x > MAX_WIDTH)
        {
            lbText.overflowMethod = UILabel.Overflow.ResizeHeight;
            lbText.width = MAX_WIDTH;
            lbText.text = sb.ToString();
        }
    }
        

    private void Update()
    {
        if (mIsUpdate)
        {
            //수명관리
            if (mDataList.Count > 0)
            {
                for (int i = 0; i < mDataList.Count; i++)
                {
                    // Time.deltaTime is scaled, so while Time.timeScale is 0 the notices do not
                    // age.
                    mDataList[i].mDeltaTime += Time.deltaTime;
                }

                int killed = mDataList.RemoveAll(x => x.mShowTime <= x.mDeltaTime);

                // A redraw is needed only when something expired and some entries remain; the
                // empty case is handled below.
                if (killed > 0 && mDataList.Count > 0)
                {
                    Update_Notice();
                }
            }

            if (mDataList.Count == 0)
            {
                tweenAlpha.to = 0;
                tweenAlpha.from = 1.0f;
                tweenAlpha.duration = 1.0f;
                tweenAlpha.ResetToBeginning();
                tweenAlpha.PlayForward();

                // Cleared so the fade-out starts only once; the next ShowNotice sets it again.
                mIsUpdate = false;
                StartCoroutine(Close_Delay());
            }
        }
    }

    private IEnumerator Close_Delay()
    {
        yield return new WaitForSeconds(1.0f);

        // A notice added during the 1s wait keeps the UI open.
        if (mDataList.Count == 0)
        {
            MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.NoticeUI, false);
        }
    }
}
