/*
 * Sets up Google Play Games sign-in and sends achievement and leaderboard calls through Unity's
 * Social API. Awake stores the singleton and activates the platform with an ID-token request, so
 * every later Social call goes through Play Games. OnPlayerLoad retries login when the saved
 * settings ask for it. UserId and UserToken are meant to be read after a successful Login.
 */
using System;
using UnityEngine;

using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;

public class GPManager : MonoBehaviour
{
    private Action<bool> on_login_finish;

    public static GPManager Ins
    {
        get
        {
            return mInstance;
        }
    }

    public void Awake()
    {
        mInstance = this;
        Init();
    }

    public void OnPlayerLoad()
    {
        // A saved LoginGP of 1 retries login; a failure writes 0 and saves it. Success and
        // AccountType 2 lead to no further action.
        if (SaveManager.Instance.m_setting.LoginGP == 1)
        {
            Ins.Login((success) =>
           {
               if (success)
               {
               }
               else
               {
                   SaveManager.Instance.m_setting.LoginGP = 0;
                   SaveManager.Instance.Save();
               }
           });
        }
        else if (SaveManager.Instance.m_setting.AccountType == 2)
        {
        }
    }

    private void Init()
    {
        // RequestIdToken makes an ID token available to GetIdToken, which UserToken returns.
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().RequestIdToken().Build();
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.DebugLogEnabled = true;
        // Activate makes Play Games the active Social platform, so Social.localUser and the report
        // calls use it.
        PlayGamesPlatform.Activate();
    }

    public bool IsLogin()
    {
        return Social.localUser.authenticated;
    }

    public void Login(Action<bool> login_finish)
    {
        on_login_finish = login_finish;
        // When the user is already authenticated, the callback gets true at once without
        // contacting the service.
        if (!Social.localUser.authenticated)
        {
            Social.localUser.Authenticate((success) =>
            {
                on_login_finish(success);
                if (success)
                {
                    Debug.Log(Social.localUser.id);
                }
            });
        }
        else
        {
            on_login_finish(true);
        }
    }

    public void Logout()
    {
        PlayGamesPlatform.Instance.SignOut();
    }

    public string UserId
    {
        get
        {
            return Social.localUser.id;
        }
    }

    public string UserToken
    {
        get
        {
            string token = string.Empty;
            token = PlayGamesPlatform.Instance.GetIdToken();
            return token;
        }
    }

    public void ShowAchi()
    {
        Social.ShowAchievementsUI();
    }

    public void ShowRank()
    {
        Social.ShowLeaderboardUI();
    }

    public void SetAchi(string achi_id, int value)
    {
        // The Social API reads value as percent progress, so 100 completes an achievement.
        Social.ReportProgress(achi_id, value, (success) =>
        {
            Debug.Log(success);
        });
    }

    public void SetScore(string rank_id, int score)
    {
        // The outcome is only logged; the caller is not told whether the score was accepted.
        Social.ReportScore(score, rank_id, (success) =>
        {
            Debug.Log(success);
        });
    }

    private static GPManager mInstance = null;
}
