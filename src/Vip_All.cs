using UnityEngine;
using System.Text;
using System.Collections.Generic;

/// <summary>
/// Benefits tab: shows the user's level and progress, plus a browsable pair of current and
/// next-level benefit lists starting at the user's own level.
/// </summary>
public class Vip_All : MonoBehaviour
{
    [SerializeField]
    private UISprite spViplevel;
    [SerializeField]
    private UILabel lbTotalPoint;
    [SerializeField]
    private GameObject goRemainPoint;
    [SerializeField]
    private UIProgressBar barRemainPoint;
    [SerializeField]
    private UILabel lbProgressPoint;
    [SerializeField]
    private UILabel lbRemainPoint;
    [SerializeField]
    private GameObject goPrevBtn;
    [SerializeField]
    private GameObject goNextBtn;
    [SerializeField]
    private GameObject goNextWin;
    [SerializeField]
    private GameObject goNextEmpty;
    [SerializeField]
    private UISprite spCurrVipLevel;
    [SerializeField]
    private UISprite spNextViplevel;
    [SerializeField]
    private UILabel lbCurrVipValue;
    [SerializeField]
    private UILabel lbNextVipValue;

    /// <summary>
    /// Highest level that can be browsed; Next is hidden and disabled at this level.
    /// </summary>
    private const int MAX_VIP_LEVEL = 12;
    private int mCurrVipLevel;

    /// <summary>
    /// NGUI colour codes for unchanged and improved values in the next-level list.
    /// </summary>
    private string mCurrColor = "[FED59C]";
    private string mNextColor = "[00FE19]";

    private string mVipOnName = "icon_vipon_";
    private string mVipOffName = "icon_vipoff_";

    public void Update_UI()
    {
        // 보여지는 Vip 등급 초기화
        mCurrVipLevel = MonoSingleton<UserInfo>.Instance.VIPInfo.VipLevel;

        // 상단 Vip 정보 표시
        Update_VipLevel();

        // 현재 레벨 혜택 표시
        Update_CurrLevel();

        // 다음 레벨 혜택 표시
        Update_NextLevel();
    }

    #region Update
    private void Update_VipLevel()
    {
        // 현재 Vip 등급 아이콘
        spViplevel.spriteName = string.Format("{0}{1:00}", mVipOnName, MonoSingleton<UserInfo>.Instance.VIPInfo.VipLevel);

        // 현재 Vip 포인트
        lbTotalPoint.text = Utility.InsertComma(MonoSingleton<UserInfo>.Instance.VIPInfo.vip_point);

        // 현재 레벨 정보 갖고 오기
        VipInfo currLevel =VipTable.GetVipInfo(MonoSingleton<UserInfo>.Instance.VIPInfo.VipLevel);
        // 다음 레벨 정보 갖고 오기
        VipInfo nextLevel = VipTable.GetVipInfo(MonoSingleton<UserInfo>.Instance.VIPInfo.VipLevel + 1);

        // 다음 레벨이 있다면
        if (nextLevel != null)
        {
            NGUITools.SetActive(goRemainPoint, true);

            // 다음 등급까지 남은 승급포인트 계산
            int remainPoint = nextLevel.total_point - MonoSingleton<UserInfo>.Instance.VIPInfo.vip_point;
            // 텍스트 정보 갱신
            lbRemainPoint.text = Utility.InsertComma(remainPoint);


            // 현재 등급에서 포인트
            int currPoint = MonoSingleton<UserInfo>.Instance.VIPInfo.vip_point - currLevel.total_point;
            // 현재 등급까지 포인트
            int maxPoint = nextLevel.total_point - currLevel.total_point;
            // 진행표시 숫자 갱신
            lbProgressPoint.text = string.Format("({0}/{1})", Utility.InsertComma(currPoint), Utility.InsertComma(maxPoint));
            
            // 진행도 갱신
            float value = (float)currPoint / (float)maxPoint;
            barRemainPoint.value = value;
        }
        else
        {
            NGUITools.SetActive(goRemainPoint, false);
            lbProgressPoint.text = MessageManager.GetMessage(MessageID.eMain_Max);
            barRemainPoint.value = 1;
        }
    }

