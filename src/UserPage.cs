/// <summary>
/// The pages GoogleAnalytics records, in the order a player meets them.
/// </summary>
public enum UserPage
{
    START_APP,      // 앱 켜짐
    NEWBIE,         // 최초 실행 (언어 선택)
    PERMISSION,     // 권한 확인
    CONFIG,         // 설정
    PATCH,          // 패치
    LOAD,           // 어셋번들 로딩
    LOGIN,          // 로그인
    MAIN,           // 로비
    PLAY,           // 전투
}
