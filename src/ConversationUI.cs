/*
 * Plays a scripted dialogue for the current campaign chapter. SetOpenType picks one of three story
 * lists, loads the background and starts Play_Conversation, which runs the intro animation and
 * shows the first entry. Each Next press follows link_story_lindex to another entry in the same
 * list and runs Play_NextConversation, which reloads a portrait only when its image name changed.
 * A link of 0, a missing entry, Escape or the skip button all end in Skip_Scenario. texName holds
 * the image names now shown in the left (0) and right (1) slots, and both play coroutines read and
 * update it.
 */
using UnityEngine;
using System.Collections;


public class ConversationUI : UIBase
{
    [SerializeField]
    private UITexture texBG;

    [SerializeField]
    private GameObject goTitle;
    [SerializeField]
    private UILabel lbTitle;

    [SerializeField]
    private UIWidget widgetBase;

    [SerializeField]
    private GameObject goSkip;

    [SerializeField]
    private GameObject goNext;

    [SerializeField]
    private SwitchAnimation[] animSpeach;

    [SerializeField]
    private UITexture[] texPotrait;

    [SerializeField]
    private UILabel lbName;
    [SerializeField]
    private UILabel lbText;
    [SerializeField]
    private TypewriterEffect scTypeWriter;

    /// <summary>
    /// Kept after SetOpenType so that Next can pick the dictionary to follow links in and
    /// EndStroy_CR can pick the closing style.
    /// </summary>
    private int openType;

    private CampaignStoryData storyData;

    private CampaignStoryInfo currInfo;
    /// <summary>
    /// The entry shown before the current one, saved at the start of Next so Play_NextConversation
    /// can compare main_pos across the switch.
    /// </summary>
    private CampaignStoryInfo prevInfo;

    /// <summary>
    /// Representative card, fetched once in Play_Conversation and reused for every later entry;
    /// while it is null no name or text is written.
    /// </summary>
    private UserCardInfo leader;

    private string[] texName = new string[2];

    /// <summary>
    /// Set by the first Skip_Scenario call so the closing coroutine runs only once.
    /// </summary>
    private bool mIsClosed;

    public override void Event_ESC()
    {
        // Escape skips the whole scenario, so it runs the same closing path as the skip button.
        Skip_Scenario();
    }

    /// <summary>
    /// 게임 시작시 이 함수가 호출됨.
    /// </summary>
    /// <param name="type">1: 메인 시나리오, 2: 보스 시나리오, 3: 앤딩 시나리오</param>
    public void SetOpenType(int type)
    {
        openType = type;
        // Story data is looked up by the current campaign's episode and chapter; with no data the
        // UI closes at once and nothing plays.
        storyData = CampaignStoryTable.GetCampaginStoryData(MonoSingleton<AdventureManager>.Instance.GetCampaignInfo.episode_num,
            MonoSingleton<AdventureManager>.Instance.GetCampaignInfo.chapter_num);

        if (storyData == null)
        {
            MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.ConversationUI, true);
            return;
        }

        // 캠페인 별 BG 정보 불러옴
        string texName = string.Format("img_backgroud_b_{0:00}", MonoSingleton<AdventureManager>.Instance.GetCampaignInfo.story_bg_num);
        // The background number is padded to two digits, so story_bg_num 5 gives
        // "img_backgroud_b_05".
        ImageManager.LoadImage(texBG, ImageManager.ImageType.BG, texName);
        
        // 연출 중에는 스킵이 안되도록 버튼을 꺼줌
        NGUITools.SetActive(goSkip, false);
        // For a type other than 1 to 3 no coroutine starts, so both buttons stay hidden.
        NGUITools.SetActive(goNext, false);

        // 대사 시작
        if (type == 1)
        {
            if (storyData.normal_list == null)
            {
                MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.ConversationUI, true);
                return;
            }
            currInfo = storyData.start_normal;
            // The main scenario starts on a fully opaque black background for the title;
            // Play_Conversation later turns it white.
            texBG.color = Color.black;
            texBG.alpha = 1.0f;
            
