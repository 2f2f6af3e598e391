/*
 * Drives the account side of the client: it restores a saved device credential at startup, picks a
 * device, Facebook or Google Play login from the stored account type, builds login and bind
 * requests for the network layer, and applies the server's login, bind, kick and time-sync
 * replies. Request senders and response handlers share state through the m_ fields and the stored
 * callbacks. LoginAccount or a Bind method must run before its reply arrives, because that is what
 * sets on_login_finish or on_bind_finish. The stored account type and login flags live in
 * SaveManager settings and are saved after each change.
 */
using System;
using System.Net.Sockets;

using UnityEngine;
using Zalsatra;

public class AccountSystem : MonoBehaviour 
{
    /// <summary>
    /// Persistent file holding the device account's UserId and CheckString; it is read in Awake and
    /// written after a valid create response.
    /// </summary>
    private const string LOCAL_ACCOUNT_INFO_FILE = "AccountInfo.data";

    /// <summary>
    /// Set in Awake only after the local file is loaded, so code that reaches this object through
    /// Instance already sees the saved credentials.
    /// </summary>
    public static AccountSystem Instance;     
    /// <summary>
    /// Moves through Login or Create, then LoadPlayer, then Finish as LoginAccount,
    /// CreateLocalAccount, LoadPlay and OnLoadFinish run.
    /// </summary>
    public LoginStatus      m_status;
    public int              m_user_id;
    /// <summary>
    /// IsRegistered tests only this field, so a non-empty token alone marks a device account as
    /// existing.
    /// </summary>
    public string           m_token;
    public AccountType      m_account_type;
    public string           m_account_id;
    /// <summary>
    /// Set only when CreateLocalAccount runs; nothing in this class resets it.
    /// </summary>
    public bool             m_new_account;

    /// <summary>
    /// Receives 0 on success and 1 on failure; each LoginAccount call replaces it.
    /// </summary>
    private Action<int> on_login_finish;
    /// <summary>
    /// Receives 0 on success, 1 when the SDK login fails, or the server's errcode when a bind is
    /// refused.
    /// </summary>
    private Action<int> on_bind_finish;
    private Action on_load_finish;

    public void Awake()
    {        
        LoadLocalAccountInfo();
        Instance = this;
    }

    public bool IsRegistered()
    {
        return !String.IsNullOrEmpty(m_token);
    }

    public bool IsBind
    {
        get
        {
            // Any nonzero stored type counts as bound, including the -1 written by ClearLoginInfo.
            return SaveManager.Instance.m_setting.AccountType != 0;
        }
    }

    public void OnCheckVersion(Sproto.SprotoTypeBase body)
    {
        LoginManager.Instance.SCCheckVersion(body);
    }

    // 登录流程
    public void LoginAccount(Action<int> login_finish)
    {
        on_login_finish = login_finish;
        m_status = LoginStatus.Login;

        // Type 0 is the device path: without a saved token a new account is requested first,
        // otherwise the saved id and token go straight out. Types 1 and 2 go through the SDK
        // logins. Any other value, such as the -1 left by ClearLoginInfo, reports 1 at once.
        if (SaveManager.Instance.m_setting.AccountType == 0)
        {
            if (!IsRegistered())
            {
                CreateLocalAccount();
            }
            else
            {
                LoginLocalAccount();
            }
        }
        else if (SaveManager.Instance.m_setting.AccountType == 1)
        {            
            LoginFacebook();
        }
        else if (SaveManager.Instance.m_setting.AccountType == 2)
        {            
            LoginGooglePlay();
        }
        else
        {
            on_login_finish(1);
        }
    }

    //--------------
    // 创建/登录游戏账号
    //--------------

