/// <summary>
/// Constants are Play Games leaderboard and achievement IDs, passed by these names.
/// </summary>
public static class GPGS
{
    //GPGS - 리더보드
    public const string leaderboard = "YOUR_LEADERBOARD_ID_1"; // 레벨
    public const string leaderboard_2 = "YOUR_LEADERBOARD_ID_2"; // 덱전투력
    public const string leaderboard_3 = "YOUR_LEADERBOARD_ID_3"; // 시련의 탑
    public const string leaderboard_4 = "YOUR_LEADERBOARD_ID_4"; // 지하 감옥 공략

    //GPGS - 업적
    public const string achievement = "YOUR_ACHIEVEMENT_ID_1"; //~지망생
    public const string achievement_2 = "YOUR_ACHIEVEMENT_ID_2"; //~수습생
    public const string achievement_3 = "YOUR_ACHIEVEMENT_ID_3"; //~수습영수증
    public const string achievement_4 = "YOUR_ACHIEVEMENT_ID_4"; //~중토퇴근녀
    public const string achievement_5 = "YOUR_ACHIEVEMENT_ID_5"; //~대위
    public const string achievement_6 = "YOUR_ACHIEVEMENT_ID_6"; //~대령
    public const string achievement_7 = "YOUR_ACHIEVEMENT_ID_7"; //~소령
    public const string achievement_8 = "YOUR_ACHIEVEMENT_ID_8"; //~사령관
    public const string achievement_9 = "YOUR_ACHIEVEMENT_ID_9"; //~해리 포터
    public const string achievement_10 = "YOUR_ACHIEVEMENT_ID_10"; //~해리 개터
    public const string achievement_11 = "YOUR_ACHIEVEMENT_ID_11"; //~대머리 해리 포터
    public const string achievement_12 = "YOUR_ACHIEVEMENT_ID_12"; //~호그와트 후레샤
    public const string achievement_13 = "YOUR_ACHIEVEMENT_ID_13"; //~화장실괴물 하나코
    public const string achievement_14 = "YOUR_ACHIEVEMENT_ID_14"; //~복면 해리포터
    public const string achievement_15 = "YOUR_ACHIEVEMENT_ID_15"; //~장판 해리포터
    public const string achievement_16 = "YOUR_ACHIEVEMENT_ID_16"; //~한방 해리 포터
    /// <summary>
    /// This field carries the same label as achievement_16.
    /// </summary>
    public const string achievement_17 = "YOUR_ACHIEVEMENT_ID_17"; //~한방 해리 포터
    public const string achievement_18 = "YOUR_ACHIEVEMENT_ID_18"; //~천방 해리 포터
    public const string achievement_19 = "YOUR_ACHIEVEMENT_ID_19"; //~만방 해리 포터
    /// <summary>
    /// This field alone has no label.
    /// </summary>
    public const string achievement_20 = "YOUR_ACHIEVEMENT_ID_20";
    public const string achievement_21 = "YOUR_ACHIEVEMENT_ID_21"; //~해리
    public const string achievement_22 = "YOUR_ACHIEVEMENT_ID_22"; //~아델
}
