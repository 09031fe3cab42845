/*
 * Holds world conquest state for three regions: standings, winner, opponents, rankings and match
 * history. Each is kept in a three-slot array indexed by the region's integer value minus one.
 * StatusData separately tracks season timing against server time and can refresh itself with a
 * status request. The selection fields store a chosen region and opponent, and GetData falls back
 * to the chosen region when none is passed.
 */
using System;
using System.Collections.Generic;

public class S_WorldConquest
{
    public enum ResultType
    {
        NONE,
        WIN,
        DRAW,
        LOSE,
    }

    public class StatusData
    {
        /// <summary>
        /// These -1 defaults make both remaining-time values negative once server time is positive,
        /// so a new StatusData reads as closed and stale, and AutoUpdate will send a request.
        /// </summary>
        public long CurrSeasonEndDate = -1;
        public long NextSeasonStartDate = -1;

        /// <summary>
        /// Remaining time is end minus current server time in the same unit, e.g. end 1000 and now
        /// 400 gives 600.
        /// </summary>
        public long CurrSeasonRemain
        {
            get { return CurrSeasonEndDate - MonoSingleton<TimeManager>.Instance.ServerTime; }
        }
        public long NextSeasonRemain
        {
            get { return NextSeasonStartDate - MonoSingleton<TimeManager>.Instance.ServerTime; }
        }
        public bool IsOpen
        {
            get { return (CurrSeasonRemain > 0); }
        }
        /// <summary>
        /// Data counts as stale only once the next season's start time has been reached, not when
        /// the current season ends.
        /// </summary>
        public bool IsOldData
        {
            get { return (NextSeasonRemain <= 0); }
        }
        /// <summary>
        /// If stale, the callback runs only after the reply arrives with error code 0, and any
        /// other code means it is never called; this method assigns no dates itself. If not stale,
        /// the callback runs at once.
        /// </summary>
        public void AutoUpdate(System.Action a)
        {
            if (IsOldData == true)
            {
                GetWorldConquestStatusPacket packet = new GetWorldConquestStatusPacket();
                MonoSingleton<NetworkManager>.Instance.Send(packet, (Packet recvPacket) =>
                {
                    GetWorldConquestStatusPacket recv = new GetWorldConquestStatusPacket(recvPacket);
                    if (recv.ErrorCode == 0)
                    {
                        if (a != null)
                        {
                            a();
                        }
                    }
                });
            }
            else
            {
                if (a != null)
                {
                    a();
                }
            }
        }
    }

    public class WorldConquestData
    {
        public RegionType region;

        public int grade;
        public int old_grade;

        private int mPoint = 0;
        public int Point
        {
            get { return mPoint; }
            set
            {
                // The leaderboard is updated only when points rise, e.g. 120 to 150 reports 150,
                // while 150 to 130 is stored without reporting.
                if (mPoint < value)
                {
                    MonoSingleton<GPGSManager>.Instance.Leaderboard_SetWC(region, value);
                }
                mPoint = value;
            }
        }

        public int win;
        public int lose;

        /// <summary>
        /// The region is fixed here and is the one the Point setter reports under.
        /// </summary>
        public WorldConquestData(RegionType _region)
        {
            region = _region;
        }
    }

    public class WinnerData
    {
        public long uid;
        public int gno;
        public string nickname;
        public int leader_card;
    }

    public class OpponentData
    {
        public long uid;
        public string user_name = string.Empty;
        public int user_level = 1;
        public int rci;
        public int[] cards;
        public int[] card_level;
        public int[] break_limit;
        public int point;
        public ResultType result;
    }

    public class RankingData
    {
        public int ranking;
        public long uid;
        public int gno;
        public int level;
        public int point;
        public string nick;
        public int leader_index;
        public int win;
        public int lose;
    }

    public class HistoryData
    {
        public long match_uid;
        public long opponent_uid;
        public string nick;
        public int level;
        public int leader_index;
        public int point;
        public int result;
        public int pass_time;
        public bool revenge;
    }


    private StatusData mStatus = new StatusData();
    public StatusData Status { get { return mStatus; } }

