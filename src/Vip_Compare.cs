/*
 * VIP comparison table. Benefit titles are rewritten on every refresh. The grid of per-level rows
 * is built from VipTable only on the first Update_UI and kept for later calls.
 */
using UnityEngine;
using System.Collections.Generic;

public class Vip_Compare : MonoBehaviour
{
    [SerializeField]
    private GameObject goTitleRoot; // 1~11
    [SerializeField]
    private UIGrid gridRoot; // 0 ~ 12
    [SerializeField]
    private GameObject prefItem;

    private UILabel[] lbTitles;
    private bool mIsCreate;

    void Awake()
    {
        // Passing true also collects labels on inactive children.
        lbTitles = goTitleRoot.GetComponentsInChildren<UILabel>(true);
    }

    public void Update_UI()
    {
        Update_BoonName();
        Update_BoonValue();
    }

    private void Update_BoonName()
    {
        Dictionary<int, VipBoonInfo>.Enumerator it = VipBoonTable.GetEnumerator;
        while(it.MoveNext())
        {
            VipBoonInfo info = it.Current.Value;

            if (it.Current.Value.isShow == false)
                continue;

            // A benefit's order value is used directly as the index into lbTitles, so the title
            // labels must be arranged to match those orders.
            int point = info.order;
            lbTitles[point].text = MessageManager.GetMessage(info.name_id);
        }
    }

    private void Update_BoonValue()
    {
        // The rows are built once per component. Later calls return here and rewrite only the
        // titles.
        if (mIsCreate == true)
            return;
        mIsCreate = true;

        List<VipInfo> list = VipTable.GetList;
        for (int i = 0; i < list.Count; ++i)
        {
            // 0 ~ 12
            GameObject newObj = UIInvert.AddChild(gridRoot.gameObject, prefItem);
            Vip_Compare_Item script = newObj.GetComponent<Vip_Compare_Item>();
            script.SetBenefit(list[i]);
        }

        gridRoot.Reposition();
    }
}