    private void LoadLocalAccountInfo()
    {
        // An absent or empty file leaves every field at its default, so IsRegistered stays false
        // and the next LoginAccount requests a new account.
        var readText = XFile.LoadPersisitentFile(LOCAL_ACCOUNT_INFO_FILE);
        if (String.IsNullOrEmpty(readText))
        {
            Debug.Log("accountInfo.data file not exist or empty");
            return;
        }

        // The file text is parsed as a Lua table holding the UserId and CheckString keys that
        // OnCreateAccount writes.
        var luaTable = LuaManager.Instance.GetTable(readText, true);
        var userId = luaTable.Get<int>("UserId");
        var checkStr = luaTable.Get<string>("CheckString");

        m_user_id = userId;
        m_token = checkStr;
        // Appending an empty string turns the numeric id into text, so 42 becomes "42".
        m_account_id = userId + string.Empty;
        m_account_type = AccountType.Local;
    }

    /// <summary>
    /// Sends message id 1 with a null body and sets the status to Create. Nothing is stored until a
    /// create response supplies uid and token.
    /// </summary>
    public void CreateLocalAccount()
    {
        // 发送创建账号
        NetManager.Instance.SendToServer(null, 1);

        Debug.Log("Not Registered User Send CreateAccount");
        m_status = LoginStatus.Create;
        m_new_account = true;
    }
    
    // 接受创建账号
    public void OnCreateAccount(Sproto.SprotoTypeBase body)
    {
        var rsp = (SprotoType.Create.response)body;
        // A response missing result, token or uid is dropped after logging. The status stays
        // Create and on_login_finish is never called.
        if (!rsp.HasResult || !rsp.HasToken || !rsp.HasUid)
        {
            Debug.LogError("Invalid SC create msg.");
            return;
        }

        var table = new XTable();
        table["UserId"] = rsp.uid;
        table["CheckString"] = rsp.token;

        // uid is narrowed to int here, while the file keeps the value exactly as the response gave
        // it.
        m_user_id = (int)rsp.uid;
        m_token = rsp.token;

        // The file is written before logging in, so after a restart LoadLocalAccountInfo reuses
        // this account instead of creating another.
        XFile.CreatePersisitentFile(LOCAL_ACCOUNT_INFO_FILE, table.ToString());

        LoginLocalAccount();

        //Analytics
        DataAnalytics.Instance.OnNewAccount(m_user_id.ToString());
    }
    
    // 设备账号登录
    private void LoginLocalAccount()
    {
        // Device login proves identity with account type 0, the user id as text and the saved
        // token.
        SprotoType.Login.request request = new SprotoType.Login.request();
        request.channel_type = (int)Setting.ChannelType;
        request.lang = (int)SaveManager.Instance.m_setting.Language;
        request.account_type = 0;
        request.account_id = m_user_id + string.Empty;
        request.token = m_token;

        // Only Android and iPhone builds set platform; on any other platform it keeps the
        // request's default.
        if (Application.platform == RuntimePlatform.Android)
        {
            request.platform = 1;
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            request.platform = 0;
        }

        var netInfo = new SprotoType.common.PlatformCommon
        {
            player_friends_num = 0,
            client_version = Setting.DataVersion,
            system_hardware = SystemInfo.deviceName,
            telecom_oper = String.Empty,
        };      

        // network stays unset when the device has no reachable network.
        if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
            netInfo.network = "3G/4G";
        else if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
            netInfo.network = "WIFI";

        netInfo.client_ip = Setting.ServerId + ":" + Setting.ServerPort;
        netInfo.imei = SystemInfo.deviceUniqueIdentifier;  
        netInfo.idfa = string.Empty;
        netInfo.lang = Setting.Language.ToString();

        // Sent with message id 2, the same id that LoginFacebookAccount and LoginGooglePlayAccount
        // use.
        NetManager.Instance.SendToServer(request, 2);
    }

    //--------------
    //facebook登陆
    //--------------

    public void LoginFacebook()
    {
        // The SDK login reports back through the callback. On failure the caller gets 1 and no
        // server request is sent.
        FBManager.Ins.Login((success) =>
        {
            if(success)
            {
                LoginFacebookAccount();
            }
            else
            {
                on_login_finish(1);
            }
        });
    }

