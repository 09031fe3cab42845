/*
 * Fills one row of a VIP comparison table from one VipInfo: a step label plus one text slot per
 * benefit. Each call first shows every placeholder icon and clears every benefit label. It then
 * walks the level's benefits, and for each one whose boon table entry is marked shown, it hides
 * the placeholder at that entry's order position and writes a value whose format depends on the
 * benefit type. The label and icon arrays are collected once from the two root objects and reused
 * on later calls.
 */
using UnityEngine;

/// <summary>
/// Class : Vip_Compare_Item
/// </summary>
public class Vip_Compare_Item : MonoBehaviour
{
    [SerializeField] private UILabel lbStep;
    [SerializeField] private GameObject goBenefitRoot;
    [SerializeField] private GameObject goNonRoot;

    /// <summary>
    /// Both arrays are indexed by the boon table's order value, so the children of goBenefitRoot
    /// and goNonRoot must be in the same order.
    /// </summary>
    private UILabel[] lbBenefits = null;
    private UISprite[] spNonIcons = null;

    //=========================================================================
    public void SetBenefit(VipInfo info)
    {
        // Only lbBenefits is tested, so both arrays are filled together on the first call.
        if (lbBenefits == null)
        {
            lbBenefits = goBenefitRoot.GetComponentsInChildren<UILabel>(true);
            spNonIcons = goNonRoot.GetComponentsInChildren<UISprite>(true);
        }

        lbStep.text = string.Format(MessageManager.GetMessage(MessageID.eVip_Step), info.level);

        // The reset runs on every call, so values from a previously shown VipInfo do not carry
        // over when the row is reused.
        for (int i=0; i < spNonIcons.Length; i++)
        {
            NGUITools.SetActive(spNonIcons[i].gameObject, true);
        }
        for (int i = 0; i < lbBenefits.Length; i++)
        {
            lbBenefits[i].text = string.Empty;
        }

        for (int i = 0; i < info.benefits.Length; i++)
        {
            VipInfo.VipBenefit benefit = info.benefits[i];
            VipBoonInfo boonInfo = VipBoonTable.GetVipBoonInfo(benefit.benefit_type);

            if (boonInfo != null && boonInfo.isShow)
            {
                // The order is used directly as an index into both arrays; an order past the child
                // count throws.
                int index = boonInfo.order;
                NGUITools.SetActive(spNonIcons[index].gameObject, false);

                switch (benefit.benefit_type)
                {
                case VipInfo.BenefitType.eAutoPlay:
                case VipInfo.BenefitType.eImmediatelyComplete:
                    // For example, a value of 999 or 1500 shows the infinity message, while 5
                    // shows the count message with 5.
                    if (999 <= benefit.benefit_value)
                        lbBenefits[index].text = MessageManager.GetMessage(MessageID.eVip_Infinity);
                    else
                        lbBenefits[index].text = MessageManager.GetMessage(MessageID.eVip_Count, benefit.benefit_value);
                    break;
                case VipInfo.BenefitType.eAutoPlay_Once:
                    lbBenefits[index].text = MessageManager.GetMessage(MessageID.eVip_Count, benefit.benefit_value);
                    break;
                case VipInfo.BenefitType.eEmpireConquestTicket:
                    lbBenefits[index].text = MessageManager.GetMessage(MessageID.eVip_Page, benefit.benefit_value);
                    break;
                case VipInfo.BenefitType.eExtraExp:
                case VipInfo.BenefitType.eExtraGold:
                case VipInfo.BenefitType.eBonusStat:
                case VipInfo.BenefitType.eItemUpgradeRate:
                    // For example, a value of 10 gives "10%".
                    lbBenefits[index].text = benefit.benefit_value + "%";
                    break;
                // A shown benefit type that matches no case keeps its placeholder hidden and its
                // label empty.
                case VipInfo.BenefitType.eBattleSpeed:
                    lbBenefits[index].text = benefit.benefit_value.ToString();
                    break;
                }
            }
        }
    }
}
