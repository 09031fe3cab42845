/*
 * Drives the in-battle HUD: the skill panel that slides up for the acting hero, the six-slot turn
 * order strip, the phase counter, buff icons, trait and notice popups, the speed and auto
 * controls, and a run timer for hero tower battles. Callers drive it through its public methods.
 * Open_SkillUI and Close_SkillUI bracket a hero's turn, and mCurrHero is only set between them, so
 * cooldown updates and skill tooltips need the panel open. Tooltips close themselves through
 * coroutines held in mTooltip_CR and mSkipTip_CR, and every new tooltip or panel close stops those
 * first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BattleUI : UIBase
{
    [SerializeField] UIButton btnSpeed;
    [SerializeField] UILabel lbSpeed;
    [SerializeField] UIToggle toggleAuto;

    [SerializeField] Transform tfSkillBack;
    [SerializeField] Transform tfSkillParent;

    [SerializeField] GameObject goTurnBase;
    [SerializeField] GameObject goTurnGrid;
    [SerializeField] GameObject prefTurnItem;
    [SerializeField] GameObject goCurrTurn;

    [SerializeField] UIWidget widgetTooltip;
    [SerializeField] UILabel lbSkillName;
    [SerializeField] UILabel lbTurn;
    [SerializeField] UILabel lbTooltip;

    [SerializeField] Adventure_Phase scPhase;
    [SerializeField] UIGrid gridBuffRoot;
    [SerializeField] UIButton btnStop;
    [SerializeField] UIButton btnChat;

    [SerializeField] GameObject goBossHP;

    [SerializeField] GameObject goTrait;
    [SerializeField] UISprite   spTraitIcon;

    [SerializeField] GameObject btn_draw;

    [SerializeField] GameObject goNoticeBase;
    [SerializeField] UILabel    lbNoticeText;
    [SerializeField] TweenAlpha taNotice;

    [SerializeField] BattleSimpleChat scBattleChat;

    [SerializeField] UIProgressBar barBerserkProgress;
    [SerializeField] UILabel lbSpeedRun;

    /// <summary>
    /// Bounds in pixels for the notice label width used by Show_Notice.
    /// </summary>
    readonly int MIN_NOTICE_WIDTH = 300;
    readonly int MAX_NOTICE_WIDTH = 600;

    public GameObject GetBossHPRoot
    {
        get { return goBossHP; }
    }

    public BattleSimpleChat GetBattleChat
    {
        get { return scBattleChat; }
    }

    public UIProgressBar GetBerserkProgress
    {
        get { return barBerserkProgress; }
    }

    List<Battle_TurnIcon> mTurnList = new List<Battle_TurnIcon>();

    /// <summary>
    /// Set by Open_SkillUI and cleared by Close_SkillUI; Update_SkillCoolTime, ShowTooltip and
    /// Toggle_Auto read it.
    /// </summary>
    [System.NonSerialized]
    public BattleCard mCurrHero;
    string mTraitTip = string.Empty;

    /// <summary>
    /// True only in hero tower battles; Update counts mBattleTime while it is set, and BattleEnd
    /// clears it.
    /// </summary>
    bool mIsBattleTime;
    float mBattleTime;
    public float GetBattleTime
    {
        get { return mBattleTime; }
    }

    public override void Create()
    {
        base.Create();
        mSkillIcons = tfSkillParent.GetComponentsInChildren<Battle_SkillIcon>(true);
        mTurnWidgets = goTurnGrid.GetComponentsInChildren<UIWidget>(true);
        mBuffIcons = gridBuffRoot.GetComponentsInChildren<UISprite>(true);
        mIsAttackUIOpen = false;

        // Starts the skill panel at its closed position; Open_SkillUI slides it up to y 96.
        tfSkillBack.transform.localPosition = Vector3.zero;
    }

    public override void Open()
    {
        base.Open();

        // Auto play forces auto battle and the top speed before the toggle and the time scale are
        // read from OptionConfig.
        if (TempValue.IsAutoPlay)
        {
            OptionConfig.IsBattleAuto = true;
            OptionConfig.SetMaxBattleSpeed();
        }

        toggleAuto.value = OptionConfig.IsBattleAuto;
        Time.timeScale = OptionConfig.BattleSpeed;
        // Speed 1.5 is the lowest step and is labelled x1; any other speed shows its own value, so
        // 2.5 shows x2.5.
        lbSpeed.text = OptionConfig.BattleSpeed == 1.5f ? "x1" : "x" + OptionConfig.BattleSpeed;

        // The turn strip starts pushed 70 units to the side and slides in with Open_TurnOrder.
        goTurnBase.transform.localPosition = UIInvert.VectorRight * 70.0f;

        NGUITools.SetActive(scPhase.gameObject, false);
        for (int i = 0; i < mBuffIcons.Length; i++)
            NGUITools.SetActive(mBuffIcons[i].gameObject, false);
        gridBuffRoot.Reposition();

        NGUITools.SetActive(goTrait, false);
        NGUITools.SetActive(goNoticeBase, false);
        NGUITools.SetActive(btn_draw, false);

        Close_SkillUI();
        scBattleChat.SetInit();

        NGUITools.SetActive(barBerserkProgress.gameObject, TempValue.CurrBattleType == BattleType.EMPIRE_CONQUEST);

        mBattleTime = 0.0f;
        mIsBattleTime = TempValue.CurrBattleType == BattleType.HERO_TOWER;
        NGUITools.SetActive(lbSpeedRun.gameObject, mIsBattleTime);
    }

    Battle_SkillIcon[] mSkillIcons;
    UISprite[] mBuffIcons;
    UIWidget[] mTurnWidgets;

    bool mIsAttackUIOpen;

    Coroutine mTooltip_CR;
    Coroutine mSkipTip_CR;

    public void Open_SkillUI(BattleCard card)
    {
        if (card == null)
            return;

        // A second call while the panel is open is ignored; Close_SkillUI must run first.
        if (mIsAttackUIOpen)
            return;
        mIsAttackUIOpen = true;

        mCurrHero = card;
        // Stays true unless some card on the other side lacks eHide, so it is also true when the
        // other side has no cards.
        bool isAllHide = true;

        Dictionary<int, BattleCard>.ValueCollection.Enumerator cards = MonoSingleton<BattleManager>.Instance.GetCardList.Values.GetEnumerator();
        while (cards.MoveNext())
        {
            if (cards.Current.IsEnemy != card.IsEnemy)
            {
                if(cards.Current.HasSubEffect( SubSkillType.eHide ) == false)
                {
                    isAllHide = false;
                    break;
                }
            }
        }

        SkillInfo skillInfo = null;
        if( isAllHide == true )
        {
            // When every opponent is hidden, skill 5 replaces the hero's base skill in slot 0.
            skillInfo = SkillTable.GetSkillInfo(5);
        }
        else
        {
            skillInfo = SkillTable.GetSkillInfo(card.GetUserCardInfo.GetCardInfo.base_skill_index);
        }
        mSkillIcons[0].Set_Skill(0, false, skillInfo);

        // Icon i shows SkillIndex[i - 1], because icon 0 holds the base skill. A SkillIndex of 0
        // means the slot is empty, and its icon is hidden.
        for (int i = 1, j = 0; i < 4; i++, j++)
        {
            if(card.GetUserCardInfo.SkillIndex[j] == 0)
            {
                NGUITools.SetActive(mSkillIcons[i].gameObject, false);
                continue;
            }

            NGUITools.SetActive(mSkillIcons[i].gameObject, true);

            skillInfo = SkillTable.GetSkillInfo(card.GetUserCardInfo.SkillIndex[j]);
            mSkillIcons[i].Set_Skill(i, card.Key == 0, skillInfo);

            int skillLevel = card.GetUserCardInfo.SkillLevel[j];
            int cooldown = skillInfo.GetCoolDown(skillLevel);
            mSkillIcons[i].Set_CoolTime(card.SkillCoolDown[j], cooldown);

            // The silence lock goes only on skills whose cooldown has run down to 0.
            if( card.SkillCoolDown[j] == 0 && card.HasSubEffect(SubSkillType.eSilence))
            {
                mSkillIcons[i].Set_Lock(SubSkillType.eSilence);
            }
        }

        tfSkillBack.transform.localPosition = Vector3.zero;
        // Slides the panel from y 0 to y 96 over half a second; ShowSkipTooltip_CR waits for it to
        // arrive.
        TweenPosition tween = TweenPosition.Begin(tfSkillBack.gameObject, 0.5f, Vector3.up * 96.0f);
        tween.method = UITweener.Method.EaseInOut;

        mSkillIcons[0].Click_Icon();
    }

    public void Update_SkillCoolTime(int num)
    {
        // num is a SkillIndex position from 0 to 2, and its icon is num + 1 because icon 0 holds
        // the base skill. This needs mCurrHero, so it is only valid while the panel is open.
        SkillInfo skillInfo = SkillTable.GetSkillInfo(mCurrHero.GetUserCardInfo.SkillIndex[num]);
        int skillLevel = mCurrHero.GetUserCardInfo.SkillLevel[num];
        int cooldown = skillInfo.GetCoolDown(skillLevel);
        mSkillIcons[num + 1].Set_CoolTime(mCurrHero.SkillCoolDown[num], cooldown);
    }
    
    public void Close_SkillUI()
    {
        if (!mIsAttackUIOpen) return;
        mIsAttackUIOpen = false;
        mCurrHero = null;

        for (int i = 0; i < 4; i++)
            mSkillIcons[i].HideEffect();

        // Jumps to the open position first, so the slide back to 0 always starts from y 96.
        tfSkillBack.transform.localPosition = Vector3.up * 96.0f;
        TweenPosition tween = TweenPosition.Begin(tfSkillBack.gameObject, 0.5f, Vector3.zero);
        tween.method = UITweener.Method.EaseInOut;

        // Stops any pending auto-close or skip tooltip before hiding the tooltip directly.
        if (mTooltip_CR != null)
            StopCoroutine(mTooltip_CR);
        if (mSkipTip_CR != null)
            StopCoroutine(mSkipTip_CR);
        
        CloseTooltip();
    }

    public void Open_TurnOrder(List<int> list)
    {
        // list must hold at least six card keys, all present in the card list, or the indexer
        // throws.
        for (int i=0; i<6; i++)
        {
            BattleCard card = MonoSingleton<BattleManager>.Instance.GetCardList[list[i]];
            Battle_TurnIcon item = null;

            // Icons are built once: the first under goCurrTurn, and each later one under turn
            // widget i - 1. Later calls reuse them.
            if (mTurnList.Count <= i)
            {
                GameObject go = UIInvert.AddChild(i == 0 ? goCurrTurn : mTurnWidgets[i - 1].gameObject, prefTurnItem);
                item = go.GetComponent<Battle_TurnIcon>();
                mTurnList.Add(item);
            }
            else
            {
                item = mTurnList[i];
            }

            item.SetTurnItem(card, (i == 0));
        }

		TweenPosition.Begin(goTurnBase, 0.5f, Vector3.zero).method = UITweener.Method.EaseInOut;
    }

    public void Close_TurnOrder()
    {
        TweenPosition.Begin(goTurnBase, 0.5f, UIInvert.VectorRight * 70.0f).method = UITweener.Method.EaseInOut;
    }

    public void Update_TurnOrder(List<int> list)
    {
        for (int i = 0; i < 6; i++)
        {
            BattleCard card = null;
            // Unlike Open_TurnOrder, a key missing from the card list leaves that icon unchanged;
            // mTurnList must already hold six icons.
            if (!MonoSingleton<BattleManager>.Instance.GetCardList.TryGetValue(list[i], out card))
                continue;
            mTurnList[i].SetTurnItem(card, (i == 0));
        }
    }

    public void BattleEnd()
    {
        // Needs Open_TurnOrder to have run, so that icon 0 exists.
        mTurnList[0].HideEffect();
        mIsBattleTime = false;
    }

    public void Open_Phase(int maxPhage)
    {
        NGUITools.SetActive(scPhase.gameObject, true);
        scPhase.Set_MaxPhase(maxPhage);
    }

    public void Set_NextPhase()
    {
        scPhase.Set_NextPhase();
    }

    public void Set_FriendlyBuff(int atkValue)
    {
        // Icon 0 is reserved for this buff. The attack value is kept in the object's name, and
        // Show_FriendlyTip parses it back. A value of 0 or less leaves the icon as it was.
        if (atkValue > 0)
        {
            NGUITools.SetActive(mBuffIcons[0].gameObject, true);
            mBuffIcons[0].spriteName = "buff_atk";
            mBuffIcons[0].gameObject.name = atkValue.ToString();
            gridBuffRoot.Reposition();
        }
    }

    public void Set_EmpireConquest_Trait(ECTraitInfo info)
    {
        spTraitIcon.spriteName = info.icon_name;
        mTraitTip = info.GetTooltip;
        NGUITools.SetActive(goTrait, true);
    }

    public IEnumerator Show_Notice(string text)
    {
        NGUITools.SetActive(goNoticeBase, true);
        taNotice.from = 0.0f;
        taNotice.to = 1.0f;
        taNotice.duration = 0.7f;
        taNotice.ResetToBeginning();
        taNotice.PlayForward();

        lbNoticeText.overflowMethod = UILabel.Overflow.ResizeFreely;
        lbNoticeText.text = text;
        // The label is first measured at its natural width. If that width is under 300 or over
        // 600, the label is fixed to that bound and its height grows so the text wraps; an
        // 800-pixel line becomes a 600-wide label on two lines.
        if (lbNoticeText.printedSize.x < MIN_NOTICE_WIDTH)
        {
            lbNoticeText.overflowMethod = UILabel.Overflow.ResizeHeight;
            lbNoticeText.width = MIN_NOTICE_WIDTH;
            lbNoticeText.text = text;
        }
        else if (lbNoticeText.printedSize.x > MAX_NOTICE_WIDTH)
        {
            lbNoticeText.overflowMethod = UILabel.Overflow.ResizeHeight;
            lbNoticeText.width = MAX_NOTICE_WIDTH;
            lbNoticeText.text = text;
        }

        // The box shrinks from 1.2 to normal size over half a second while it fades in.
        TweenScale ts = TweenScale.Begin(goNoticeBase, 0.5f, Vector3.one);
        ts.method = UITweener.Method.EaseInOut;
        ts.from = Vector3.one * 1.2f;

        // WaitForSeconds uses scaled time, so the 3-second hold and the 0.7-second fade-out
        // stretch or shorten with battle speed and stall while time is paused.
        yield return new WaitForSeconds(3.0f);

        taNotice.to = 0.0f;
        taNotice.from = 1.0f;
        taNotice.duration = 0.7f;
        taNotice.ResetToBeginning();
        taNotice.PlayForward();

        yield return new WaitForSeconds(0.7f);

        NGUITools.SetActive(goNoticeBase, false);
    }

    public void Death_Card(BattleCard card)
    {
        for(int i=0; i<mTurnList.Count; i++)
        {
            // Hides each turn icon showing this card, however many there are.
            if(mTurnList[i].GetCard.Key == card.Key)
            {
                mTurnList[i].HideUI(); 
            }
        }
    }

    public void ChangeSelectAttack(int type)
    {
        for (int i = 0; i < 4; i++)
        {
            if (type == i) continue;
            mSkillIcons[i].HideEffect();
        }
    }

    public void ShowTooltip(int type)
    {
        // Type 0 is the base skill, which gets no tooltip; other types are SkillIndex positions
        // plus one.
        if (type == 0)
        {
            CloseTooltip();
            return;
        }

        type -= 1;

        NGUITools.SetActive(widgetTooltip.gameObject, true);
        SkillInfo skillInfo = SkillTable.GetSkillInfo(mCurrHero.GetUserCardInfo.SkillIndex[type]);
        int skillLevel = mCurrHero.GetUserCardInfo.SkillLevel[type];

        // A skill type other than these three keeps the name and turn text of the previous
        // tooltip.
        if (skillInfo.skill_type == SkillInfo.SkillType.PASSIVE)
        {
            lbSkillName.text = skillInfo.GetSkillName;
            lbTurn.text = MessageManager.GetMessage(MessageID.eNormal_Skill_Passive);
        }
        else if(skillInfo.skill_type == SkillInfo.SkillType.LEADER)
        {
            lbSkillName.text = skillInfo.GetSkillName;
            lbTurn.text = MessageManager.GetMessage(MessageID.eHero_LeaderSkill);
        }
        else if (skillInfo.skill_type == SkillInfo.SkillType.ACTIVE)
        {
            string skillLvStr = string.Format(MessageManager.GetMessage(MessageID.eFriend_Lv), skillLevel);
            lbSkillName.text = string.Format("{0} {1}", skillInfo.GetSkillName, skillLvStr);
            int cooldown = skillInfo.GetCoolDown(skillLevel);
            lbTurn.text = string.Format(MessageManager.GetMessage(MessageID.eNormal_Skill_Cool), cooldown);
        }
        lbTooltip.text = MessageManager.GetSkillTooltip(skillInfo, skillLevel);

        // Any running close or skip tooltip coroutine is stopped, so the new tooltip gets a full 3
        // seconds.
        if (mTooltip_CR != null)
            StopCoroutine(mTooltip_CR);
        if (mSkipTip_CR != null)
            StopCoroutine(mSkipTip_CR);
        mTooltip_CR = StartCoroutine(CloseTooltip_CR());
    }

    public void ShowSkipTooltip(SkillInfo skillInfo)
    {
        mSkipTip_CR = StartCoroutine(ShowSkipTooltip_CR(skillInfo));
    }

    IEnumerator ShowSkipTooltip_CR(SkillInfo skillInfo)
    {
        // Polls each frame until the skill panel reaches y 96, the end of the open slide, so the
        // tooltip appears only with the panel fully up.
        while (tfSkillBack.localPosition.y != 96.0f)
            yield return null;

        NGUITools.SetActive(widgetTooltip.gameObject, true);
        lbSkillName.text = skillInfo.GetSkillName;
        lbTurn.text = string.Empty;
        lbTooltip.text = MessageManager.GetMessage(skillInfo.tooltip);

        if (mTooltip_CR != null)
            StopCoroutine(mTooltip_CR);
        if (mSkipTip_CR != null)
            StopCoroutine(mSkipTip_CR);
        mTooltip_CR = StartCoroutine(CloseTooltip_CR());
    }

    IEnumerator CloseTooltip_CR()
    {
        yield return StartCoroutine(new WaitForRealSeconds(3.0f, true));
        CloseTooltip();
    }

    void CloseTooltip()
    {
        NGUITools.SetActive(widgetTooltip.gameObject, false);
    }

    public void ShowCampaignBuff()
    {
        int buffCount = 0;
        int iconCount = 1;
        // Campaign buffs fill icons from 1 upward, leaving icon 0 for the friendly buff, and extra
        // buffs get no icon: with 5 icons and 7 buffs, buffs 0 to 3 show on icons 1 to 4. Each
        // icon's name holds its buff index for Show_CampaignBuffTip.
        while (buffCount < MonoSingleton<BattleManager>.Instance.CampaignBuffList.Count &&
               iconCount < mBuffIcons.Length)
        {
            var buffInfo = MonoSingleton<BattleManager>.Instance.CampaignBuffList[buffCount];
            mBuffIcons[iconCount].spriteName = buffInfo.iconName;
            mBuffIcons[iconCount].gameObject.name = buffCount.ToString();
            NGUITools.SetActive(mBuffIcons[iconCount].gameObject, true);

            ++buffCount;
            ++iconCount;
        }
        
        gridBuffRoot.Reposition();
    }

    public override void Event_ESC()
    {
        // ESC opens the pause screen instead of closing this UI.
        Click_Stop();
    }

    public void Toggle_Auto()
    {
        OptionConfig.IsBattleAuto = toggleAuto.value;
        // Turning auto on mid-turn lets BattleManager choose the current hero's attack and closes
        // the panel; turning it off clears the burst target.
        if(OptionConfig.IsBattleAuto && mIsAttackUIOpen)
        {
            MonoSingleton<BattleManager>.Instance.Select_AttackType_Auto(mCurrHero);
            Close_SkillUI();
        }
        else if(OptionConfig.IsBattleAuto == false)
        {
            MonoSingleton<BattleManager>.Instance.Select_BurstTarget(null);
        }
    }

    public void Click_BattleSpeed()
    {
        float battleSpeed = OptionConfig.BattleSpeed;
        float maxSpeed = OptionConfig.MaxBattleSpeed;
        // Speeds step up by 0.5 until MaxBattleSpeed, then wrap to 1.5; with a maximum of 3 the
        // cycle is 1.5, 2, 2.5, 3, 1.5. A speed above the maximum is pulled down to it.
        if (battleSpeed < maxSpeed)
            battleSpeed += 0.5f;
        else if (battleSpeed == maxSpeed)
            battleSpeed = 1.5f;
        else
            battleSpeed = maxSpeed;
        OptionConfig.BattleSpeed = battleSpeed;
        Time.timeScale = battleSpeed;

        lbSpeed.text = battleSpeed == 1.5f ? "x1" : "x" + battleSpeed;
    }

    public void Click_Stop()
    {
        // The pause screen cannot open during these three tutorials; a notice shows for 2 seconds
        // instead.
        if(MonoSingleton<TutorialManager>.Instance.IsPlaying(TutorialType.UpgradeHero_Start, TutorialType.EmployHero_Start, TutorialType.MountingEquip_Start))
        {
            MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eError_Exit_Tutorial_Playing, 2.0f);
            return;
        }

        MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.BattleStopUI);
    }

    public void Click_Chatting()
    {
        MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.ChatUI);
    }

    public void TutorialClick(int num)
    {
        mSkillIcons[num].Tutorial_Click();
    }

    public void Show_TraitTip(Transform tf)
    {
        UITooltip.ShowSimpleText(mTraitTip, tf);
    }

    public void Show_CampaignBuffTip(Transform tf)
    {
        // The icon's name is the buff index written by ShowCampaignBuff. duration_time is divided
        // by 60 for the text, so 180 shows as 3.
        int index = int.Parse(tf.name);
        var buffInfo = MonoSingleton<BattleManager>.Instance.CampaignBuffList[index];

        string name = MessageManager.GetMessage(buffInfo.name_id);
        string tooltip = string.Format(MessageManager.GetMessage(buffInfo.tooltip),
            buffInfo.duration_time / 60, buffInfo.value);
        UITooltip.ShowItemText(name, tooltip, tf);
    }

    public void Show_FriendlyTip(Transform tf)
    {
        int atk_value = int.Parse(tf.name);
        string tooltip = string.Format(MessageManager.GetMessage(MessageID.eEC_FriendlyBuff_Tooltip), atk_value);
        UITooltip.ShowSimpleText(tooltip, tf);
    }

    public void Click_WC_Draw()
    {
        // Time freezes while the draw dialog is up and returns to the battle speed on either
        // answer.
        Time.timeScale = 0;
        MonoSingleton<UIManager>.Instance.ShowDialog(MessageID.eWC_Draw_Alert, (bool ok) =>
        {
            Time.timeScale = OptionConfig.BattleSpeed;
            if (ok)
            {
                MonoSingleton<BattleManager>.Instance.BattleDraw();
            }
        });
    }

    public void Set_Draw_Buttons()
    {
        NGUITools.SetActive(btn_draw, true);
    }

    void Update()
    {
        // The timer stops while the game is paused but adds unscaled time, so it counts real
        // seconds whatever the battle speed; 125 seconds shows as 02:05.
        if(mIsBattleTime && Time.timeScale > 0.0f)
        {
            mBattleTime += RealTime.deltaTime;
            int min = (int)(mBattleTime / 60);
            int sec = (int)mBattleTime % 60;
            lbSpeedRun.text = string.Format("{0:00}:{1:00}", min, sec);
        }
    }
}