    /// <summary>
    /// Sends the Facebook id and access token as a type 1 login. The account is recorded as
    /// Facebook before any reply, which is what CSRefreshUserInfo checks after OnLogin succeeds.
    /// </summary>
    private void LoginFacebookAccount()
    { 
        SprotoType.Login.request request = new SprotoType.Login.request();

        request.channel_type = (int)Setting.ChannelType;
        request.account_type = 1;      
        request.lang = (int)SaveManager.Instance.m_setting.Language;
        request.account_id = FBManager.Ins.m_user_id;
        request.token = FBManager.Ins.m_access_token;

        NetManager.Instance.SendToServer(request, 2);

        m_account_id = FBManager.Ins.m_user_id + string.Empty;
        m_account_type = AccountType.Facebook;
    }

    //--------------
    //googlePlay登陆
    //--------------
    public void LoginGooglePlay()
    {
        // Same flow as LoginFacebook, but through the Google Play SDK.
        GPManager.Ins.Login((success) =>
        {
            if (success)
            {
                LoginGooglePlayAccount();
            }
            else
            {
                on_login_finish(1);
            }
        });
    }

    /// <summary>
    /// Mirrors LoginFacebookAccount with type 2 and the Google Play id and token. m_account_type is
    /// set before the reply arrives.
    /// </summary>
    private void LoginGooglePlayAccount()
    {
        SprotoType.Login.request request = new SprotoType.Login.request();

        request.channel_type = (int)Setting.ChannelType;
        request.account_type = 2;
        request.lang = (int)SaveManager.Instance.m_setting.Language;
        request.account_id = GPManager.Ins.UserId;
        request.token = GPManager.Ins.UserToken;

        NetManager.Instance.SendToServer(request, 2);

        m_account_id = GPManager.Ins.UserId;
        m_account_type = AccountType.GooglePlay;
    }

    /// <summary>
    /// A null body returns without calling back. On errcode 0 the server's timestamp and uid are
    /// adopted, and a social account type is saved with its login flag. The caller is then given 0
    /// before the refresh request goes out. Any other errcode gives 1.
    /// </summary>
    public void OnLogin(Sproto.SprotoTypeBase body)
    {
        if (body == null) return;

        SprotoType.Login.response response = (SprotoType.Login.response)body;
        if (response.errcode == 0)
        {            
            GameTime.GameSystemTime = (int)response.timestamp;
            m_user_id = (int)response.uid;

            if (response.account_type == 0)
            { 
            }
            else if (response.account_type == 1)
            {
                SaveManager.Instance.m_setting.AccountType = 1;
                SaveManager.Instance.m_setting.LoginFB = 1;
                SaveManager.Instance.Save();
            }
            else if (response.account_type == 2)
            {
                SaveManager.Instance.m_setting.AccountType = 2;
                SaveManager.Instance.m_setting.LoginGP = 1;
                SaveManager.Instance.Save();
            }

            on_login_finish(0);
            CSRefreshUserInfo();
        }
        else
            on_login_finish(1);
    }

    /// <summary>
    /// Sends message id 132 only for Facebook accounts; device and Google Play accounts send
    /// nothing. It relies on m_account_type being set earlier by the login or bind path.
    /// </summary>
    private void CSRefreshUserInfo()
    {
        if(m_account_type == AccountType.Facebook)
        {
            SprotoType.RefreshUserInfo.request request = new SprotoType.RefreshUserInfo.request();
            request.account_type = (int)m_account_type;
            request.account_id = m_account_id;
            NetManager.Instance.SendToServer(request, 132);
        }
    }

