/*
 * Searches for a user by nickname and shows a single result cell. The cell is created lazily on
 * the first hit and reused afterwards. Update_UI hides the last result whenever the tab is shown.
 */
using System;
using UnityEngine;

public class UserSelect_Search : MonoBehaviour
{
    [SerializeField] private GameObject goRoot;
    [SerializeField] private GameObject prefItem;
    [SerializeField] private UIInput inputNick;

    private UserSelect_Item mItemUI;


    public void Update_UI()
    {
        if (mItemUI != null)
        {
            NGUITools.SetActive(mItemUI.gameObject, false);
        }
    }

    public void OnClick_Search()
    {
        // Empty input, or the player's own nick compared without case, sends no request.
        if (string.IsNullOrEmpty(inputNick.value))
            return;

        if (inputNick.value.Equals(MonoSingleton<UserInfo>.Instance.NickName, StringComparison.OrdinalIgnoreCase))
            return;

        var reqData = new UserSearchPacket(inputNick.value);
        MonoSingleton<NetworkManager>.Instance.Send(reqData, (packet) =>
        {
            var recvData = new UserSearchPacket(packet);

            // Only a reply with both codes zero updates the cell; any other reply leaves the
            // previous result as it was.
            if (recvData.ErrorCode == 0 && recvData.Status == 0)
            {
                if (mItemUI == null)
                {
                    GameObject goItem = UIInvert.AddChild(goRoot, prefItem);
                    mItemUI = goItem.GetComponent<UserSelect_Item>();
                }

                NGUITools.SetActive(mItemUI.gameObject, true);
                mItemUI.SetItem(recvData.SearchUser);
            }
        });
    }
} // public class UserSelect_Search : MonoBehaviour
