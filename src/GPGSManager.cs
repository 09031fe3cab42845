/*
 * Google Play Games sign-in uses the same link-or-login flow as the Facebook manager. Achievement
 * and leaderboard reports go through SignIn. Unlocks are reported with 0 steps, while increments
 * pass their step count.
 */
using UnityEngine;

/// <summary>
/// Google Play Games: sign-in for the Google login (or account link), achievements and the
/// world conquest leaderboards.
/// </summary>
public class GPGSManager : MonoSingleton<GPGSManager>
{
    /// <summary>
    /// Each member's own name, through ToString, is sent as the achievement id, so renaming a
    /// member changes the id reported.
    /// </summary>
    public enum AchievementType
    {
        특수업적_제국정벌_클리어,
        히어로커팅_제국정벌_클리어,
    }

    void Awake()
    {
        transform.parent = MonoSingleton<DontDestroy>.Instance.transform;
    }

    /// <summary> 구글 로그인 (연동 중이면 연동 요청) </summary>
    public void Login()
    {
        SignIn.Login(SignIn.Provider.Google, (success, id, token) => {
            if (!success)
                return;
            LoginManager login = MonoSingleton<LoginManager>.Instance;
            // The flag is cleared before the link request, so the next sign-in logs in normally.
            if (login.IsInterlock) {
                login.IsInterlock = false;
                login.Req_Interlock(LoginManager.LoginType.eGoogle, id, token);
                login.IsForce = false;
            }
            else {
                MonoSingleton<UIManager>.Instance.CloseUI(UI_ID.LoginUI, false);
                login.Req_Login(LoginManager.LoginType.eGoogle, id, token);
            }
        });
    }

    public void Achievement_Unlock(string id)
    {
        // Sends 0 as the step count. The increment overloads pass their own count.
        SignIn.ReportAchievement(id, 0);
    }

    public void Achievement_Increment(string id, int steps)
    {
        SignIn.ReportAchievement(id, steps);
    }

    public void Achievement_Increment(AchievementType type)
    {
        // Adds one step to the achievement named exactly like the enum member.
        Achievement_Increment(type.ToString(), 1);
    }

    /// <summary> 에피소드 클리어 업적 </summary>
    public void Achievement_Episode(int difficulty, int episode, int chapter)
    {
        // For example, difficulty 2, episode 1, chapter 3 gives the id
        // ACHIEVEMENT_ID_EPISODE_2_1_3.
        Achievement_Unlock(string.Format("ACHIEVEMENT_ID_EPISODE_{0}_{1}_{2}", difficulty, episode, chapter));
    }

    public void Leaderboard_SetWC(RegionType region, int point)
    {
        // The board id is the prefix plus the region's enum name, so each region reports to its
        // own board.
        SignIn.ReportScore("LEADERBOARD_ID_" + region, point);
    }

    public void Show_LeaderBoard()
    {
        SignIn.Show("leaderboard");
    }

    public void Show_Achievement()
    {
        SignIn.Show("achievement");
    }
}