    //--------------
    //退出登录
    //--------------
    public void ClearLoginInfo()
    {
        // -1 matches no branch in LoginAccount, so every later login reports 1 until a type is
        // stored again. IsBind still returns true for this value.
        SaveManager.Instance.m_setting.AccountType = -1;
        // Each SDK is logged out only if its flag shows it was used, and its flag is cleared at
        // the same time.
        if (SaveManager.Instance.m_setting.LoginFB == 1)
        {
            SaveManager.Instance.m_setting.LoginFB = 0;
            FBManager.Ins.Logout();
        }
        if (SaveManager.Instance.m_setting.LoginGP == 1)
        {
            SaveManager.Instance.m_setting.LoginGP = 0;
            GPManager.Ins.Logout();
        }
        SaveManager.Instance.Save();
    }

    //--------------
    //加载角色数据
    //--------------
    public void LoadPlay(Action load_finish)
    {
        // LoadPlay only starts PlayerSystem's load; OnLoadFinish is what runs this stored
        // callback.
        on_load_finish = load_finish;
        m_status = LoginStatus.LoadPlayer;

        PlayerSystem.Instance.LoadPlayer();
    }

    public void OnLoadFinish()
    {
        m_status = LoginStatus.Finish;

        // The null check lets OnLoadFinish run even when LoadPlay never stored a callback.
        if(on_load_finish != null)
            on_load_finish();
    }

    //--------------
    //绑定
    //--------------
    
    public void BindFaceBook(Action<int> bind_finish)
    {
        // Stored for SCBind, which passes the server's result through it. An SDK login failure
        // reports 1 directly.
        on_bind_finish = bind_finish;

        FBManager.Ins.Login((success) =>
        {
            if (success)
            {
                BindFacebookAccount();
            }
            else
            {
                on_bind_finish(1);
            }
        });
    }

    /// <summary>
    /// Sends the Facebook id and token as a type 1 bind with message id 4, and records the account
    /// as Facebook before the reply.
    /// </summary>
    private void BindFacebookAccount()
    {
        SprotoType.Bind.request request = new SprotoType.Bind.request();

        request.channel_type = (int)Setting.ChannelType;
        request.account_type = 1;        
        request.account_id = FBManager.Ins.m_user_id;
        request.token = FBManager.Ins.m_access_token;

        NetManager.Instance.SendToServer(request, 4);

        m_account_id = FBManager.Ins.m_user_id + string.Empty;
        m_account_type = AccountType.Facebook;
    }

    public void BindGooglePlay(Action<int> bind_finish)
    {
        on_bind_finish = bind_finish;

        GPManager.Ins.Login((success) =>
        {
            if (success)
            {
                BindGooglePlayAccount();
            }
            else
            {
                on_bind_finish(1);
            }
        });
    }

    /// <summary>
    /// Mirrors BindFacebookAccount with type 2 and the Google Play credentials.
    /// </summary>
    private void BindGooglePlayAccount()
    {
        SprotoType.Bind.request request = new SprotoType.Bind.request();

        request.channel_type = (int)Setting.ChannelType;
        request.account_type = 2;
        request.account_id = GPManager.Ins.UserId;
        request.token = GPManager.Ins.UserToken;

        NetManager.Instance.SendToServer(request, 4);

        m_account_id = GPManager.Ins.UserId + string.Empty;
        m_account_type = AccountType.GooglePlay;
    }

