/*
 * Drives the hero management screen: a tab bar switches between growth, skill, equipment and
 * limit-break panels, and a shared card slot list feeds cards into whichever panel is active. Each
 * panel is instantiated from prefItems the first time its tab is shown and reused afterwards. Slot
 * clicks pick MainCard first, then either replace it or add sub cards depending on the tab, while
 * the server response handlers keep the slot list, MainCard and the active panel in step. Create
 * must run before Open, and each Open clears MainCard and returns to the growth tab.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HeroUI : UIBase
{
    [SerializeField] GameObject goTabRoot = default;
    [SerializeField] Hero_Slot scSlot = default;

    [SerializeField] GameObject goRoot = default;
    [SerializeField] GameObject[] prefItems = default;

    /// <summary>
    /// Each panel stays null until Create_DetailUI builds it for its tab.
    /// </summary>
    Hero_Growth scGrowth;
    Hero_Skill scSkill;
    Hero_Item scItem;
    Hero_BreakLimit scBreakLimit;

    Tab_Item[] mTabs;
    TabType mTabType;
    /// <summary>
    /// Indexed by TabType, so prefItems must be ordered GROWTH, SKILL, EQUIP, BREAKLIMIT to match.
    /// </summary>
    bool[] mIsCreate;

    /// <summary>
    /// Null means no card is chosen yet; selling or archiving that card resets it to null.
    /// </summary>
    [System.NonSerialized]
    public UserCardInfo MainCard; // 기준 유닛

    public Hero_Growth GetGrowth { get { return scGrowth; } }
    public Hero_Skill GetSkill { get { return scSkill; } }
    public Hero_Item GetItem { get { return scItem; } }
    public Hero_BreakLimit GetBreakLimit { get { return scBreakLimit; } }
    public Hero_Slot GetSlot { get { return scSlot; } }

    public enum TabType { GROWTH, SKILL, EQUIP, BREAKLIMIT }
    public TabType GetTabType { get { return mTabType; } }

    public override void Create()
    {
        base.Create();

        mIsCreate = new bool[prefItems.Length];

        // The order of tabs under goTabRoot decides each tab's number, which OnClick_Tab casts
        // straight to TabType.
        mTabs = goTabRoot.GetComponentsInChildren<Tab_Item>();

        for (int i = 0; i < mTabs.Length; ++i)
        {
            // tab number 결정
            mTabs[i].SetTabNum = i;
            // tab click event 할당
            mTabs[i].SetOnClick = OnClick_Tab;
            // tab on/off
            mTabs[i].SetOn = false;
        }

        scSlot.Create();
    }

    public override void Open()
    {
        base.Open();

        // open others
        var quickMenuUI = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.QuickMenuUI, UI_ID.HeroUI) as QuickMenuUI;
        quickMenuUI.Init_UI(true, false);

        MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.TopUI).SendMessage("SetTopUI", UI_ID.HeroUI, SendMessageOptions.DontRequireReceiver);
        MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.SimpleChatUI);

        // reset
        scSlot.Update_UI(gameObject);
        scSlot.Set_HaveCount();

        // MainCard and the tab survive between opens, so both are reset here.
        MainCard = null;

        // The previous tab is switched off before mTabType changes; otherwise its highlight would
        // stay on beside the growth tab.
        mTabs[(int)mTabType].SetOn = false;
        mTabType = TabType.GROWTH;
        mTabs[(int)mTabType].SetOn = true;

        Update_UI();
    }

    public override void Event_ESC()
    {
        // ESC is ignored while the growth, skill or limit-break panel reports IsPlaying, so the
        // screen cannot close mid-sequence.
        if (mTabType == TabType.GROWTH && scGrowth.IsPlaying == true)
            return;

        if (mTabType == TabType.SKILL && scSkill.IsPlaying == true)
            return;

        // In the equipment tab ESC first leaves slot-select mode, then on a later press sell mode,
        // and closes the screen only when neither is active.
        if (mTabType == TabType.EQUIP)
        {
            if (scItem.IsSlotSelectMode == true)
            {
                scItem.Close_SelectMode();
                return;
            }
            if (scItem.IsSellMode == true)
            {
                scItem.Click_SellModeCancel();
                return;
            }
        }
        else if (mTabType == TabType.BREAKLIMIT && scBreakLimit.IsPlaying)
        {
            return;
        }

        base.Event_ESC();
    }

    /////////////////////////////////////////////////////////////////////////////////////////
    // Action

    void Update_UI()
    {
        // Must run first: the switch below calls the current tab's panel, which exists only after
        // this.
        Create_DetailUI();

        // Panels for tabs never opened are still null, hence the checks; each built panel is shown
        // only while its tab is current.
        if (scGrowth != null)
            NGUITools.SetActive(scGrowth.gameObject, mTabType == TabType.GROWTH);
        if (scSkill != null)
            NGUITools.SetActive(scSkill.gameObject, mTabType == TabType.SKILL);
        if (scItem != null)
            NGUITools.SetActive(scItem.gameObject, mTabType == TabType.EQUIP);
        if (scBreakLimit != null)
            NGUITools.SetActive(scBreakLimit.gameObject, mTabType == TabType.BREAKLIMIT);

        switch (mTabType)
        {
            case TabType.GROWTH:
                scGrowth.Set_UI();
                break;
            case TabType.SKILL:
                scSkill.Set_UI();
                break;
            // The equipment panel gets both Set_UI and Update_UI, and a running equipment tutorial
            // is advanced one step when this tab opens.
            case TabType.EQUIP:
                scItem.Set_UI();
                scItem.Update_UI();

                // Tutorial
                if (MonoSingleton<TutorialManager>.Instance.IsPlaying(TutorialType.MountingEquip, TutorialType.UpgradeEquip_Main))
                    MonoSingleton<TutorialManager>.Instance.NextTutorial();

                break;
            case TabType.BREAKLIMIT:
                scBreakLimit.Set_UI();
                break;
        }
    }

    void Create_DetailUI()
    {
        int index = (int)mTabType;

        // Each tab's prefab is instantiated once; later visits reuse the stored component.
        if (mIsCreate[index] == false)
        {
            var go = UIInvert.AddChild(goRoot, prefItems[index]);
            mIsCreate[index] = true;

            switch (mTabType)
            {
                case TabType.GROWTH: scGrowth = go.GetComponent<Hero_Growth>(); break;
                case TabType.SKILL: scSkill = go.GetComponent<Hero_Skill>(); break;
                case TabType.EQUIP: scItem = go.GetComponent<Hero_Item>(); break;
                case TabType.BREAKLIMIT: scBreakLimit = go.GetComponent<Hero_BreakLimit>(); break;
            }
        }
    }

    public void OnClick_Tab(int tabNum)
    {
        TabType tType = (TabType)tabNum;
        // Clicking the current tab does nothing, avoiding a redundant rebuild.
        if (tType == mTabType)
            return;

        mTabs[(int)mTabType].SetOn = false;

        mTabType = tType;

        mTabs[(int)mTabType].SetOn = true;

        Update_UI();
    }

    /////////////////////////////////////////////////////////////////////////////////////////
    // Set MainCard

    public void Click_SlotItem(UserCardInfo card)
    {
        // The first click picks MainCard in any tab. After that, skill and equipment tabs swap
        // MainCard, first returning the previous one to the slot list through Show_Card, while
        // growth and limit-break tabs treat the click as a sub card.
        if (MainCard == null)
        {
            MainCard = card;

            switch (mTabType)
            {
                case TabType.GROWTH: scGrowth.Set_MainCard(false); break;
                case TabType.SKILL: scSkill.Set_MainCard(); break;
                case TabType.EQUIP: scItem.Set_MainCard(); break;
                case TabType.BREAKLIMIT: scBreakLimit.Set_MainCard(); break;
            }
        }
        else
        {
            if (mTabType == TabType.EQUIP || mTabType == TabType.SKILL)
            {
                scSlot.Show_Card(MainCard, true);
                MainCard = card;

                if (mTabType == TabType.SKILL)
                    scSkill.Set_MainCard();
                else if (mTabType == TabType.EQUIP)
                    scItem.Set_MainCard();
            }
            else
            {
                // sub card lock check
                Set_SubCard(card);
            }
        }
    }

    void Set_SubCard(UserCardInfo card)
    {
        // A locked card needs the player's confirmation and a server unlock before it is used;
        // declining, or a reply with a non-zero ErrorCode, leaves the sub card unset. Unlocked
        // cards are passed on at once.
        if (card.IsLock == true)
        {
            CardInfo cInfo = card.GetCardInfo;
            string msg = MessageManager.GetMessage(MessageID.eAsk_SubHero_UnLock, cInfo.GetName, cInfo.grade);

            MonoSingleton<UIManager>.Instance.ShowDialog(msg, (isOk) =>
            {
                if (isOk == false)
                    return;

                LockCardPacket packet = new LockCardPacket(card.UniqueIndex, false);
                MonoSingleton<NetworkManager>.Instance.Send(packet, (recvPacket) =>
                {
                    LockCardPacket p = new LockCardPacket(recvPacket, card);

                    if (p.ErrorCode == 0)
                    {
                        MonoSingleton<UIManager>.Instance.ShowNotice(MessageManager.GetMessage(MessageID.eMsg_Hero_UnLock, cInfo.GetName, cInfo.grade), 2f);

                        UpdateTab_SubCard(mTabType, card);
                    }
                });

            }, true);
        }
        else
        {
            UpdateTab_SubCard(mTabType, card);
        }
    }

    void UpdateTab_SubCard(TabType tt, UserCardInfo card)
    {
        // Only growth and limit-break take sub cards; in other tabs this does nothing.
        switch (tt)
        {
            case TabType.GROWTH: scGrowth.Set_SubCard(card); break;
            case TabType.BREAKLIMIT: scBreakLimit.Set_SubCard(card); break;
        }
    }

    public void Release_SlotItem(UserCardInfo card)
    {
        // Release is refused while the panel is playing, and skill and equipment tabs ignore it.
        if (mTabType == TabType.GROWTH)
        {
            if (scGrowth.IsPlaying == true)
                return;
            scGrowth.Release_SubCard(card, false);
        }
        else if (mTabType == TabType.BREAKLIMIT)
        {
            if (scBreakLimit.IsPlaying == true)
                return;
            scBreakLimit.Release_SubCard(card, false);
        }
    }

    /// <summary>
    /// 히어로 대백과
    /// </summary>
    public void Click_HeroArchive()
    {
        MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.HeroArchiveUI);
    }

    public void Res_Buy_Card_Slot()
    {
        scSlot.Set_HaveCount();
    }

    public void Res_Sell_Card(ICollection<long> uids)
    {
        scSlot.Set_HaveCount();
        scSlot.Remove_Card(uids);

        // True only when a MainCard exists and its id is among the sold ids.
        bool isMainCardIncluded = MainCard != null && uids.Contains(MainCard.UniqueIndex);
        if (isMainCardIncluded == true)
        {
            MainCard = null;

            // Skill redraws and equipment releases its main card here; growth and limit-break
            // below receive the flag and the ids and handle the change themselves.
            if (mTabType == TabType.SKILL)
                scSkill.Set_UI();
            else if (mTabType == TabType.EQUIP)
                scItem.Release_MainCard();
        }

        if (mTabType == TabType.GROWTH)
        {
            scGrowth.Res_Sell_Card(isMainCardIncluded, uids);
        }
        else if (mTabType == TabType.BREAKLIMIT)
        {
            scBreakLimit.Res_Sell_Card(isMainCardIncluded, uids);
        }
    }

    public void Res_Set_Representative_Card(long old_uid, long new_uid)
    {
        UserCardInfo newUnit = MonoSingleton<UserInfo>.Instance.GetCard(new_uid);
        // An unknown new card returns before the panel or slots change, so the old representative
        // mark stays.
        if (newUnit == null)
            return;

        if (mTabType == TabType.GROWTH)
        {
            scGrowth.Res_Set_Representative_Card(newUnit);
        }
        else if (mTabType == TabType.BREAKLIMIT)
        {
            scBreakLimit.Res_Set_Representative_Card(newUnit);
        }

        // 슬롯 정각자 변경
        scSlot.Update_Representive(old_uid, false);
        // The old mark is cleared before the new one is set, so when old and new uid are the same
        // the card ends up marked.
        scSlot.Update_Representive(new_uid, true);
    }

    public void Res_Lock(UserCardInfo unit)
    {
        if (mTabType == TabType.GROWTH)
        {
            scGrowth.Res_Lock(unit);
        }
        else if (mTabType == TabType.BREAKLIMIT)
        {
            scBreakLimit.Res_Lock(unit);
        }

        // The slot's lock state follows the card's IsLock once the panel has handled it.
        scSlot.Set_Lock(unit.UniqueIndex, unit.IsLock);
    }

    public void Res_Archive(bool isArchive, HashSet<long> archiveList)
    {
        // Each uid is handled on its own; the owned count is refreshed once after the loop.
        foreach (var uid in archiveList)
        {
            // Archiving removes the card from the list; if it was MainCard, MainCard is cleared
            // and the current panel resets, otherwise growth and limit-break panels are passed the
            // uid.
            if (isArchive == true)
            {
                scSlot.Remove_Card(uid);

                if (MainCard != null && MainCard.UniqueIndex == uid)
                {
                    MainCard = null;
                    if (mTabType == TabType.GROWTH)
                        scGrowth.Set_UI();
                    else if (mTabType == TabType.SKILL)
                        scSkill.Set_UI();
                    else if (mTabType == TabType.EQUIP)
                        scItem.Release_MainCard();
                    else if (mTabType == TabType.BREAKLIMIT)
                        scBreakLimit.Set_UI();
                }
                else
                {
                    if (mTabType == TabType.GROWTH)
                        scGrowth.Res_Archive(uid);
                    else if (mTabType == TabType.BREAKLIMIT)
                        scBreakLimit.Res_Archive(uid);
                }
            }
            else
            {
                // Unarchiving shows the card again, enabled according to the tab: growth checks
                // enchant or upgrade rules against MainCard, or growth rules alone with no
                // MainCard; limit-break does the same with its own rules; skill and equipment
                // always enable it.
                UserCardInfo card = MonoSingleton<UserInfo>.Instance.GetCard(uid);

                bool isEnable = true;

                if (mTabType == TabType.GROWTH)
                {
                    if (MainCard != null)
                    {
                        if (scGrowth.IsEnchangeMode)
                            isEnable = scSlot.SlotType_Enchant_Condition(card, MainCard);
                        else
                            isEnable = scSlot.SlotType_Upgrade_Condition(card, MainCard);
                    }
                    else
                    {
                        isEnable = scSlot.SlotType_Growth_Condition(card);
                    }
                }
                else if (mTabType == TabType.BREAKLIMIT)
                {
                    if (MainCard != null)
                        isEnable = scSlot.SlotType_BreakLimit_Item_Condition(card, MainCard);
                    else
                        isEnable = scSlot.SlotType_BreakLimit_Condition(card);
                }

                scSlot.Show_Card(uid, isEnable);
            }
        }

        scSlot.Set_HaveCount();
    }
}
