/*
 * Shows one user's attack log for an Empire Conquest entry. SetUI stores the id and user info,
 * hides old rows, clears the log and requests page 1. Each reply's packet adds to mLogList, and
 * the next page is requested only after the previous reply, until IsEOF. UpdateUI then fills
 * pooled rows.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class EmpireConquestStatusUI : UIBase
{
    [SerializeField]
    private UILabel lbTitle;
    [SerializeField]
    private UIScrollView svStatus;
    [SerializeField]
    private UIGrid gridList;
    [SerializeField]
    private GameObject prefList;

   
    // ec 정보
    long mDUID;
    S_ECDetailUserInfo mECDetailInfo;

    // 전투 기록
    List<S_ECAttackLog> mLogList = new List<S_ECAttackLog>();
    List<ECStatus_Item> mUIList = new List<ECStatus_Item>();

    public void SetUI(long duid, S_ECDetailUserInfo info)
    {
        mDUID = duid;
        mECDetailInfo = info;

        lbTitle.text = info.nick;

        for (int i = 0; i < mUIList.Count; ++i)
            NGUITools.SetActive(mUIList[i].gameObject, false);

        // Cleared because the reply packets add to this list instead of replacing it.
        mLogList.Clear();
        GetAttackLog();
    }

    void GetAttackLog(int page = 1)
    {
        GetECAttackLogPacket sendData = new GetECAttackLogPacket(mDUID, mECDetailInfo, page);
        MonoSingleton<NetworkManager>.Instance.Send(sendData, (packet) =>{
            GetECAttackLogPacket recvData = new GetECAttackLogPacket(packet, mLogList);

            if (recvData.ErrorCode == 0)
            {
                // On a nonzero ErrorCode the paging stops and UpdateUI is never called, so the
                // rows stay hidden.
                if (recvData.IsEOF)
                    UpdateUI();
                else
                    GetAttackLog(page + 1);
            }
        });
    }

    void UpdateUI()
    {
        int i = 0;
        for (; i < mLogList.Count; ++i)
        {
            var data = mLogList[i];
            ECStatus_Item item = null;
            if (i >= mUIList.Count)
            {
                GameObject obj = UIInvert.AddChild(gridList.gameObject, prefList);
                item = obj.GetComponent<ECStatus_Item>();

                mUIList.Add(item);
            }
            else
            {
                item = mUIList[i];
            }

            NGUITools.SetActive(item.gameObject, true);
            item.SetData(data);
            // The grid sorts by name, so the log number decides the order, zero-padded and compared as text.
            item.gameObject.name = data.no.ToString("D19"); // 역순으로 돌게끔.
        }

        for (; i < mUIList.Count; ++i)
            NGUITools.SetActive(mUIList[i].gameObject, false);
        
        gridList.Reposition();
        // Resets the scroll view after the rows are rebuilt.
        svStatus.ResetPosition();
    }
}