            string title = MessageManager.GetMessage(MonoSingleton<AdventureManager>.Instance.GetCampaignInfo.title_ID);
            lbTitle.text = title;
            StartCoroutine(Play_Conversation());
        }
        else if (type == 2)
        {
            if (storyData.boss_battle_list == null)
            {
                MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.ConversationUI, true);
                return;
            }
            currInfo = storyData.start_boss;
            texBG.color = Color.black;
            // Boss and ending scenes keep the tint black but at half alpha instead of fully
            // opaque.
            texBG.alpha = 0.5f;

            StartCoroutine(Play_Conversation());
        }
        else if (type == 3)
        {
            if (storyData.end_list == null)
            {
                MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.ConversationUI, true);
                return;
            }
            currInfo = storyData.start_end;
            texBG.color = Color.black;
            texBG.alpha = 0.5f;

            StartCoroutine(Play_Conversation());
        }
    }

    private IEnumerator Play_Conversation()
    {
        // The title fades in over 1s, then fades out over 1s after a 1s delay while the background
        // turns white, so this block takes 3s in all.
        if (openType == 1)
        {
            #region 타이틀 연출
            TweenAlpha ta = TweenAlpha.Begin(goTitle, 1.0f, 1.0f);
            ta.from = 0.0f;
            ta.method = UITweener.Method.EaseInOut;
            yield return new WaitForSeconds(1.0f);

            ta = TweenAlpha.Begin(goTitle, 1.0f, 0.0f);
            ta.from = 1.0f;
            ta.delay = 1.0f;
            texBG.color = Color.white;
            yield return new WaitForSeconds(2.0f);

            #endregion
        }

        #region 연출용

        // The dialogue panel fades in over 0.3s before any portrait is loaded.
        TweenAlpha.Begin(widgetBase.gameObject, 0.3f, 1.0f).method = UITweener.Method.EaseInOut;
        yield return new WaitForSeconds(0.3f);

        string main_tex = currInfo.main_tex;
        string sub_tex = currInfo.sub_tex;
        leader = MonoSingleton<UserInfo>.Instance.GetRepresentativeCard();
        if (leader != null)
        {
            // The literal "leader" stands for the representative card's image; with no leader the
            // literal name is passed on to LoadImage unchanged.
            if (main_tex == "leader")
            {
                main_tex = leader.GetCardInfo.image_name;
            }
            if (sub_tex == "leader")
            {
                sub_tex = leader.GetCardInfo.image_name;
            }
		}

        // A main_pos of 3 fills and animates only the speaker's slot; any other value fills and
        // shows both slots.
        if (currInfo.main_pos == 3)
        {
            // 오른쪽 단인지 왼쪽 단인지 체크
            int arr = (currInfo.isRight) ? 1 : 0;

            texName[arr] = main_tex;
            // 초상화 갱신
            ImageManager.LoadImage(texPotrait[arr], ImageManager.ImageType.Hero, texName[arr]);

            // 말풍선 이벤트 처리
            animSpeach[arr].SetBool("isSpeach", true);
        }
        else
        {
            // 리스트에서 가져올 때 서브 이미지는 오른쪽에 표시됨.
            texName[0] = (currInfo.isRight) ? sub_tex : main_tex;
            // With isRight true the left slot gets sub_tex and the right gets main_tex; with
            // isRight false the two are swapped.
            texName[1] = (currInfo.isRight) ? main_tex : sub_tex;

            // 초상화 갱신
            ImageManager.LoadImage(texPotrait[0], ImageManager.ImageType.Hero, texName[0]);
            ImageManager.LoadImage(texPotrait[1], ImageManager.ImageType.Hero, texName[1]);

            // 말풍선 이벤트 처리
            animSpeach[0].SetBool("isSpeach", true);
            animSpeach[1].SetBool("isSpeach", true);
        }

        yield return new WaitForSeconds(0.3f);

        // 외곽선 이벤트 처리
        animSpeach[0].SetBool("isRest", currInfo.isRight);
        // The side that is not speaking is set to rest: isRight true rests slot 0 and clears rest
        // on slot 1.
        animSpeach[1].SetBool("isRest", !currInfo.isRight);

        yield return new WaitForSeconds(0.3f);
        #endregion

        // Skip and next become usable only here, after the panel and portrait timing (0.9s, plus
        // 3s of title for the main scenario).
        NGUITools.SetActive(goSkip, true);
        NGUITools.SetActive(goNext, true);

        // 텍스트 출력
        if(leader != null)
        {
            // A main_name of 0 means the speaker is the leader, so the leader's name id is used.
            int name_id = (currInfo.main_name == 0) ? leader.GetCardInfo.name_id : currInfo.main_name;
            lbName.text = MessageManager.GetMessage(name_id);

            // A non-zero fixed_text_id wins; otherwise text_id is indexed by character minus one,
            // so a character of 1 reads text_id[0].
            int msgID = (currInfo.fixed_text_id == 0) ? currInfo.text_id[leader.GetCardInfo.character - 1] : currInfo.fixed_text_id;
            lbText.text = MessageManager.GetMessage(msgID);
		}        
        NGUITools.SetActive(lbName.gameObject, true);
        // Restarting the typewriter makes the new text type out from its first character.
        scTypeWriter.ResetToBeginning();
    }

    /// <summary>
    /// 다음 대사를 시작하는 버튼 이벤트
    /// </summary>
    public void Next()
    {
        // Saved before TryGetValue below overwrites currInfo through its out parameter.
        prevInfo = currInfo;

        // 링키지되는 대사가 없으면 스킵 이벤트로 진행
        if (currInfo.link_story_lindex == 0)
        {
            Skip_Scenario();
            return;
        }

        System.Collections.Generic.Dictionary<int, CampaignStoryInfo> dic = null;
        if (openType == 1) dic = storyData.normal_list;
        else if (openType == 2) dic = storyData.boss_battle_list;
        else if (openType == 3) dic = storyData.end_list;

        // On a miss TryGetValue leaves currInfo at its default, so only the closing path may
        // follow, and it does not read currInfo.
        if (dic == null || !dic.TryGetValue(currInfo.link_story_lindex, out currInfo))
        {
            Skip_Scenario();
        }
        else
        {
            MonoSingleton<SoundManager>.Instance.PlaySound(SoundID.eff_adv_scenario_dialog);
            // The dialog sound plays only when a next entry was found.
            StartCoroutine(Play_NextConversation());
        }
    }

    private IEnumerator Play_NextConversation()
    {
        // Next stays hidden for the whole transition and comes back only after the new text is
        // set.
        NGUITools.SetActive(goNext, false);

        bool isChange = false;

        string main_tex = currInfo.main_tex;
        string sub_tex = currInfo.sub_tex;

        if (leader != null)
        {
            if (main_tex == "leader")
            {
                main_tex = leader.GetCardInfo.image_name;
            }
            if (sub_tex == "leader")
            {
                sub_tex = leader.GetCardInfo.image_name;
            }
        }

        // Only the speaker's slot is checked; for example, the right side showing "A" and a new
        // main_tex "B" turns its bubble off, loads "B", records it and turns the bubble back on.
        if (currInfo.isRight && texName[1] != main_tex) // 텍스쳐 체크로 이미지 변경 여부 판단
        {
            animSpeach[1].SetBool("isSpeach", false);
            ImageManager.LoadImage(texPotrait[1], ImageManager.ImageType.Hero, main_tex);
            texName[1] = main_tex;
            animSpeach[1].SetBool("isSpeach", true);
            isChange = true;
        }
        else if (!currInfo.isRight && texName[0] != main_tex) // 텍스쳐 체크로 이미지 변경 여부 판단
        {
            animSpeach[0].SetBool("isSpeach", false);
            ImageManager.LoadImage(texPotrait[0], ImageManager.ImageType.Hero, main_tex);
            texName[0] = main_tex;
            animSpeach[0].SetBool("isSpeach", true);
            isChange = true;
        }

        // Changing from two speakers to one hides the other side; the reverse shows again the side
        // that the one speaker left hidden.
        if (currInfo.main_pos == 3 && prevInfo.main_pos != 3)
        {
            if (currInfo.isRight)
            {
                animSpeach[0].SetBool("isSpeach", false);
            }
            else
            {
                animSpeach[1].SetBool("isSpeach", false);
            }
            isChange = true;
        }
        else if (currInfo.main_pos != 3 && prevInfo.main_pos == 3)
        {
            if (prevInfo.isRight)
            {
                animSpeach[0].SetBool("isSpeach", true);
            }
            else
            {
                animSpeach[1].SetBool("isSpeach", true);
            }
            isChange = true;
        }

        // The 0.3s pause happens only when a portrait or bubble changed; otherwise the text
        // switches at once.
        if (isChange)
        {
            yield return new WaitForSeconds(0.3f);
        }

        // 외곽선 이벤트 처리
        animSpeach[0].SetBool("isRest", currInfo.isRight);
        animSpeach[1].SetBool("isRest", !currInfo.isRight);

        NGUITools.SetActive(goNext, true);

        // 텍스트 출력
        if(leader != null)
        {
            int name_id = (currInfo.main_name == 0) ? leader.GetCardInfo.name_id : currInfo.main_name;
            lbName.text = MessageManager.GetMessage(name_id);

            int msgID = (currInfo.fixed_text_id == 0) ? currInfo.text_id[leader.GetCardInfo.character - 1] : currInfo.fixed_text_id;
            lbText.text = MessageManager.GetMessage(msgID);
		}
        NGUITools.SetActive(lbName.gameObject, true);
        scTypeWriter.ResetToBeginning();
    }

    /// <summary>
    /// 좌측에 있는 오브젝트를 눌러서 스토리 전체 스킵
    /// </summary>
    public void Skip_Scenario()
    {
        if (mIsClosed) return;
        mIsClosed = true;
        // The flag is set before the coroutine starts, so a later Escape, skip or end-of-list Next
        // does nothing.
        StartCoroutine(EndStroy_CR());
    }

    private IEnumerator EndStroy_CR()
    {
        // The "Story" lock is held for the whole closing sequence and released under the same key
        // at the end.
        MonoSingleton<UIManager>.Instance.Lock("Story", false, 1f);

        // The main scenario closes behind a FadeUI fade (0.7s); other types hide both bubbles,
        // wait 0.3s and fade the panel out over 0.3s before closing.
        if (openType == 1)
        {
            FadeUI fadeUI = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.FadeUI, UI_ID.None) as FadeUI;
            fadeUI.FadeIn();
            yield return new WaitForSeconds(0.7f);

            MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.ConversationUI, true);
            fadeUI.FadeOut();
        }
        else
        {
            animSpeach[0].SetBool("isSpeach", false);
            animSpeach[1].SetBool("isSpeach", false);

            yield return new WaitForSeconds(0.3f);

            TweenAlpha.Begin(widgetBase.gameObject, 0.3f, 0.0f).method = UITweener.Method.EaseInOut;
            yield return new WaitForSeconds(0.3f);

            MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.ConversationUI, true);
        }
        
        MonoSingleton<UIManager>.Instance.UnLock("Story");
    }
}
