/*
 * Drives one floor entry of the tower: InitItem loads the floor's table info, shows its second
 * reward and floor label and keeps the selection callback. UpdateFloor compares the floor's stair
 * with the player's current floor to choose an on, cleared or locked sprite. For the current
 * floor, or for the top floor once the whole tower is cleared, it reports itself selected through
 * the same callback a click uses.
 */
using System;
using UnityEngine;

public class HeroTower_Floor : MonoBehaviour
{
    //==============================================
    //  Variable
    //==============================================
    #region SerializedField
    //==============================================
    //  1.UI
    //==============================================
    [SerializeField] private UISprite spFloor;
    [SerializeField] private GameObject goClear;
    [SerializeField] private HeroTower_Reward scReward;
    [SerializeField] private UILabel lbCount;
    #endregion

    private HeroTowerInfo mInfo;
    private Action<HeroTower_Floor> mCallback;

    //==============================================
    //  Property.
    //==============================================
    #region Property.
    // 프로퍼티.
    public HeroTowerInfo Info { get { return mInfo; } }
    #endregion

    //==============================================
    //  Init.
    //==============================================

    public void InitItem(int floor, Action<HeroTower_Floor> callback)
    {
        mInfo = HeroTowerTable.GetHeroTowerInfo(floor);
        mCallback = callback;

        // reward[1] is shown here, so the table's reward array needs at least two entries.
        scReward.Set_Reward(mInfo.reward[1]);
        lbCount.text = MessageManager.GetMessage(MessageID.eAT_Floor, mInfo.stair);
    }

    //==============================================
    //  Update.
    //==============================================
    public void UpdateFloor()
    {
        // A current floor above TotalFloor means every floor is cleared; e.g. with 20 floors and
        // Floor 21, all entries count as cleared and only the top one selects itself.
        bool clear_end = (MonoSingleton<UserInfo>.Instance.HTInfo.Floor > HeroTowerTable.TotalFloor);
        bool ToweHighFloor = (mInfo.stair == HeroTowerTable.TotalFloor);

        // 클리어한.
        bool clear = clear_end || mInfo.stair < MonoSingleton<UserInfo>.Instance.HTInfo.Floor;
        // 클리어할.
        bool ready = mInfo.stair == MonoSingleton<UserInfo>.Instance.HTInfo.Floor;

        // The current floor takes precedence over cleared, and the top floor uses its own sprite
        // set in each state.
        if (ready)
        {
            spFloor.spriteName = ToweHighFloor ? "img_herotower_30_on" : "img_herotower_on";
        }
        else if (clear)
        {
            spFloor.spriteName = ToweHighFloor ? "img_herotower_30_off" : "img_herotower_off";
        }
        else
        {
            spFloor.spriteName = (ToweHighFloor) ? "img_herotower_30_lock" : "img_herotower_lock";
        }

        // Floors not yet reached hide the clear mark, reward and floor number.
        NGUITools.SetActive(goClear, clear);
        // 클리어 안한 층은 보상, 층숫자 Off.
        NGUITools.SetActive(scReward.gameObject, (clear || ready));
        NGUITools.SetActive(lbCount.gameObject, (clear || ready));

        // 하이라이트.
        if (ready || (clear_end && ToweHighFloor))
        {
            OnClick_SelectFloor();
        }
    }

    // 선택.
    public void OnClick_SelectFloor()
    {
        if (mCallback != null)
            mCallback(this);
    }
}
