/*
 * Shown after the player levels up. It displays the rise in max energy, keys and card slots,
 * previews the next level that carries a gift, and claims the current level's gift from the
 * server. Open saves the playing BGM index and switches to the level-up theme, which Close
 * restores. Its three steps keep this order because the gift claim reads mCurrLevelInfo, set by
 * the first step. The claim goes through a network request, an optional tutorial, the
 * RandomBoxOpenUI reward screen and a notice. In auto-play the UI closes itself 2 s after the last
 * step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// PC 레벨업시 보여줄 UI
/// </summary>
public class UserLevelUpUI : UIBase
{
    [SerializeField] UILabel lbLevel;                           // 레벨
    [SerializeField] UILabel lbAddEnergy;                       // 스태미나 증가량
    [SerializeField] UILabel lbAddKey;                          // 열쇠 증가량
    [SerializeField] UILabel lbAddCardSlot;                     // 카드 슬롯 증가량
    [SerializeField] UILabel lbNextRewardTitle;                 // 다음 레벨 보보 보상 타이틀
    [SerializeField] UILabel lbRewardName;                      // 보상명
    [SerializeField] UISprite spRewardIcon;                     // 보상 아이콘
    [SerializeField] RandomBox scRandomBox;                     // 랜덤박스
    [SerializeField] UIToolTipMessage scTooltip;                // 툴팁 클릭부분
    [SerializeField] GameObject goActive;                       // 보상이 있을때의 Base 오브젝트
    [SerializeField] GameObject goMaxLevel;                     // 최대레벨

    /// <summary>
    /// Saved in Open and replayed in Close, so the previous music resumes.
    /// </summary>
    int mCurrBGMIndex;                                          // 입장시의 BGM index
    PcLevelInfo mCurrLevelInfo;                                 // 현재 레벨 정보(획득 보상)
    PcLevelInfo mNextLevelInfo;                                 // 다음 레벨 정보
    /// <summary>
    /// This and the next three fields are filled by the matching gift case in Set_Mext_Level_Reward
    /// and read back in OnTooltip_Reward. Only the one matching the current gift type is up to
    /// date.
    /// </summary>
    ItemInfo mItemInfo;                                         // 표시할 아이템 정보
    CampaignBuffInfo mBuffInfo;                                 // 표시할 버프 정보
    CardInfo mCardInfo;                                         // 표시할 카드 정보
    ItemSetInfo mSetInfo;                                       // 표시할 아이템셋 정보

    public override void Open()
    {
        base.Open();

        mCurrBGMIndex = SoundManager.Instance.GetBGMIndex;
        SoundManager.Instance.PlaySound(SoundID.bgm_leader_level_up);

        Set_Base_Reward();
        Set_Mext_Level_Reward();
        Set_Levelup_Gift();
    }

    public override void Close()
    {
        base.Close();

        SoundManager.Instance.PlaySound(mCurrBGMIndex);
    }

    /// <summary>
    /// 기본 스탯
    /// </summary>
    void Set_Base_Reward()
    {
        int level = UserInfo.Instance.Level;
        // Each shown gain is this level's table value minus the previous level's. Example:
        // max_energy 50 at level 9 and 52 at level 10 shows "+2". Both levels need table rows.
        int prevLevel = level - 1;

        mCurrLevelInfo = PcLevelTable.GetLevelInfo(level);
        PcLevelInfo prevLevelInfo = PcLevelTable.GetLevelInfo(prevLevel);

        lbLevel.text = string.Format(MessageManager.GetMessage(MessageID.eNormal_Level), level);
        lbAddEnergy.text = string.Format("{0} +{1}", MessageManager.GetMessage(MessageID.eMain_Max), mCurrLevelInfo.max_energy - prevLevelInfo.max_energy);
        lbAddKey.text = string.Format("{0} +{1}", MessageManager.GetMessage(MessageID.eMain_Max), mCurrLevelInfo.max_key - prevLevelInfo.max_key);
        lbAddCardSlot.text = string.Format("{0} +{1}", MessageManager.GetMessage(MessageID.eMain_Max), mCurrLevelInfo.max_card_slot - prevLevelInfo.max_card_slot);
    }

    /// <summary>
    /// 다음 레벨 보상
    /// </summary>
    void Set_Mext_Level_Reward()
    {
        // Walks upward from the next level and stops at the first level whose gift type isn't
        // NONE. If no level matches, mNextLevelInfo holds the lookup for MAX_LEVEL. If the loop
        // doesn't run, the field keeps its earlier value.
        int nexLevel = UserInfo.Instance.Level + 1;
        for (int i = nexLevel; i <= GameInfoTable.MAX_LEVEL; i++)
        {
            mNextLevelInfo = PcLevelTable.GetLevelInfo(i);

            if (mNextLevelInfo != null && mNextLevelInfo.gift_type != PcLevelInfo.GiftType.NONE)
                break;
        }

        // Only a null lookup switches to the max-level panel.
        if (mNextLevelInfo == null)
        {
            NGUITools.SetActive(goActive, false);
            NGUITools.SetActive(goMaxLevel, true);
            return;
        }

        NGUITools.SetActive(goActive, true);
        NGUITools.SetActive(goMaxLevel, false);
        // Icon, random box and label are reset before the switch, so each gift case turns on only
        // what it uses.
        NGUITools.SetActive(scRandomBox.gameObject, false);
        NGUITools.SetActive(spRewardIcon.gameObject, false);
        lbRewardName.text = string.Empty;

        // Pressing the reward area calls OnTooltip_Reward.
        scTooltip.trigger = UIToolTipMessage.Trigger.OnPressed;
        lbNextRewardTitle.text = MessageManager.GetMessage(MessageID.eEpisode_Levelup_Gift, mNextLevelInfo.level);


        switch (mNextLevelInfo.gift_type)
        {
            case PcLevelInfo.GiftType.ITEM:
                {
                    mItemInfo = ItemTable.GetItemInfo(mNextLevelInfo.gift_index);

                    if (mItemInfo != null)
                    {
                        NGUITools.SetActive(spRewardIcon.gameObject, true);
                        spRewardIcon.spriteName = mItemInfo.icon_name;

                        string name = mItemInfo.GetItemName;
                        string value = Utility.InsertComma(mNextLevelInfo.gift_value);
                        // Card pieces take the eNormal_Common suffix message and other items take
                        // eReward_Unit. The "(s)" suffix is added for every item except index
                        // 1001.
                        MessageID type = (mItemInfo.item_type == (int)ItemType.CARD_PIECE) ? MessageID.eNormal_Common : MessageID.eReward_Unit;
                        string suffix1 = MessageManager.GetMessage(type, string.Empty);
                        bool isWon = (mItemInfo.index != 1001);
                        string suffix2 = isWon ? "(s)" : string.Empty;

                        lbRewardName.text = MessageManager.GetMessage(MessageID.eNormal_Item_Count, name, value, suffix1, suffix2);
                    }
                }
                break;

            case PcLevelInfo.GiftType.BUFF:
                {
                    mBuffInfo = CampaignBuffTable.GetCampaignBuffInfo(mNextLevelInfo.gift_index);

                    if (mBuffInfo != null)
                    {
                        NGUITools.SetActive(spRewardIcon.gameObject, true);
                        spRewardIcon.spriteName = mBuffInfo.iconName;

                        lbRewardName.text = mBuffInfo.GetName;
                    }
                }
                break;

            // A hero gift sets no icon or label here. Pressing the reward opens the card preview
            // through OnTooltip_Reward.
            case PcLevelInfo.GiftType.HERO:
                mCardInfo = CardTable.GetCardInfo(mNextLevelInfo.gift_index);
                break;

            case PcLevelInfo.GiftType.RANDOM_BOX:
                {
                    NGUITools.SetActive(scRandomBox.gameObject, true);
                    // The box is drawn at the icon sprite's depth and supplies its own name.
                    scRandomBox.SetRandomBox(mNextLevelInfo.gift_index, spRewardIcon.depth);

                    lbRewardName.text = scRandomBox.GetName;
                }
                break;

            case PcLevelInfo.GiftType.ITEM_SET:
                {
                    mSetInfo = ItemSetTable.GetItemSetInfo(mNextLevelInfo.gift_index);

                    if (mSetInfo != null)
                    {
                        NGUITools.SetActive(spRewardIcon.gameObject, true);
                        spRewardIcon.spriteName = mSetInfo.icon_name;

                        lbRewardName.text = mSetInfo.GetName;
                    }
                }
                break;
        }

        // Resizes the icon to its sprite's native size after whichever case set it.
        spRewardIcon.MakePixelPerfect();
    }

    /// <summary>
    /// 레벨업 선물
    /// </summary>
    void Set_Levelup_Gift()
    {
        // With no gift at this level nothing is requested. Auto-play still schedules the close.
        if (mCurrLevelInfo.gift_type == PcLevelInfo.GiftType.NONE)
        {
            if (TempValue.IsAutoPlay)
                StartCoroutine(Auto_Close());

            return;
        }

        // The "LEVEL_UP" lock covers the request. The callback releases it before parsing, so an
        // error reply also unlocks.
        UIManager.Instance.Lock("LEVEL_UP", false, 1.0f);

        RequestLevelupRewardPacket sendPacket = new RequestLevelupRewardPacket();
        NetworkManager.Instance.Send(sendPacket, (packet) =>
        {
            UIManager.Instance.UnLock("LEVEL_UP");

            RequestLevelupRewardPacket time = new RequestLevelupRewardPacket(packet, false);

            if (time.ErrorCode == 0)
            {
                S_EquipInfo equipData = null;
                // The equipment reward keyed by the current level is passed on, or null if there
                // is none.
                if (time.EquipRewardList != null)
                    time.EquipRewardList.TryGetValue(UserInfo.Instance.Level, out equipData);

                StartCoroutine(Show_GiftAnimation(equipData));
            }
        });
    }

    /// <summary>
    /// 선물 연출 연출
    /// </summary>
    /// <returns></returns>
    IEnumerator Show_GiftAnimation(S_EquipInfo equipData)
    {
        // Waits while the gift tutorial plays. In auto-play, after 1 s of real time it forces the
        // next tutorial step and stops waiting.
        TutorialManager.Instance.StartTutorial(TutorialType.UserLevelUpGift, true);

        float waitTime = 0.0f;
        while (TutorialManager.Instance.IsTutorialPlaying)
        {
            yield return null;

            if (TempValue.IsAutoPlay)
            {
                waitTime += RealTime.deltaTime;

                if (waitTime >= 1.0f)
                {
                    TutorialManager.Instance.StepProcess();
                    break;
                }
            }
        }

        // The reward screen is fed the current level's gift, and the coroutine waits until that
        // screen is closed before showing the notice.
        RandomBoxOpenUI ui = UIManager.Instance.OpenUI(UI_ID.RandomBoxOpenUI) as RandomBoxOpenUI;
        ui.SetLevelUpReward(mCurrLevelInfo, equipData);

        while (UIManager.Instance.IsOpen(UI_ID.RandomBoxOpenUI))
            yield return null;

        // 연출 없는(조건 만족) 보상은 커맨드 지급
        UIManager.Instance.ShowNotice(MessageID.eEpisode_LevelReward_Notify, 2.0f);

        if (TempValue.IsAutoPlay)
            StartCoroutine(Auto_Close());
    }

    IEnumerator Auto_Close()
    {
        yield return new WaitForSeconds(2.0f);
        UIManager.Instance.CloseUI(UI_ID.UserLevelUpUI, true);
    }

    public void OnTooltip_Reward(Transform tf)
    {
        // With no next-level gift found, any open tooltip is hidden.
        if (mNextLevelInfo == null)
        {
            UITooltip.Hide();
            return;
        }

        switch (mNextLevelInfo.gift_type)
        {
            case PcLevelInfo.GiftType.ITEM:
                UITooltip.ShowSimpleText(mItemInfo.GetTooltip, tf);
                break;

            case PcLevelInfo.GiftType.BUFF:
                UITooltip.ShowSimpleText(mBuffInfo.GetTip, tf);
                break;

            // A hero gift opens CardDetailUI as a level-1 thumbnail preview, growing from the
            // pressed transform.
            case PcLevelInfo.GiftType.HERO:
                {
                    UITooltip.Hide();

                    CardDetailUI ui = UIManager.Instance.OpenUI(UI_ID.CardDetailUI) as CardDetailUI;
                    ui.SetHero(true, mCardInfo, 1, tf, true);
                }
                break;

            case PcLevelInfo.GiftType.RANDOM_BOX:
                UITooltip.ShowSimpleText(scRandomBox.GetTooltip, tf);
                break;

            case PcLevelInfo.GiftType.ITEM_SET:
                UITooltip.ShowSimpleText(mSetInfo.GetTooltip, tf);
                break;

            default:
                UITooltip.Hide();
                break;
        }
    }
}
