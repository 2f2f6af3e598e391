using UnityEngine;

// Achievements and the medal leaderboard on the platform's game service (Google Play Games, made the active
// UnityEngine.Social platform by GPManager). Reports wait for a signed-in player: Login runs when the player
// is loaded; a report refused by the service is logged.
public class PlatformServiceManager : MonoBehaviour
{
    private static PlatformServiceManager mInstance;

    // the leaderboard of the PvP medals
    public string m_medal_rank_id = "medal";

    public static PlatformServiceManager Ins
    {
        get { return mInstance; }
    }

    void Awake()
    {
        mInstance = this;
    }

    public bool IsLogin
    {
        get { return Social.localUser.authenticated; }
    }

    public void Login()
    {
        if (Social.localUser.authenticated)
        {
            return;
        }
        Social.localUser.Authenticate(success =>
        {
            Debug.Log("PlatformServiceManager.Login : " + success);
        });
    }

    public void ShowAchi()
    {
        Social.ShowAchievementsUI();
    }

    public void ShowRank()
    {
        Social.ShowLeaderboardUI();
    }

    // an achievement's progress (the task's value)
    public void SetAchi(string achi_id, int value)
    {
        if (!IsLogin)
        {
            return;
        }
        Social.ReportProgress(achi_id, value, success =>
        {
            if (!success)
                Debug.Log("ReportProgress refused : " + achi_id);
        });
    }

    // the player's medals on the leaderboard
    public void SetScore(int score)
    {
        if (!IsLogin)
        {
            return;
        }
        Social.ReportScore(score, m_medal_rank_id, success =>
        {
            if (!success)
                Debug.Log("ReportScore refused : " + m_medal_rank_id);
        });
    }
}
