/// <summary>
/// Values run 0 to 3 from GALevel in declaration order.
/// </summary>
public enum GoogleTrackType
{
    GALevel = 0, // 레벨
    GAEvent, // 이벤트
    GAPurchaseItem, // 구매
    GATiming // 접속
};
