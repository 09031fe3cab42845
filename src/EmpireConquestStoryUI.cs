/*
 * Plays a chain of story lines from ECStoryTable with left and right portraits, speech animations
 * and typed text. Show_Story looks up the first line and closes the UI if it is missing, and
 * otherwise Play_Story fades in and sets up the portraits. Next follows next_index, and
 * Play_NextConversation swaps only the portraits that changed, waiting 0.3 s when something
 * changed. A "leader" portrait is replaced by the image of the user's representative card, which
 * also supplies the name and the gender-specific text. Skipping, ESC, or reaching the end runs
 * EndStroy_CR, which locks input, fades out and closes.
 */
using UnityEngine;
using System.Collections;

public class EmpireConquestStoryUI : UIBase
{
    [SerializeField]
    private UIWidget widgetBase;
    [SerializeField]
    private GameObject goSkip;
    [SerializeField]
    private GameObject goNext;
    [SerializeField]
    private SwitchAnimation[] animSpeach;
    [SerializeField]
    private UITexture[] texPortrait;
    [SerializeField]
    private UILabel lbName;
    [SerializeField]
    private UILabel lbText;
    [SerializeField]
    private TypewriterEffect scTypeWriter;

    
    UserCardInfo mLeaderCard;
    ECStoryInfo  mCurrInfo;
    ECStoryInfo  mPrevInfo;
    /// <summary>
    /// Image names now shown on the left (0) and right (1) portraits. Play_NextConversation
    /// compares against them to decide whether to reload.
    /// </summary>
    string[] texName = new string[2];


    public void Show_Story(int storyIndex)
    {
        // Hidden until the opening animation ends, so Next cannot run before the first line is
        // ready.
        NGUITools.SetActive(goSkip, false);
        NGUITools.SetActive(goNext, false);

        mCurrInfo = ECStoryTable.GetECStoryInfo(storyIndex);
        if (mCurrInfo == null)
        {
            MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.EmpireConquestStoryUI, true);
            return;
        }