    /// <summary>
    /// Every per-region array has three slots indexed by region value minus one, so a value outside
    /// 1 to 3 throws IndexOutOfRangeException.
    /// </summary>
    private WorldConquestData[] mDataList = new WorldConquestData[3];
    private WinnerData[] mWinnerList = new WinnerData[3];
    private List<OpponentData>[] mOpponentsList = new List<OpponentData>[3];
    private List<RankingData>[] mRankingList = new List<RankingData>[3];
    private List<HistoryData>[] mHistoryList = new List<HistoryData>[3];

    public bool IsColosseumEntry = false;
    public bool IsColosseumNotify = false;
    public OpponentData SelectOpponent = null;
    public bool IsRevenge = false;

    public RegionType SelectRegion = RegionType.NONE;


    /// <summary>
    /// Region i+1 is stored in slot i, and every slot is filled, so the getters never return a null
    /// entry or list.
    /// </summary>
    public S_WorldConquest()
    {
        for (int i = 0; i < 3; i++)
        {
            mDataList[i] = new WorldConquestData((RegionType)(i + 1));
            mWinnerList[i] = new WinnerData();
            mOpponentsList[i] = new List<OpponentData>();
            mRankingList[i] = new List<RankingData>();
            mHistoryList[i] = new List<HistoryData>();
        }
    }

    /// <summary>
    /// NONE is ignored; otherwise both the standing and the winner for that region are overwritten.
    /// Point goes through its setter, so a higher value also updates the leaderboard.
    /// </summary>
    public void SetData(RegionType region, int grade, int old_grade, int point, int win, int lose, long uid, int gno, string nick, int leader)
    {
        if (region == RegionType.NONE)
        {
            return;
        }

        WorldConquestData d = mDataList[(int)region - 1];
        d.grade = grade;
        d.old_grade = old_grade;
        d.Point = point;
        d.win = win;
        d.lose = lose;

        WinnerData w = mWinnerList[(int)region - 1];
        w.uid = uid;
        w.gno = gno;
        w.nickname = nick;
        w.leader_card = leader;
    }

    /// <summary>
    /// An omitted or NONE region falls back to SelectRegion, and null comes back only when that is
    /// also NONE.
    /// </summary>
    public WorldConquestData GetData(RegionType region = RegionType.NONE)
    {
        if (region == RegionType.NONE)
        {
            if (SelectRegion == RegionType.NONE)
            {
                return null;
            }
            region = SelectRegion;
        }
        return mDataList[(int)region - 1];
    }

    /// <summary>
    /// Unlike GetData, there is no NONE fallback here or in the list getters below.
    /// </summary>
    public WinnerData GetWinner(RegionType region)
    {
        return mWinnerList[(int)region - 1];
    }

    /// <summary>
    /// True once any opponent entry exists, whatever its result.
    /// </summary>
    public bool IsRecvOpponentList(RegionType region)
    {
        List<OpponentData> list = mOpponentsList[(int)region - 1];
        return (list.Count > 0);
    }

    /// <summary>
    /// True if at least one opponent still has no result recorded.
    /// </summary>
    public bool IsExistOpponent(RegionType region)
    {
        List<OpponentData> list = mOpponentsList[(int)region - 1];
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].result == ResultType.NONE)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The stored list itself is returned, so a caller's changes alter this object's state; the
    /// ranking and history getters work the same way.
    /// </summary>
    public List<OpponentData> GetOpponentList(RegionType region)
    {
        List<OpponentData> list = mOpponentsList[(int)region - 1];
        return list;
    }
    public OpponentData GetOpponent(RegionType region, int pos)
    {
        List<OpponentData> list = mOpponentsList[(int)region - 1];
        // A position at or beyond the count yields null, but a negative position throws.
        return pos < list.Count ? list[pos] : null;
    }

    public List<RankingData> GetRankingList(RegionType region)
    {
        List<RankingData> list = mRankingList[(int)region - 1];
        return list;
    }

    public List<HistoryData> GetHistoryList(RegionType region)
    {
        List<HistoryData> list = mHistoryList[(int)region - 1];
        return list;
    }
}