    /// <summary>
    /// On success the caller gets 0, a refresh is sent, the matching login flag is saved and a task
    /// point is added; a Facebook bind also reloads friends. On failure that SDK's flag is cleared,
    /// the SDK is logged out, and the caller receives the server's errcode.
    /// </summary>
    public void SCBind(Sproto.SprotoTypeBase body)
    {
        if (body == null) return;

        SprotoType.Bind.response response = (SprotoType.Bind.response)body;

        if (response.errcode == 0)
        {
            on_bind_finish(0);
            CSRefreshUserInfo();

            if (response.account_type == 1)
            {
                // The stored type changes only from 0. Stored 0 becomes 1, but stored 2 stays 2,
                // so LoginAccount keeps using Google Play even though LoginFB is now 1.
                if (SaveManager.Instance.m_setting.AccountType == 0)
                {
                    SaveManager.Instance.m_setting.AccountType = 1;
                }

                SaveManager.Instance.m_setting.LoginFB = 1;
                SaveManager.Instance.Save();

                FriendSystem.Instance.LoadFriends();

                TaskSystem.Instance.AddPoint(TaskType.BindFB);
            }
            else if (response.account_type == 2)
            {
                if (SaveManager.Instance.m_setting.AccountType == 0)
                {
                    SaveManager.Instance.m_setting.AccountType = 2;
                }

                SaveManager.Instance.m_setting.LoginGP = 1;
                SaveManager.Instance.Save();

                TaskSystem.Instance.AddPoint(TaskType.BindGP);
            }
        }
        else
        { 
            if(response.account_type == 1)
            {
                SaveManager.Instance.m_setting.LoginFB = 0;
                SaveManager.Instance.Save();
                FBManager.Ins.Logout();
            }
            else if(response.account_type == 2)
            {
                SaveManager.Instance.m_setting.LoginGP = 0;
                SaveManager.Instance.Save();
                GPManager.Ins.Logout();
            }

            // The SDK failure path sends 1, while this path passes the server's own error code.
            on_bind_finish((int)response.errcode);
        }        
    }

    /// <summary>
    /// Codes 1 and 2 both disconnect and show a one-button notice whose button quits the app; only
    /// the localized message differs. Other codes and a null body are ignored.
    /// </summary>
    public void OnKicked(Sproto.SprotoTypeBase body)
    { 
        if(body == null) return;

        SprotoType.Kicked.request request = (SprotoType.Kicked.request)body;
        int code = (int)request.code;
        if( code == 1)
        {
            NetManager.Instance.DisConnect();
            UIManager.Open(UIPanel.WinTipsOneButton, UILocalize.Get("Player_Landed"), (Action)delegate()
            {
                // quit
                Application.Quit();
            });
        }
        else if( code == 2)
        {
            NetManager.Instance.DisConnect();
            UIManager.Open(UIPanel.WinTipsOneButton, UILocalize.Get("Player_Game_Error"), (Action)delegate()
            {
                // quit
                Application.Quit();
            });
        }
    }

    /// <summary>
    /// Sends the current game time with message id 14. SCSyncTime only logs the answer and changes
    /// no state.
    /// </summary>
    public void SyncTime()
    {
        SprotoType.SyncTime.request request = new SprotoType.SyncTime.request();
        request.timestamp = GameTime.GameSystemTime;
        NetManager.Instance.SendToServer(request, 14);
    }

    public void SCSyncTime(Sproto.SprotoTypeBase body)
    {
        SprotoType.SyncTime.response response = (SprotoType.SyncTime.response)body;
        // The log shows the server time, its local rendering, the client time and server minus
        // client. For example, server 1000 and client 990 prints (10).
        DateTime serverTime = ConvertIntDateTime(response.timestamp);
        Debug.Log(string.Concat(new object[]
        {
            "<color=red>", response.timestamp, " ? ", serverTime.ToString("yyyy-MM-dd HH:mm:ss"), "</color> ",
            GameTime.GameSystemTime, "(", response.timestamp - GameTime.GameSystemTime, ")"
        }));
    }

    /// <summary>
    /// Treats d as seconds after the Unix epoch, shown in local time. The epoch midnight is first
    /// shifted by the local UTC offset, then d seconds are added. With d = 3600 in a UTC+8 zone,
    /// the result is 09:00 local on the epoch day.
    /// </summary>
    public static DateTime ConvertIntDateTime(double d)
    {
        DateTime time = DateTime.MinValue;
        time = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1, 0, 0, 0)).AddSeconds(d);
        return time;
    }
}
