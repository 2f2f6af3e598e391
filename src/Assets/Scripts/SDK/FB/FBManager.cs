/*
 * Handles Facebook sign-in and reads the signed-in user's id, token, name and picture. It also
 * loads the friend list into FriendSystem. Awake stores the singleton and starts the SDK, and
 * OnPlayerLoad then logs in again if the saved settings ask for it. Login either reuses an
 * unexpired token or asks for read permissions, with LoginResult parsing the reply. Both paths
 * then query /me and /me/picture. LoadFriends fetches one page of friends and follows each paging
 * link until none is left, and only then fires on_friends_load.
 */
using Facebook.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FBManager : MonoBehaviour
{
    public string m_user_id;
    public string m_access_token;
    public Texture2D m_me_pic;
    /// <summary>
    /// Stays empty until MeCallBack has parsed the /me reply.
    /// </summary>
    public string m_me_name = string.Empty;

    /// <summary>
    /// Kept here because the SDK's login callback does not carry it; each Login call replaces the
    /// previous one.
    /// </summary>
    private Action<bool> on_login_finish;
    /// <summary>
    /// One-shot listener: MePictureCallBack calls it once and then clears it, so it must be set
    /// again before each load.
    /// </summary>
    public Action<Texture2D> on_profile_pic_load;

    public Action on_friends_load;

    /// <summary>
    /// Assigned in Awake, so it is null until an FBManager has woken.
    /// </summary>
    public static FBManager Ins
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

    public bool IsLogin
    {
        get
        {
            return FB.IsLoggedIn;
        }
    }

    public void OnPlayerLoad()
    {
        // A saved LoginFB of 1 retries login; a failure writes 0 and saves, so later launches stop
        // retrying. AccountType 1 loads friends with no login.
        if (SaveManager.Instance.m_setting.LoginFB == 1)
        {
            Ins.Login((success) =>
           {
               if (success)
               {
                   FriendSystem.Instance.LoadFriends();
               }
               else
               {
                   SaveManager.Instance.m_setting.LoginFB = 0;
                   SaveManager.Instance.Save();
               }
           });
        }
        else if (SaveManager.Instance.m_setting.AccountType == 1)
        {
            FriendSystem.Instance.LoadFriends();
        }
    }

    public void Init()
    {
        // OnHideUnity is passed as the visibility callback and does nothing.
        FB.Init(OnInitComplete, OnHideUnity);
    }

    private void OnInitComplete()
    {
        if (FB.IsLoggedIn)
        {
            Debug.Log(AccessToken.CurrentAccessToken.ExpirationTime + " ? " + DateTime.Now);
        }
    }

    private void OnHideUnity(bool isGameShown)
    {
    }

    public void Login(Action<bool> login_finish)
    {
        on_login_finish = login_finish;
        
        if (FB.IsLoggedIn)
        {
            Debug.Log(AccessToken.CurrentAccessToken.ExpirationTime);
            Debug.Log(DateTime.Now);
            Debug.Log(AccessToken.CurrentAccessToken.ExpirationTime - DateTime.Now);
        }

        // DateTime.Compare returns a positive number only when the expiry is later than the local
        // time, so an expired token falls through to the permission prompt.
        if (FB.IsLoggedIn && DateTime.Compare(AccessToken.CurrentAccessToken.ExpirationTime, DateTime.Now) > 0)
        {
            Debug.Log("facebook already logged in");

            m_user_id = AccessToken.CurrentAccessToken.UserId;
            m_access_token = AccessToken.CurrentAccessToken.TokenString;

            // This fires before the /me and /me/picture replies arrive, so m_me_name and m_me_pic
            // may still be unset inside the callback.
            on_login_finish(true);
            FB.API("/me", HttpMethod.GET, MeCallBack);
            FB.API("/me/picture", HttpMethod.GET, MePictureCallBack);
        }
        else
        {
            var permissions = new List<string>() { "public_profile", "email", "user_friends" };
            FB.LogInWithReadPermissions(permissions, LoginResult);
        }
    }

    public void Logout()
    {
        FB.LogOut();
    }

    private void LoginResult(IResult result)
    {
        // A null result returns without calling on_login_finish, so the caller gets no answer.
        if (result == null)
            return;

        if (!string.IsNullOrEmpty(result.Error))
        {
            on_login_finish(false);
        }
        else if (result.Cancelled)
        {
            on_login_finish(false);
        }
        else if (!string.IsNullOrEmpty(result.RawResult))
        {
            // The token and user id are read by key from the raw login JSON.
            LitJson.JsonData jObject = LitJson.JsonMapper.ToObject(result.RawResult);

            m_access_token = (string)jObject["access_token"];
            m_user_id = (string)jObject["user_id"];

            on_login_finish(true);
     
            FB.API("/me", HttpMethod.GET, MeCallBack);
            FB.API("/me/picture", HttpMethod.GET, MePictureCallBack);
        }
        else
        {
            on_login_finish(false);
        }
    }

    private void MeCallBack(IGraphResult result)
    {
        Debug.Log(result);
        LitJson.JsonData jObject = LitJson.JsonMapper.ToObject(result.RawResult);
        // The display name is taken from the "name" key of the /me reply.
        m_me_name = (string)jObject["name"];
    }

    private void MePictureCallBack(IGraphResult result)
    {
        // On an error or a missing texture, m_me_pic keeps its old value and the listener stays
        // assigned.
        if (string.IsNullOrEmpty(result.Error) && result.Texture != null)
        {
            m_me_pic = result.Texture;
            if (on_profile_pic_load != null)
            {
                on_profile_pic_load(m_me_pic);
                on_profile_pic_load = null;
            }
        }
    }


    public void LoadFriends(Action on_load)
    {
        on_friends_load = on_load;
        // Asks for 20 friends per page with id, name and picture; later pages come from
        // paging.next.
        FB.API("/me/friends?limit=20&fields=id,name,picture", HttpMethod.GET, FriendsCallback);
    }

    private void FriendsCallback(IGraphResult result)
    {
        // ResultDictionary is turned back into JSON so LitJson can map it onto FBFriendsCallBack.
        string Json = Facebook.Unity.Utilities.ToJson(result.ResultDictionary);
        Debug.Log("FriendsCallback : " + Json);

        FBFriendsCallBack friendsCallback = LitJson.JsonMapper.ToObject<FBFriendsCallBack>(Json);

        LoadFriends(friendsCallback);
    }

    private void LoadFriends(FBFriendsCallBack cb)
    {
        // Each page adds its friends, then either fetches paging.next and recurses on the parsed
        // text, or ends the chain by firing on_friends_load.
        if (cb != null && cb.data != null)
        {
            foreach (var f in cb.data)
            {
                FriendModel fm = new FriendModel(AccountType.Facebook, f.id, f.name);
                FriendSystem.Instance.m_friends.Add(f.id, fm);
                // Each picture downloads in its own coroutine, so textures can arrive after
                // on_friends_load has fired.
                StartCoroutine(TakeTexture(f.id, f.picture.data.url));
            }

            if (cb.paging != null && cb.paging.next.Length > 0)
            {
                ResManager.Instance.LoadTextUrl(cb.paging.next, (text) =>
                {
                    LoadFriends(LitJson.JsonMapper.ToObject<FBFriendsCallBack>(text));
                });
            }
            else
            {
                Debug.Log("LoadFriends end");
                if (on_friends_load != null)
                {
                    on_friends_load();
                }
            }
        }
        else
        {
            Debug.Log("LoadFriends None");
            if (on_friends_load != null)
            {
                on_friends_load();
            }
        }
    }


    private IEnumerator TakeTexture(string friend_id, string url)
    {
        yield return new WaitForEndOfFrame();

        // An empty url skips the download and leaves the friend's texture as it was.
        if (url.Length > 0)
        {
            WWW www = new WWW(url);
            yield return www;
            // The friend is looked up by id when the download finishes, so the entry must still be
            // in m_friends.
            FriendSystem.Instance.m_friends[friend_id].SetTexture(www.texture);
        }
    }

    private static FBManager mInstance = null;
}

/// <summary>
/// Matches the Graph friends reply: a list under data plus a paging block. LitJson fills the fields
/// by name.
/// </summary>
public class FBFriendsCallBack
{
    public List<FBFriend> data;
    public FBPaging paging;
}

public class FBFriend
{
    public string id = string.Empty;
    public string name = string.Empty;
    public FBPicture picture;
}

public class FBPicture
{
    public FBPictureData data;
}

public class FBPictureData
{
    public int height;
    public bool is_silhouette;
    public string url = string.Empty;
    public int width;
}

public class FBPaging
{
    public FBPagingCursors cursors;
    public string previous = string.Empty;
    /// <summary>
    /// This is a full URL and is requested as it stands. An empty value ends the paging.
    /// </summary>
    public string next = string.Empty;
}

public class FBPagingCursors
{
    public string before = string.Empty;
    public string after = string.Empty;
}