    private void Update_CurrLevel()
    {
        // 현재 보여지는 리스트의 등급이 유저의 등급과 같거나 낮을 때
        if (mCurrVipLevel <= MonoSingleton<UserInfo>.Instance.VIPInfo.VipLevel)
        {
            // 현재 보여지는 등급 동기화
            mCurrVipLevel = MonoSingleton<UserInfo>.Instance.VIPInfo.VipLevel;

            // 이전 버튼 비활성화
            NGUITools.SetActive(goPrevBtn, false);

            spCurrVipLevel.spriteName = string.Format("{0}{1:00}", mVipOnName, mCurrVipLevel);
        }
        else
        {
            // Levels above the user's own use the "off" icon and allow going back.
            NGUITools.SetActive(goPrevBtn, true);
            spCurrVipLevel.spriteName = string.Format("{0}{1:00}", mVipOffName, mCurrVipLevel);
        }

        // 혜택 표시
        Show_Benefit(true, lbCurrVipValue);
    }

    private void Update_NextLevel()
    {
        // 현재 보여지는 리스트 등급이 12라면  - 최대 레벨은 12
        if (mCurrVipLevel >= MAX_VIP_LEVEL)
        {
            NGUITools.SetActive(goNextEmpty, true);
            NGUITools.SetActive(goNextBtn, false);

            NGUITools.SetActive(goNextWin, false);
            NGUITools.SetActive(lbNextVipValue.gameObject, false);
        }
        else
        {
            NGUITools.SetActive(goNextEmpty, false);
            NGUITools.SetActive(goNextBtn, true);

            NGUITools.SetActive(goNextWin, true);
            NGUITools.SetActive(lbNextVipValue.gameObject, true);

            spNextViplevel.spriteName = string.Format("{0}{1:00}", mVipOffName, mCurrVipLevel + 1);


            // 혜택 표시
            Show_Benefit(false, lbNextVipValue);
        }
    }

    private void Show_Benefit(bool isCurrent, UILabel lbText)
    {
        StringBuilder sb = new StringBuilder();
        lbText.text = string.Empty;


        // 현재 레벨 갖고오기
        VipInfo currLevel = VipTable.GetVipInfo(mCurrVipLevel);
        if (currLevel == null)
            return;

        // 리스트 복사
        List<VipInfo.VipBenefit> currBenefit = new List<VipInfo.VipBenefit>(currLevel.benefits);
        // null 지우기
        NullFilter(currBenefit);
        // 표시 순서 정렬
        currBenefit.Sort(Order);


        // 현재 레벨일 경우 자신의 맴버변수를 통해 표시
        if (isCurrent == true)
        {
            for (int i = 0; i < currBenefit.Count; ++i )
                SetBenefitText(false, currBenefit[i], sb);
        }
        // 다음 레벨일 경우 다음 레벨의 맴버변수를 통해 표시하고, 현재와 비교하여 향상된 맴버변수의 색을 다르게 표시
        else
        {
            VipInfo nextLevel = VipTable.GetVipInfo(mCurrVipLevel + 1);
            if (nextLevel == null)
                return;

            // 리스트 복사
            List<VipInfo.VipBenefit> nextBenefit = new List<VipInfo.VipBenefit>(nextLevel.benefits);
            // null 지우기
            NullFilter(nextBenefit);
            // 표시 순서 정렬
            nextBenefit.Sort(Order);

            for (int i = 0; i < nextBenefit.Count; ++i)
            {
                // 현재 레벨에 없거나, 현재 레벨에 있지만 현재 레벨값보다 높을 때 다른 색으로 표시
                bool isUp = (i >= currBenefit.Count) || (nextBenefit[i].benefit_value > currBenefit[i].benefit_value);

                SetBenefitText(isUp, nextBenefit[i], sb);
            }
        }

        lbText.text = sb.ToString();
    }

    /// <summary>
    /// BenfitInfo가 없는 null 값 제거
    /// </summary>
    /// <param name="list"></param>
    private void NullFilter(List<VipInfo.VipBenefit> list)
    {
        int i = 0;
        while(i < list.Count)
        {
            if (list[i].BoonInfo == null)
            {
                list.RemoveAt(i);
            }
            else
            {
                ++i;
            }
        }
    }

