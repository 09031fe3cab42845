/*
 * Shows a card's detail view that grows out of the clicked slot and shrinks back into it on close.
 * SetHero fills the front (Card_Deck), the back (CardDetail_Back, reset to its base tab) and the
 * menu from one UserCardInfo. It can also take a table CardInfo, which it turns into a preview
 * card. Open should run before SetHero, since it resets the flip and closing flags, stops the
 * animator and hides the repurchase panel. Event_ESC and the gift-hero tutorial coroutine both
 * play the return tween and then close the UI through UIManager.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 카드 상세보기 UI
/// </summary>
public class CardDetailUI : UIBase
{
    [SerializeField] GameObject goBase;
    [SerializeField] Card_Deck scCardDeck;
    [SerializeField] CardDetail_Back scCardBack;
    [SerializeField] CardDetail_Menu scMenu;
    [SerializeField] Transform tfRotation;
    [SerializeField] Animator animRotation;
    [SerializeField] Shop_HeroRepurchase scRepurchase;


    /// <summary>
    /// Slot the card flew out of. When it is set, closing tweens goBase back to that slot's
    /// position.
    /// </summary>
    Transform mSaveTrans;
    /// <summary>
    /// Picks the collapsed scale used both when opening and when closing: zero for a thumbnail
    /// source, 0.35 otherwise.
    /// </summary>
    bool mIsThumnail;
    bool mIsBack;
    /// <summary>
    /// Set by the first Event_ESC, so a second ESC during the half-second close tween is ignored.
    /// </summary>
    bool mIsClosing;
    UserCardInfo mUserCardInfo;

    public override void Create()
    {
        base.Create();

        scCardBack.Create();
    }

    public override void Open()
    {
        base.Open();

        mIsClosing = false;
        mIsBack = false;
        // With the animator disabled, the card stays on its front face until the first flip
        // enables it again.
        animRotation.enabled = false;
        NGUITools.SetActive(scRepurchase.gameObject, false);
    }

    /// <summary>
    /// 대상 오픈시 초기화(Panel내부 텍스처 초기화)
    /// </summary>
    public void SetHero(bool thumnail, UserCardInfo userCardInfo, Transform tfClick, bool isMove = true)
    {
        mSaveTrans = tfClick;
        mIsThumnail = thumnail;
        mUserCardInfo = userCardInfo;

        scCardDeck.SetCard(mUserCardInfo, true);
        scCardBack.SetHero(mUserCardInfo);
        scCardBack.SetTab(CardDetail_Back.Tab_Type.BASE);
        scMenu.Update_UI(mUserCardInfo);

        // goBase starts at the clicked slot's world position and collapsed scale, then eases over
        // 0.5 s to position zero and full scale. With isMove false it stays where it is.
        if (isMove)
        {
            goBase.transform.position = tfClick.position;

            TweenPosition tp = TweenPosition.Begin(goBase, 0.5f, Vector3.zero);
            tp.method = UITweener.Method.EaseInOut;

            goBase.transform.localScale = mIsThumnail ? Vector3.zero : Vector3.one * 0.35f;

            TweenScale ts = TweenScale.Begin(goBase, 0.5f, Vector3.one);
            // The tweener Begin returns can be the one Event_ESC gave a close callback. Clearing
            // its callbacks keeps an opening tween from closing the UI when it finishes.
            ts.onFinished.Clear();
            ts.method = UITweener.Method.EaseInOut;
        }
    }

    /// <summary>
    /// 미리보기
    /// </summary>
    public void SetHero(bool thumnail, CardInfo cardInfo, int cardLevel, Transform tfClick, bool isMove = true)
    {
        // Builds a throwaway card for previewing, with UniqueIndex 0, the given level and the
        // table card's first three skills at level 1. cardInfo.skill_data must hold at least three
        // entries.
        UserCardInfo userCard = new UserCardInfo();

        userCard.UniqueIndex = 0;
        userCard.SetCardIndex = cardInfo.index;
        userCard.InitLevel(cardLevel);

        for (int i = 0; i < 3; i++)
        {
            userCard.SkillIndex[i] = cardInfo.skill_data[i].skill_index;
            userCard.SkillLevel[i] = 1;
        }

        SetHero(thumnail, userCard, tfClick, isMove);
    }

    /// <summary>
    /// 재구매하기
    /// </summary>
    public void SetRepurchase(Shop_Item shopItem)
    {
        // A null item leaves the repurchase panel hidden, as Open set it.
        if (shopItem == null)
            return;

        NGUITools.SetActive(scRepurchase.gameObject, true);
        scRepurchase.SetRepurchase(shopItem);
    }

    /// <summary>
    /// 카드 뒤집기
    /// </summary>
    public void SetReverse()
    {
        mIsBack = !mIsBack;

        animRotation.enabled = true;

        // Starting at normalized time 1.0 jumps straight to the last frame, so the face changes
        // with no visible spin, unlike Click_Card.
        if (mIsBack)
            animRotation.Play("card_rotate", 0, 1.0f);
        else
            animRotation.Play("card_rotate_return", 0, 1.0f);
    }


    /// <summary>
    /// 카드 클릭
    /// </summary>
    public void Click_Card()
    {
        mIsBack = !mIsBack;

        animRotation.enabled = true;

        SoundManager.Instance.PlaySound(SoundID.eff_card_spin);

        // Playing from time 0 shows the full spin. The state is chosen by the face just toggled
        // to, so each click alternates the two animations.
        if (mIsBack)
            animRotation.Play("card_rotate", 0, 0f);
        else
            animRotation.Play("card_rotate_return", 0, 0f);
    }

    public override void Event_ESC()
    {
        if (mIsClosing)
            return;

        mIsClosing = true;

        // The tutorial overlay is closed while the card shrinks. The finish callback reopens it
        // and advances the tutorial step.
        if (TutorialManager.Instance.IsPlaying(TutorialType.EmployHero, TutorialType.EmployHero_Luxury, TutorialType.EmployHero_Luxury_Main))
        {
            UIManager.Instance.CloseUI(UI_ID.TutorialUI, false);
        }

        if (mSaveTrans != null)
        {
            // Converts mSaveTrans's world position into goBase's local space. It does this by
            // moving goBase there, reading localPosition and putting the original back, because
            // the tween targets a local position.
            Vector3 v3Ori = goBase.transform.localPosition;
            goBase.transform.position = mSaveTrans.position;
            Vector3 v3Dest = goBase.transform.localPosition;
            goBase.transform.localPosition = v3Ori;

            TweenPosition.Begin(goBase, 0.5f, v3Dest).method = UITweener.Method.EaseInOut;
        }
        
        // The menu slides 100 units down in 0.3 s, finishing before the 0.5 s scale tween whose
        // callback closes the UI.
        TweenPosition tpMenu = TweenPosition.Begin(scMenu.gameObject, 0.3f, Vector3.down * 100f);
        tpMenu.method = UITweener.Method.EaseInOut;

        TweenScale ts = TweenScale.Begin(goBase, 0.5f, mIsThumnail ? Vector3.zero : Vector3.one * 0.35f);
        ts.method = UITweener.Method.EaseInOut;
        ts.SetOnFinished(() =>
        {
            if (TutorialManager.Instance.IsPlaying(TutorialType.EmployHero, TutorialType.EmployHero_Luxury, TutorialType.EmployHero_Luxury_Main))
            {
                UIManager.Instance.OpenUI(UI_ID.TutorialUI, UI_ID.None);
                TutorialManager.Instance.NextTutorial();
            }

            UIManager.Instance.CloseUI(UI_ID.CardDetailUI, true);
        });
    }

    /// <summary>
    /// 튜토리얼 - 명장얻기
    /// </summary>
    public void SetTutorial(CardInfo cardInfo)
    {
        StartCoroutine(Tutorial_Anim(cardInfo));
    }

    /// <summary>
    /// Waits a fixed 2 s and acts only if the GiftHero tutorial is playing. It then shrinks the
    /// card back, shows the gift notice for 2 s, advances the tutorial, releases the "Tutorial" UI
    /// lock and closes. Otherwise it does nothing and the view stays open.
    /// </summary>
    IEnumerator Tutorial_Anim(CardInfo cardInfo)
    {
        yield return new WaitForSeconds(2.0f);

        if (TutorialManager.Instance.IsPlaying(TutorialType.GiftHero))
        {
            if (mSaveTrans != null)
            {
                Vector3 v3Ori = goBase.transform.localPosition;
                goBase.transform.position = mSaveTrans.position;
                Vector3 v3Dest = goBase.transform.localPosition;
                goBase.transform.localPosition = v3Ori;

                TweenPosition.Begin(goBase, 0.5f, v3Dest).method = UITweener.Method.EaseInOut;
            }


            TweenScale ts = TweenScale.Begin(goBase, 0.5f, mIsThumnail ? Vector3.zero : Vector3.one * 0.35f);
            ts.method = UITweener.Method.EaseInOut;

            string msg = MessageManager.GetMessage(MessageID.eTutorial_GiftHero, cardInfo.GetName);
            UIManager.Instance.ShowNotice(msg, 2.0f);

            yield return new WaitForSeconds(2.0f);

            TutorialManager.Instance.NextTutorial();
            UIManager.Instance.UnLock("Tutorial");
            UIManager.Instance.CloseUI(UI_ID.CardDetailUI, true);
        }
    }

    /// <summary>
    /// 명장상세보기 - 잠금 버튼 클릭
    /// </summary>
    public void OnClick_Lock()
    {
        if (mUserCardInfo == null)
            return;

        // Always requests the locked state. The reply is parsed against mUserCardInfo, and on
        // error code 0 an open HeroUI has that card's slot refreshed from its IsLock value.
        LockCardPacket sendPacket = new LockCardPacket(mUserCardInfo.UniqueIndex, true);
        NetworkManager.Instance.Send(sendPacket, (packet) =>
        {
            LockCardPacket recvPacket = new LockCardPacket(packet, mUserCardInfo);

            if (recvPacket.ErrorCode != 0)
                return;

            if (UIManager.Instance.IsOpen(UI_ID.HeroUI))
            {
                HeroUI heroUI = UIManager.Instance.GetUI(UI_ID.HeroUI, false) as HeroUI;
                heroUI.GetSlot.Set_Lock(mUserCardInfo.UniqueIndex, mUserCardInfo.IsLock);
            }
        });
    }
}
