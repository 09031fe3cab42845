/*
 * Runs named countdown timers keyed by a TimerType and a long sub-key, and keeps a server clock
 * that advances with local real time. Timers are created or restarted through StartTimer. A
 * coroutine started in Start re-evaluates every timer about once per real second, calls each live
 * timer's update callback with the whole seconds left, and removes expired ones. After removal it
 * hands each expired timer to Event_TimeEnd, which dispatches to a per-type Callback_ method;
 * several of those restart their own timer for the next period. Setting ServerTime starts the
 * midnight timer if none is running, and that timer then reschedules itself every day.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

public class TimeManager : MonoSingleton<TimeManager>
{
    /// <summary>
    /// Per-timer state: checkTime is the duration in seconds, startTime is the RealTimeSinceStartUp
    /// reading when the timer was (re)started, remainingTime is the value from the last evaluation,
    /// and event_update receives the whole seconds left.
    /// </summary>
    private class StopWatchData
    {
        public double checkTime;
        public double startTime;
        public double remainingTime;
        public Action<int> event_update;
    }
    /// <summary>
    /// Timers grouped first by type, then by sub-key. An inner dictionary is removed once it
    /// empties, so IsTimerExist(type) stays false for types with no entries.
    /// </summary>
    private Dictionary<TimerType, Dictionary<long, StopWatchData>> mTimerList = new Dictionary<TimerType, Dictionary<long, StopWatchData>>();

    private long mServerTime;
    public long ServerTime
    {
        // Advances the stored time by the real seconds elapsed since the previous read or set,
        // then moves the reference point forward. For example, set to 1000 at real time 50 and
        // read at real time 62, it returns 1012.
        get
        {
            var currTime = RealTimeSinceStartUp;
            mServerTime = mServerTime + (currTime - mServerTimeStart);
            mServerTimeStart = currTime;
            return mServerTime;
        }
        set
        {
            mServerTime = value;
            mServerTimeStart = RealTimeSinceStartUp;

            // Only the first set (or a set after the midnight timer was removed) schedules
            // midnight; later sets leave the running timer alone.
            if (!IsTimerExist(TimerType.MIDNIGHT))
                StartMidNight();
        }
    }
    private long mServerTimeStart;

    /// <summary>
    /// Static offset added to every RealTimeSinceStartUp read. Raising it by 10 makes every running
    /// timer look 10 s further along at the next tick, and the next ServerTime read jumps by the
    /// same 10.
    /// </summary>
    private static long mTimeGap = 0;
    public static long TimeGap
    {
        get { return mTimeGap; }
        set { mTimeGap = value; }
    }

    public static long RealTimeSinceStartUp
    {
        // The float is truncated to whole seconds before the gap is added, so all elapsed-time
        // math here moves in whole-second steps.
        get { return (long)Time.realtimeSinceStartup + mTimeGap; }
    }

    private void Start()
    {
        // Reparenting under the DontDestroy singleton keeps this object, and so the timer
        // coroutine, alive across scene loads.
        transform.parent = MonoSingleton<DontDestroy>.Instance.transform;
        StartCoroutine(UpdateTime_CR());
    }


    /// <summary>
    /// Scratch lists reused across ticks and cleared at the start of each pass. Removal is deferred
    /// because a Dictionary cannot be modified while it is being enumerated.
    /// </summary>
    private List<TimerType> mDeleteMainList = new List<TimerType>();
    private List<long> mDeleteSubList = new List<long>();
    /// <summary>
    /// Holds what an expired timer needs for its end event, because its dictionary entry is already
    /// gone when Event_TimeEnd runs.
    /// </summary>
    private class DeleteData
    {
        public TimerType type;
        public long key;
        public StopWatchData data;
        public DeleteData(TimerType _type, long _key, StopWatchData _data)
        {
            type = _type;
            key = _key;
            data = _data;
        }
    }
    private List<DeleteData> mDeleteTimerDataList = new List<DeleteData>();

    private IEnumerator UpdateTime_CR()
    {
        while (true)
        {
            if (mTimerList.Count > 0)
            {
                mDeleteMainList.Clear();
                mDeleteTimerDataList.Clear();

                var iter = mTimerList.GetEnumerator();
                while (iter.MoveNext())
                {
                    mDeleteSubList.Clear();
                    var list = iter.Current.Value;

                    var iter2 = list.GetEnumerator();
                    while (iter2.MoveNext())
                    {
                        var data = iter2.Current.Value;
                        var currTime = RealTimeSinceStartUp;
                        // Remaining time is recomputed from the start point rather than
                        // decremented, so late ticks do not drift. Example: checkTime 60,
                        // startTime 100, current 130 gives 30; at current 165 it gives -5 and the
                        // timer expires.
                        data.remainingTime = data.checkTime - (currTime - data.startTime);
                        if (data.remainingTime <= 0.0)
                        {
                            mDeleteSubList.Add(iter2.Current.Key);
                            mDeleteTimerDataList.Add(new DeleteData(iter.Current.Key, iter2.Current.Key, data));
                        }
                        else if (data.event_update != null)
                        {
                            // Unity reports a destroyed object as equal to null, so a callback
                            // whose owner was destroyed is dropped instead of invoked.
                            if (data.event_update.Target.Equals(null)) data.event_update = null;
                            else data.event_update((int)data.remainingTime);
                        }
                    }

                    for (int i = 0; i < mDeleteSubList.Count; ++i)
                        list.Remove(mDeleteSubList[i]);
                    if (list.Count == 0)
                        mDeleteMainList.Add(iter.Current.Key);
                }

                // Inner dictionaries that emptied during this pass are removed only after outer
                // enumeration has finished.
                for (int i = 0; i < mDeleteMainList.Count; ++i)
                    mTimerList.Remove(mDeleteMainList[i]);

                // End events fire only after all removals. A callback that restarts its own timer
                // (midnight, CHECK_NEW, stamina, shop reset) then creates a fresh entry instead of
                // having it deleted by this pass. The negative remainingTime is passed on as the
                // overshoot.
                for (int i = 0; i < mDeleteTimerDataList.Count; ++i)
                {
                    var data = mDeleteTimerDataList[i];
                    Event_TimeEnd(data.type, data.key, data.data.remainingTime);
                }
            }

            // Waits one real second, then repeats forever while this component lives.
            yield return StartCoroutine(new WaitForRealSeconds(1f, false));
        }
    }

    private void StartMidNight()
    {
        var currTime = Utility.GetTime().TimeOfDay;
        // Seconds until the next midnight by Utility.GetTime(). At 23:00:00 this is 86400 - 82800
        // = 3600.
        double s = 86400 - currTime.TotalSeconds;

        StartTimer(TimerType.MIDNIGHT, 0, s);
    }

    /// <summary>
    /// Starts a timer or restarts an existing one with the same type and sub-key, resetting its
    /// countdown to checkTime from now. A new update callback replaces the old one and is called at
    /// once with the full duration. Passing null keeps any existing callback.
    /// </summary>
    public void StartTimer(TimerType type, long subType, double checkTime, Action<int> update = null)
    {
        // An invalid request may also remove the existing timer and, for a non-positive duration,
        // fire its end event right away.
        if (!IsValidTimer(type, subType, checkTime))
            return;

        StopWatchData data;
        if (!GetStopWatch(type, subType, out data))
        {
            data = new StopWatchData();
            AddStopWatch(type, subType, data);
        }

        if (update != null)
        {
            data.event_update = update;
            // Fires before the fields below are reset, so the callback sees the new duration,
            // truncated, and not the old remaining time.
            data.event_update((int)checkTime);
        }

        data.checkTime = checkTime;
        data.remainingTime = checkTime;
        data.startTime = RealTimeSinceStartUp;
    }

    /// <summary>
    /// Returns false when the timer should not run. A stamina item already at or above its maximum
    /// drops its timer silently. A duration of zero or less drops the timer and fires its end event
    /// immediately, with the magnitude of the duration as overshoot.
    /// </summary>
    private bool IsValidTimer(TimerType type, long subType, double checkTime)
    {
        if (type == TimerType.STAMINA)
        {
            int index = (int)subType;
            // For stamina timers the sub-key is the item index.
            int maxCount = MonoSingleton<UserInfo>.Instance.GetMaxCount(index);
            int itemCount = MonoSingleton<UserInfo>.Instance.GetItemCount(index);
            if (itemCount >= maxCount)
            {
                RemoveTimer(type, subType);
                return false;
            }
        }

        if (checkTime <= 0)
        {
            RemoveTimer(type, subType);
            Event_TimeEnd(type, subType, checkTime);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Succeeds only when both the type group and the sub-key entry exist; otherwise data is left
    /// null.
    /// </summary>
    private bool GetStopWatch(TimerType type, long subType, out StopWatchData data)
    {
        data = null;

        Dictionary<long, StopWatchData> list;
        if (mTimerList.TryGetValue(type, out list) && list.TryGetValue(subType, out data))
            return true;
        else
            return false;
    }

    /// <summary>
    /// Creates the type group on demand. The inner Add throws on a duplicate sub-key, so callers
    /// check with GetStopWatch first.
    /// </summary>
    private void AddStopWatch(TimerType type, long subType, StopWatchData data)
    {
        Dictionary<long, StopWatchData> list;
        if (!mTimerList.TryGetValue(type, out list))
        {
            list = new Dictionary<long, StopWatchData>();
            mTimerList.Add(type, list);
        }

        list.Add(subType, data);
    }

    /// <summary>
    /// Returns the value from the last tick or restart, not a fresh computation, truncated to int;
    /// returns 0 when no such timer exists.
    /// </summary>
    public int GetRemainingTime(TimerType type, long subType)
    {
        StopWatchData data;
        if (GetStopWatch(type, subType, out data))
            return (int)data.remainingTime;
        return 0;
    }

    /// <summary>
    /// Removes silently without firing the end event, and drops the type group once it is empty.
    /// </summary>
    public void RemoveTimer(TimerType type, long subType)
    {
        Dictionary<long, StopWatchData> list;
        if (mTimerList.TryGetValue(type, out list))
        {
            if (list.ContainsKey(subType))
                list.Remove(subType);

            if (list.Count == 0)
                mTimerList.Remove(type);
        }
    }

    /// <summary>
    /// Removes every timer of the type at once, with no end events.
    /// </summary>
    public void RemoveTimer(TimerType type)
    {
        if (mTimerList.ContainsKey(type))
            mTimerList.Remove(type);
    }

    public bool IsTimerExist(TimerType type)
    {
        return mTimerList.ContainsKey(type);
    }

    /// <summary>
    /// Also requires a positive remaining time. Because remainingTime changes only on ticks, a
    /// timer past its end but not yet evaluated still reports true.
    /// </summary>
    public bool IsTimerExist(TimerType type, long subType)
    {
        Dictionary<long, StopWatchData> list;
        if (mTimerList.TryGetValue(type, out list))
        {
            StopWatchData data;
            if (list.TryGetValue(subType, out data))
            {
                if (data.remainingTime > 0.0)
                    return true;
                else return false;
            }
            else return false;
        }
        else return false;
    }

    public int GetTimerCount(TimerType type)
    {
        Dictionary<long, StopWatchData> list;
        if (mTimerList.TryGetValue(type, out list))
            return list.Count;
        else return 0;
    }

    /// <summary>
    /// Works only on an existing timer. The new callback is called immediately with the last
    /// computed remaining time; passing null clears the callback.
    /// </summary>
    public void SetUpdateCallback(TimerType type, long subType, Action<int> callback)
    {
        StopWatchData data;
        if (GetStopWatch(type, subType, out data))
        {
            data.event_update = callback;
            if (callback != null) callback((int)data.remainingTime);
        }
    }

    /// <summary>
    /// sleepTime is made non-negative, so callbacks receive how many seconds past the deadline the
    /// timer was noticed. Types with no case here expire with no action.
    /// </summary>
    private void Event_TimeEnd(TimerType type, long subType, double sleepTime)
    {
        if (sleepTime < 0)
            sleepTime *= -1;

        switch (type)
        {
            case TimerType.PING: Callback_Ping(); break;
            case TimerType.CHATTING_PING: Callback_ChattingPing(); break;
            case TimerType.MIDNIGHT: Callback_MidNight(); break;
            case TimerType.CHECK_NEW: Callback_CheckNew(); break;
            case TimerType.STAMINA: Callback_Stamina((int)subType, sleepTime); break;
            case TimerType.DAILYDUNGEON_CHANGE: Callback_DailyDungeonChange(); break;
            case TimerType.SHOP_ITEM_INIT: Callback_ShopItemInit((int)subType, sleepTime); break;
            case TimerType.CHATTING_BLOCK: Callback_ChattingBlock(); break;
            case TimerType.CAMPAIGN_BUFF: Callback_CampaignBuff((int)subType); break;
            case TimerType.CAMPAIGN_EVENT: Callback_CampaignEvent(subType); break;
            case TimerType.HIDDEN_SHOP: Callback_HiddenShop(); break;
            case TimerType.SHOP_ITEM_EXPIRE: Callback_ShopItemExpire((int)subType); break;
            case TimerType.SPECIAL_CAMPAIGN: Callback_SpecialCampaign((int)subType); break;
            case TimerType.WORLDCONQUEST_REFRESH_OPPONENTE: Callback_WCRefreshOpponent(); break;
            case TimerType.FRIEND_LIKE_POINT: Callback_FriendLikePoint(subType); break;
            case TimerType.EMPIRECONQUEST: Callback_EmpireConquest(subType); break;
            case TimerType.EMPIRECONQUEST_NEXT: Callback_EmpireConquest_Next(); break;
            case TimerType.ABYSSTOWER_NEXT: Callback_AbyssTower_Next(); break;
            case TimerType.SE_THUMBNAIL: Callback_SpecialEmploy(); break;
            case TimerType.SE_HEROIC_THUMBNAIL: Callback_HeroicChanceup_Employ(); break;
            case TimerType.USER_EVENT: Callback_UserEvent(subType); break;
            case TimerType.HERO_CHALLENGE_END: Callback_Hero_Challenge_End(); break;
        }
    }

    private void Callback_Ping()
    {
        MonoSingleton<NetworkManager>.Instance.SendPingPacket();
    }

    private void Callback_ChattingPing()
    {
        MonoSingleton<ChatNetworkManager>.Instance.SendChatHeartBeat();
    }

    private void Callback_MidNight()
    {
        DateTime today = Utility.GetTime();
        // On the first day of the month the daily reward progress is also reset.
        if (today.Day == 1)
            MonoSingleton<UserInfo>.Instance.LastDailyReward = 0;
        MonoSingleton<AchManager>.Instance.Reset_Daily();
        MonoSingleton<AchManager>.Instance.Add_HeroChallenge_Day();

        float count = VipTable.GetBenefit(MonoSingleton<UserInfo>.Instance.VIPInfo.VipLevel, VipInfo.BenefitType.eEmpireConquestTicket);
        // Tops the ticket count up to the VIP benefit amount but never lowers a larger count.
        if (MonoSingleton<UserInfo>.Instance.ECInfo.TicketCount < count)
            MonoSingleton<UserInfo>.Instance.ECInfo.TicketCount = (int)count;

        MonoSingleton<UserInfo>.Instance.ECInfo.CashCount = 0;

        HeroTowerUI ui = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.HeroTowerUI, false) as HeroTowerUI;
        if (ui != null)
            ui.Refresh();

        // This runs just after midnight, so today is already the new day and the delay is close to
        // a full 86400 s; the small overshoot into the new day is subtracted.
        double delay = 86400 - today.TimeOfDay.TotalSeconds;
        StartTimer(TimerType.MIDNIGHT, 0, delay);
    }

    private void Callback_CheckNew()
    {
        var packet = new CheckNew1HourPacket();
        // The reply is parsed but otherwise unused, and the next hourly check is scheduled without
        // waiting for it.
        MonoSingleton<NetworkManager>.Instance.Send(packet, (Packet recvPacket) => { var recv = new CheckNew1HourPacket(recvPacket); });

        StartTimer(TimerType.CHECK_NEW, 0, 3600);
    }

    private void Callback_Stamina(int itemIndex, double sleepTime)
    {
        // Returns before the TopUI refresh when the index is not a stamina item.
        if (!MonoSingleton<UserInfo>.Instance.IsStamina(itemIndex))
            return;

        int maxCount = MonoSingleton<UserInfo>.Instance.GetMaxCount(itemIndex);
        int itemCount = MonoSingleton<UserInfo>.Instance.GetItemCount(itemIndex);
        if (itemCount < maxCount)
        {
            int rechargeTime = MonoSingleton<UserInfo>.Instance.GetRechargeTime(itemIndex);
            // One unit for the period that just ended plus one for each whole period the overshoot
            // covered. With rechargeTime 300 and sleepTime 650: 2 + 1 = 3 units, and the next
            // delay is 300 - 50 = 250 s. The result is then clamped to maxCount.
            int rechargeCount = (int)(sleepTime / rechargeTime) + 1;
            double delay = rechargeTime - (sleepTime % rechargeTime);
            int result = itemCount + rechargeCount;
            if (result > maxCount) result = maxCount;

            // Analytics tracing is locked for this automatic recharge and then restored to its
            // previous state.
            bool isLock = GameAnalytics.IsTraceLock;
            GameAnalytics.SetTraceLock = true;
            MonoSingleton<UserInfo>.Instance.SetItemCount(true, itemIndex, result);
            GameAnalytics.SetTraceLock = isLock;

            // Once the maximum is reached no timer is restarted; IsValidTimer would also reject a
            // stamina timer at its maximum.
            if (result < maxCount) StartTimer(TimerType.STAMINA, itemIndex, delay);
        }

        TopUI ui = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.TopUI, false) as TopUI;
        if (ui != null && ui.IsOpen) ui.Reset_TimerCallback(itemIndex);
    }

    private void Callback_DailyDungeonChange()
    {
        var packet = new GetDailyDungeonStatusPacket();
        // Only a successful reply, and only while the dungeon UI is open on the daily tab, leads
        // to a dialog and a UI change.
        MonoSingleton<NetworkManager>.Instance.Send(packet, (Packet recvPacket) =>
        {
            GetDailyDungeonStatusPacket recvData = new GetDailyDungeonStatusPacket(recvPacket, false);
            if (recvData.ErrorCode == 0)
            {
                DungeonUI ui = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.DungeonUI, false) as DungeonUI;
                if (ui != null && ui.IsOpen && ui.GetDungeonType == DungeonType.DAILY)
                {
                    MonoSingleton<UIManager>.Instance.ShowDialog(MessageID.eDailyDungeon_Change_Info);

                    // NONE leaves the dungeon screen for the selection screen, ALL relinks the
                    // daily view, and any other value switches the view to that daily type.
                    if (TempValue.TodayDailyType == DailyDungeonType.NONE)
                    {
                        MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.DungeonUI);
                        MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.DungeonSelectUI, UI_ID.MainUI);
                    }
                    else if (TempValue.TodayDailyType == DailyDungeonType.ALL)
                    {
                        ui.GetDaily.Link_UpdateCallback();
                    }
                    else
                    {
                        ui.SetOpenType(DungeonType.DAILY, (int)TempValue.TodayDailyType);
                    }
                }
            }
        });
    }

    private void Callback_ShopItemInit(int shopIndex, double sleepTime)
    {
        DateTime currTime = Utility.GetTime();

        // The bought record for this index is cleared so it can be bought again.
        if (MonoSingleton<UserInfo>.Instance.BoughtItemList.ContainsKey(shopIndex))
            MonoSingleton<UserInfo>.Instance.BoughtItemList.Remove(shopIndex);

        // Indices below 200 are looked up in the package table, and all others in the shop table.
        if (shopIndex < 200)
        {
            var info = PackageTable.GetPackageInfo(shopIndex);
            if (info != null)
            {
                if (info.type == PackageType.eMonthly)
                {
                    // Monthly packages repeat after the current month's length. A 30-day month
                    // gives 2,592,000 s, minus the overshoot modulo that length. Packages of other
                    // types are not rescheduled here.
                    int day = DateTime.DaysInMonth(currTime.Year, currTime.Month);
                    int total_sec = day * 86400;
                    double delay = total_sec - (sleepTime % total_sec);
                    MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.SHOP_ITEM_INIT, shopIndex, delay);
                }

                MainUI mui = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.MainUI, false) as MainUI;
                if (mui != null)
                    mui.Update_Package();
            }
        }
        else
        {
            var info = ShopTable.GetShopInfo(shopIndex);
            if (info != null)
            {
                int max_remain_time = info.MaxRemainTime;
                // Shop items repeat every MaxRemainTime seconds, less the overshoot modulo that
                // period; the open shop UI is given the same next delay.
                double next = max_remain_time - (sleepTime % max_remain_time);
                MonoSingleton<TimeManager>.Instance.StartTimer(TimerType.SHOP_ITEM_INIT, shopIndex, next);

                ShopUI sui = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.ShopUI, false) as ShopUI;
                if (sui != null && sui.IsOpen)
                    sui.ResetBuyTime(shopIndex, (int)next);
            }
        }
    }

    private void Callback_ChattingBlock()
    {
        MonoSingleton<ChattingManager>.Instance.ChatLimitCount = 0;
    }

    private void Callback_CampaignBuff(int buffIndex)
    {
        MonoSingleton<UserInfo>.Instance.RemoveCampaignBuff(buffIndex);

        // Unlike the other lookups in this class, this GetUI call passes true; the buff UI is
        // still refreshed only when MainUI is open.
        MainUI ui = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.MainUI, true) as MainUI;
        if (ui != null && ui.IsOpen)
            ui.GetBuffUI.Update_UI();

        if (UITooltip.isVisible)
            UITooltip.EndBuff(buffIndex);
    }

    private void Callback_CampaignEvent(long euid)
    {
        MonoSingleton<UserInfo>.Instance.RemoveCampaignEvent(euid);

        CampaignUI ui = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.CampaignUI, false) as CampaignUI;
        if (ui != null)
            ui.GetEpisode.Update_Event_UI();

        MainUI mui = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.MainUI, false) as MainUI;
        if (mui != null)
            mui.GetMenuUI.Update_AdventureEvent();
    }

    private void Callback_HiddenShop()
    {
        // The hidden shop stock is cleared, and an open black market screen is closed with a
        // notice.
        MonoSingleton<UserInfo>.Instance.HiddenShopItemList.Clear();

        MainUI mui = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.MainUI, false) as MainUI;
        if (mui != null)
            mui.GetMenuUI.Update_BalckMarket();

        if (MonoSingleton<UIManager>.Instance.IsOpen(UI_ID.BlackMarketUI))
        {
            BlackMarketUI bui = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.BlackMarketUI, false) as BlackMarketUI;
            // IsOpen was checked first, so the lookup is expected to return the screen; the cast
            // result is used without a null check.
            bui.Event_ESC();
            MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eBlackMarket_Leave, 2);
        }
    }

    /// <summary>
    /// The shop type is the index divided by 100, so index 305 maps to type 3. All items with that
    /// exact index are removed, and the type's list is dropped if it becomes empty.
    /// </summary>
    public void Callback_ShopItemExpire(int shopIndex)
    {
        int shopType = shopIndex / 100;
        ShopType type = (ShopType)shopType;

        List<S_ShopItemData> shopList;
        if (MonoSingleton<UserInfo>.Instance.ShopList.TryGetValue(type, out shopList))
        {
            shopList.RemoveAll((S_ShopItemData x) => { return x.shop_index == shopIndex; });
            if (shopList.Count == 0) MonoSingleton<UserInfo>.Instance.ShopList.Remove(type);
        }

        if (type == ShopType.ePackage)
        {
            MainUI mui = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.MainUI, false) as MainUI;
            if (mui != null)
                mui.Update_Package();
        }
    }

    private void Callback_SpecialCampaign(int spcIndex)
    {
        MonoSingleton<UserInfo>.Instance.SpecialAdventureList.RemoveAll((S_SpecialAdventure x) => { return x.Index == spcIndex; });
        // The menu button is refreshed only when no special campaign is left. The campaign screen
        // is updated only when MainUI is not open.
        if (MonoSingleton<UIManager>.Instance.IsOpen(UI_ID.MainUI))
        {
            if (MonoSingleton<UserInfo>.Instance.SpecialAdventureList.Count == 0)
            {
                MainUI ui = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.MainUI, false) as MainUI;
                if (ui != null) ui.GetMenuUI.Update_AdventureEvent();
            }
        }
        else if(MonoSingleton<UIManager>.Instance.IsOpen(UI_ID.CampaignUI))
        {
            CampaignUI ui = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.CampaignUI, false) as CampaignUI;
            if (ui != null) ui.Update_SpecialCampaign();
        }
    }

    private void Callback_WCRefreshOpponent()
    {
        WorldBattleUI ui = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.WorldUI, false) as WorldBattleUI;
        if(ui != null && ui.IsOpen)
        {
            ui.EndRefreshDelay();
        }
    }

    private void Callback_FriendLikePoint(long uid)
    {
        MainUI mui = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.MainUI, false) as MainUI;
        if (mui != null && mui.IsOpen)
            mui.GetMenuUI.Update_FriendNew();

        FriendUI ui = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.FriendUI, false) as FriendUI;
        if(ui != null && ui.IsOpen)
            ui.UpdateLikePointTime(uid);
    }

    private void Callback_EmpireConquest(long duid)
    {
        // The battle list in the info screen takes priority; the receive screen is updated only
        // when the info screen is not open.
        EmpireConquestInfoUI infoUI = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.EmpireConquestInfoUI, false) as EmpireConquestInfoUI;
        if (infoUI != null && infoUI.IsOpen)
        {
            infoUI.GetBattleList.Update_BattleList();
        }
        else
        {
            EmpireConquestRecvUI recvUI = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.EmpireConquestRecvUI, false) as EmpireConquestRecvUI;
            if (recvUI != null && recvUI.IsOpen)
            {
                recvUI.UpdateList();
            }
        }
    }

    private void Callback_EmpireConquest_Next()
    {
        if (MonoSingleton<UIManager>.Instance.IsOpen(UI_ID.EmpireConquestUI))
        {
            EmpireConquestUI ui = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.EmpireConquestUI, false) as EmpireConquestUI;
            ui.Click_Refresh();
        }
    }

    private void Callback_AbyssTower_Next()
    {
        // Progress is fetched only while the tower screen is open. On success the current season
        // end date is saved under ABYSS_TOWER_ENTER before the UI is redrawn.
        if (MonoSingleton<UIManager>.Instance.IsOpen(UI_ID.AbyssTowerUI))
        {
            {
                GetAbyssTowerProgressPacket packet = new GetAbyssTowerProgressPacket();
                MonoSingleton<NetworkManager>.Instance.Send(packet, (Packet recvPacket) =>
                    {
                        var recvData = new GetAbyssTowerProgressPacket(recvPacket);
                        if (recvData.ErrorCode == 0)
                        {
                            MonoSingleton<SaveDataManager>.Instance.SetUserData(SaveDataType.ABYSS_TOWER_ENTER, MonoSingleton<UserInfo>.Instance.ATInfo.CurrSeasonEndDate);
                            AbyssTowerUI ui = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.AbyssTowerUI, false) as AbyssTowerUI;
                            if(ui != null)
                                ui.UpdateUI(0);
                        }
                    }
                );
            }
        }
    }

    private void Callback_SpecialEmploy()
    {
        // Argument 0 selects the same thumbnail request that Callback_HeroicChanceup_Employ makes
        // with 1; the shop UI is refreshed only on a zero error code.
        var packet = new GetSpecialHireThumbnailInfoPacket(0);
        MonoSingleton<NetworkManager>.Instance.Send(packet, (Packet recvPacket) =>
        {
            var recvData = new GetSpecialHireThumbnailInfoPacket(recvPacket, 0);
            if (recvData.ErrorCode == 0)
            {
                ShopUI ui = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.ShopUI, false) as ShopUI;
                if (ui != null && ui.IsOpen)
                {
                    ui.Update_SpecialHireInfo();
                }
            }
        });

        // The event popup is checked when the timer fires, and its reference is captured for the
        // reply handler that refreshes it.
        SpecialEmployEventUI ui_pop = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.SpecialEmployEventUI, false) as SpecialEmployEventUI;
        if (ui_pop != null && ui_pop.IsOpen)
        {
            var packetEvent = new GetSpecialHireInfoPacket();
            MonoSingleton<NetworkManager>.Instance.Send(packetEvent, (Packet recvPacket) =>
            {
                var recvData = new GetSpecialHireInfoPacket(recvPacket);
                if (recvData.ErrorCode == 0)
                {
                    ui_pop.UpdateEvent();
                }
            });
        }
    }

    private void Callback_HeroicChanceup_Employ()
    {
        var packet = new GetSpecialHireThumbnailInfoPacket(1);
        MonoSingleton<NetworkManager>.Instance.Send(packet, (Packet recvPacket) =>
        {
            var recvData = new GetSpecialHireThumbnailInfoPacket(recvPacket, 1);
            if (recvData.ErrorCode == 0)
            {
                ShopUI ui = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.ShopUI, false) as ShopUI;
                if (ui != null && ui.IsOpen)
                {
                    ui.Update_HeroicChanceupInfo();
                }
            }
        });
    }

    public void Callback_UserEvent(long subType)
    {
        // The sub-key is the event type value; it is narrowed to int before the cast to the enum.
        MonoSingleton<UserInfo>.Instance.EventList.Remove((S_EventListInfo.EventType)(int)subType);

        if (MonoSingleton<UIManager>.Instance.IsOpen(UI_ID.MainUI))
        {
            MainUI ui = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.MainUI, false) as MainUI;
            if (ui != null)
                ui.Update_Event();
        }

        // Two event types also refresh cost displays on the screens that show the discounted
        // price.
        if (subType == (long)S_EventListInfo.EventType.ABYSSTOWER_DISCOUNT)
        {
            if (MonoSingleton<UIManager>.Instance.IsOpen(UI_ID.AbyssTowerReadyUI))
            {
                AbyssTowerReadyUI ui = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.AbyssTowerReadyUI, false) as AbyssTowerReadyUI;
                if (ui != null)
                    ui.Update_Cost();
            }
        }

        if (subType == (long)S_EventListInfo.EventType.EMPIRECONQUEST_DISCOUNT)
        {
            if (MonoSingleton<UIManager>.Instance.IsOpen(UI_ID.EmpireConquestInfoUI))
            {
                EmpireConquestInfoUI ui = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.EmpireConquestInfoUI, false) as EmpireConquestInfoUI;
                if (ui != null)
                    ui.Update_Cost();
            }

            if (MonoSingleton<UIManager>.Instance.IsOpen(UI_ID.EmpireConquestReadyUI))
            {
                EmpireConquestReadyUI ui = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.EmpireConquestReadyUI, false) as EmpireConquestReadyUI;
                if (ui != null)
                    ui.Update_Cost();
            }
        }
    }

    public void Callback_Hero_Challenge_End()
    {
        // Resets the challenge day counter, refreshes the main event display, closes the challenge
        // screen and shows a two-argument notice.
        MonoSingleton<AchManager>.Instance.HC_CurrDay = 0;

        MainUI mui = MonoSingleton<UIManager>.Instance.GetUI(UI_ID.MainUI, false) as MainUI;
        if (mui != null)
            mui.Update_Event();

        MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.HeroChallengeUI);
        MonoSingleton<UIManager>.Instance.ShowNotice(MessageID.eHeroChallenge_End, 2);
    }
}