        StartCoroutine(Play_Story());
    }

    IEnumerator Play_Story()
    {
        TweenAlpha ta = TweenAlpha.Begin(widgetBase.gameObject, 0.3f, 1f);
        ta.method = UITweener.Method.EaseInOut;
        yield return new WaitForSeconds(0.3f);

        string mainTex = mCurrInfo.main_tex;
        string subTex = mCurrInfo.sub_tex;
        mLeaderCard = MonoSingleton<UserInfo>.Instance.GetRepresentativeCard();
        if (mLeaderCard != null)
        {
            // "leader" is a placeholder that is swapped for the representative card's image, but
            // only when that card exists.
            if (mainTex == "leader")
                mainTex = mLeaderCard.GetCardInfo.image_name;
            if (subTex == "leader")
                subTex = mLeaderCard.GetCardInfo.image_name;
        }

        // 한명만 대사
        if(mCurrInfo.main_pos == 3)
        {
            // With one speaker only the side given by isRight is loaded, and the other portrait is
            // left untouched.
            int arr = mCurrInfo.isRight ? 1:0;
            texName[arr] = mainTex;
            ImageManager.LoadImage(texPortrait[arr], ImageManager.ImageType.Hero, texName[arr]);
            animSpeach[arr].SetBool("isSpeach", true);
        } // 두명 대사
        else
        {
            // With two speakers the main image goes on the isRight side and the sub image on the
            // other. Example: isRight true puts sub on the left and main on the right.
            texName[0] = mCurrInfo.isRight ? subTex : mainTex;
            texName[1] = mCurrInfo.isRight ? mainTex : subTex;

            ImageManager.LoadImage(texPortrait[0], ImageManager.ImageType.Hero, texName[0]);
            ImageManager.LoadImage(texPortrait[1], ImageManager.ImageType.Hero, texName[1]);
            animSpeach[0].SetBool("isSpeach", true);
            animSpeach[1].SetBool("isSpeach", true);
        }

        yield return new WaitForSeconds(0.3f);
        // Marks the side that is not speaking as resting. Example: isRight true makes slot 0 rest
        // and leaves slot 1 active.
        animSpeach[0].SetBool("isRest", mCurrInfo.isRight);
        animSpeach[1].SetBool("isRest", !mCurrInfo.isRight);
        
        yield return new WaitForSeconds(0.3f);
        NGUITools.SetActive(goSkip, true);
        NGUITools.SetActive(goNext, true);

        if (mLeaderCard != null)
        {
            // main_name 0 means the speaker is the leader, so the card's own name_id is used.
            int name_id = (mCurrInfo.main_name == 0) ? mLeaderCard.GetCardInfo.name_id : mCurrInfo.main_name;
            lbName.text = MessageManager.GetMessage(name_id);

            // When fixed_text_id is 0, the line is picked by the card's sex: sex 1 reads element 0
            // and sex 2 reads element 1.
            int content_id = (mCurrInfo.fixed_text_id == 0) ? mCurrInfo.gender_text_id[mLeaderCard.GetCardInfo.sex - 1] : mCurrInfo.fixed_text_id;
            lbText.text = MessageManager.GetMessage(content_id);
        }
        NGUITools.SetActive(lbName.gameObject, true);

        // Restarts the typing effect for the new text.
        scTypeWriter.ResetToBeginning();
    }

    public void Next()
    {
        // Kept so Play_NextConversation can compare the old main_pos and isRight with the new
        // line.
        mPrevInfo = mCurrInfo;

        // A next_index of 0 ends the story, as does an index with no table entry.
        if (mCurrInfo.next_index == 0)
        {
            StartCoroutine(EndStroy_CR());
            return;
        }

        mCurrInfo = ECStoryTable.GetECStoryInfo(mPrevInfo.next_index);
        if (mCurrInfo == null)
        {
            StartCoroutine(EndStroy_CR());
            return;
        }

        StartCoroutine(Play_NextConversation());
    }

    IEnumerator Play_NextConversation()
    {
        // Hidden during the transition so Next is not pressed again while this coroutine runs.
        NGUITools.SetActive(goNext, false);
        
        // 말풍선 포트레이트 바뀌었는가.
        bool isChange = false;

        string mainTex = mCurrInfo.main_tex;
        string subTex = mCurrInfo.sub_tex;
        if (mLeaderCard != null)
        {
            if (mainTex == "leader")
                mainTex = mLeaderCard.GetCardInfo.image_name;
            if (subTex == "leader")
                subTex = mLeaderCard.GetCardInfo.image_name;
        }

        // 말하는 사람이 바뀌었으면 Speech False -> 바꾸기 -> True
        if( mCurrInfo.isRight && texName[1] != mainTex)
        {
            animSpeach[1].SetBool("isSpeach", false);
            ImageManager.LoadImage(texPortrait[1], ImageManager.ImageType.Hero, mainTex);
            texName[1] = mainTex;
            animSpeach[1].SetBool("isSpeach", true);
            isChange = true;
        }
        else if(!mCurrInfo.isRight && texName[0] != mainTex)
        {

            animSpeach[0].SetBool("isSpeach", false);
            ImageManager.LoadImage(texPortrait[0], ImageManager.ImageType.Hero, mainTex);
            texName[0] = mainTex;
            animSpeach[0].SetBool("isSpeach", true);
            isChange = true;
        }

        if(mCurrInfo.main_pos == 3 && mPrevInfo.main_pos != 3) // 둘에서 하나로
        {
            // 조건으로는 좌우 구분을 헀으나 한쪽만 바꾸기로 결정.
            if (mCurrInfo.isRight)
                animSpeach[0].SetBool("isSpeach", false);
            else
                animSpeach[1].SetBool("isSpeach", false);

            isChange = true;
        }
        else if(mCurrInfo.main_pos != 3 && mPrevInfo.main_pos == 3) // 하나에서 둘로.
        {
            // 조건으로는 좌우 구분을 헀으나 한쪽만 바꾸기로 결정.
            if (mPrevInfo.isRight)
                animSpeach[0].SetBool("isSpeach", true);
            else
                animSpeach[1].SetBool("isSpeach", true);

            isChange = true;
        }

        // The pause runs only when a portrait or speaker count changed, so plain text changes
        // advance at once.
        if (isChange)
            yield return new WaitForSeconds(0.3f);


        // Reapplied on every line so the resting side follows isRight, even when no portrait
        // changed.
        animSpeach[0].SetBool("isRest", mCurrInfo.isRight);
        animSpeach[1].SetBool("isRest", !mCurrInfo.isRight);

        NGUITools.SetActive(goNext, true);

        if (mLeaderCard != null)
        {
            int name_id = (mCurrInfo.main_name == 0) ? mLeaderCard.GetCardInfo.name_id : mCurrInfo.main_name;
            lbName.text = MessageManager.GetMessage(name_id);

            int content_id = (mCurrInfo.fixed_text_id == 0) ? mCurrInfo.gender_text_id[mLeaderCard.GetCardInfo.sex - 1] : mCurrInfo.fixed_text_id;
            lbText.text = MessageManager.GetMessage(content_id);
        }
        NGUITools.SetActive(lbName.gameObject, true);

        scTypeWriter.ResetToBeginning();
    }

    public override void Event_ESC()
    {
        // ESC ends the story the same way as the skip button.
        Skip_Story();
    }

    public void Skip_Story()
    {
        StartCoroutine(EndStroy_CR());
    }

    IEnumerator EndStroy_CR()
    {
        // Locks input under the "Story" key until UnLock at the end. The 0.7 s wait lets the fade
        // cover the screen before the UI closes.
        MonoSingleton<UIManager>.Instance.Lock("Story", false, 1f);

        FadeUI ui = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.FadeUI, UI_ID.None) as FadeUI;
        ui.FadeIn();

        yield return new WaitForSeconds(0.7f);

        // Closed while the fade covers the screen, then the fade is released.
        MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.EmpireConquestStoryUI, true);

        ui.FadeOut();

        MonoSingleton<UIManager>.Instance.UnLock("Story");
    }
}