    /// <summary>
    /// 표시 순서 정렬 함수
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <returns></returns>
    private int Order(VipInfo.VipBenefit x, VipInfo.VipBenefit y)
    {
        return x.BoonInfo.order.CompareTo(y.BoonInfo.order);
    }
    
    /// <summary>
    /// 이펙트 타입별 혜택 텍스트 세팅
    /// </summary>
    /// <param name="isUp"></param>
    /// <param name="benefit"></param>
    /// <param name="sb"></param>
    private void SetBenefitText(bool isUp, VipInfo.VipBenefit benefit, StringBuilder sb)
    {
        // 표시 불가능하면 return
        if (benefit.IsShow == false)
        {
            return;
        }

        // 첫 줄이 아닐 경우 줄바꿈
        if (sb.Length != 0)
        {
            sb.AppendLine();
        }

        // 혜택 표시
        // [혜택 이름] [혜택값 컬러 표시 시작]값 [컬러 표시 끝]
        sb.AppendFormat("{0} [c]", MessageManager.GetMessage(benefit.BoonInfo.name_id));
        sb.Append(isUp ? mNextColor : mCurrColor);
        GetBenefitText(benefit, sb);
        sb.Append("[-][/c]");
    }

    private void GetBenefitText(VipInfo.VipBenefit benefit, StringBuilder sb)
    {
        switch (benefit.benefit_type)
        {
            case VipInfo.BenefitType.eAutoPlay:
            case VipInfo.BenefitType.eImmediatelyComplete:
                // 무한일 경우 표시용 무제한 표시
                if (benefit.benefit_value >= 999)
                    sb.Append(MessageManager.GetMessage(MessageID.eVip_Infinity));
                // 무한이 아닐 경우 횟수 표시
                else
                    sb.Append(MessageManager.GetMessage(MessageID.eVip_Count, benefit.benefit_value));
                break;
            case VipInfo.BenefitType.eAutoPlay_Once:
                sb.Append(MessageManager.GetMessage(MessageID.eVip_Count, benefit.benefit_value));
                break;
            case VipInfo.BenefitType.eEmpireConquestTicket:
                sb.Append(MessageManager.GetMessage(MessageID.eVip_Page, benefit.benefit_value));
                break;
            case VipInfo.BenefitType.eExtraExp:
            case VipInfo.BenefitType.eExtraGold:
            case VipInfo.BenefitType.eBonusStat:
            case VipInfo.BenefitType.eItemUpgradeRate:
                // Benefit types not listed here add only the name and empty colour tags.
                sb.AppendFormat("{0}%", benefit.benefit_value);
                break;
            // 전투 속도일 경우 "X5, X7, X16" 과 같은 형식
            case VipInfo.BenefitType.eBattleSpeed:
                sb.Append(benefit.benefit_value);
                break;
        }
    }
    #endregion

    public void Click_Charge()
    {
        // ShopUI is opened with VipUI as caller, so backing out of the shop returns here even
        // though VipUI is destroyed next.
        ShopUI shopUI = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.ShopUI, UI_ID.VipUI) as ShopUI;
        shopUI.SetTab(ShopType.eCharge, PackageType.eNone);
        // Vip Ui 닫기
        MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.VipUI, true);
        MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.MainUI);
    }

    public void Click_Prev()
    {
        // 현재 등급이 유저 등급과 같다면 더 이상 이전으로 갈 수 없음
        if (mCurrVipLevel == MonoSingleton<UserInfo>.Instance.VIPInfo.VipLevel)
            return;

        // 표시 등급 하나 낮춤
        --mCurrVipLevel;

        Update_CurrLevel();
        Update_NextLevel();
    }

    public void Click_Next()
    {
        // 현재 등급이 최대 등급과 같다면 더 이상 다음으로 갈 수 없음
        if (mCurrVipLevel == MAX_VIP_LEVEL)
            return;

        // 표시 등급 하나 높임
        ++mCurrVipLevel;

        Update_CurrLevel();
        Update_NextLevel();
    }
}
