/*
 * Runs the client's pre-login version checks. LoadDataVersion reads the bundled data_version.lua
 * as a Lua table into Setting, then loads or creates the saved data list and downloads again any
 * persisted file whose MD5 no longer matches. LoadHttpCheckVersion then asks an HTTP endpoint for
 * maintenance, server-jump, forced-update and data-list instructions, retrying until one reply is
 * handled. CheckVersion and SCCheckVersion do a similar check over the socket connection. DataList
 * is the shared state: DataVersion must run first, because the HTTP check polls until DataList is
 * set and CheckVersion reads DataList.version.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using LitJson;
using XLua;
using UILocalize = Zalsatra.UILocalize;
using Sproto;

/// <summary>
/// Saved as JSON in data_list.dat. version is the data version the list belongs to, root_url is the
/// prefix for download URLs, and data maps each file name to its expected MD5.
/// </summary>
public class DataUpdateList
{
    public string version = string.Empty;
    public string rep_version = string.Empty;
    public string cversion_max = string.Empty;
    public string cversion_min = string.Empty;
    public string root_url = string.Empty;
    /// <summary>
    /// A "~" in a key is turned into "/" when the downloaded file is written to persistent storage.
    /// </summary>
    public Dictionary<string, string> data = new Dictionary<string, string>();
}

public class LoginManager : MonoBehaviour
{
    private const string DataVersionPath = "data_version.lua";
    private const string DataListPath = "data_list.dat";

    /// <summary>
    /// Stays null until LoadDataVersion assigns it, and LoadHttpCheckVersion waits on that.
    /// </summary>
    public DataUpdateList DataList = null;
    private System.Action m_data_version_finish = null;

    private string DataVersionKey = "version";
    private string RepVersionKey = "rep_version";

    /// <summary>
    /// Set in Awake, so the most recently woken instance is the one Instance returns.
    /// </summary>
    private static LoginManager mInstance = null;

    public static LoginManager Instance
    {
        get
        {
            return mInstance;
        }
    }

    public void Awake()
    {
        mInstance = this;
    }

    /// <summary>
    /// Stores the callback and starts LoadDataVersion, which calls the callback once at its very
    /// end.
    /// </summary>
    public void DataVersion(System.Action load_finish)
    {
        this.m_data_version_finish = load_finish;
        StartCoroutine(LoadDataVersion());
    }

    IEnumerator LoadDataVersion()
    {
        Debug.Log("开始加载本地data_version");
        string data_version_uri = Path.Combine(XFile.StreamingAssetsPath, DataVersionPath);
        WWW www = new WWW(data_version_uri);
        yield return www;
        byte[] fileData = www.bytes;
        string data_version_content = System.Text.Encoding.UTF8.GetString(fileData, 0, fileData.Length);

        // withReturn is false, so the file text itself must be a Lua chunk that returns the table.
        LuaTable lt = LuaManager.Instance.GetTable(data_version_content, false);
        Setting.DataVersion = lt.Get<string>(this.DataVersionKey);
        Setting.repVersion = lt.Get<string>(this.RepVersionKey);
        Debug.Log("DataVersion : " + Setting.DataVersion);
        
        string data_list_content = XFile.LoadPersisitentFile(DataListPath);
        // An empty result means no list has been saved yet. A fresh list holding only the bundled
        // version is created and saved.
        if (data_list_content.Length == 0)
        {
            DataUpdateList temp = new DataUpdateList();
            temp.version = Setting.DataVersion;
            this.DataList = temp;
            SaveDataList();
        }
        else
        {
            this.DataList = JsonMapper.ToObject<DataUpdateList>(data_list_content);
            // 判断data_version.lua是否声明了跳过新下载的资源文件，跳过就删掉老的资源文件
            if (Common.CompareVersion(Setting.DataVersion, this.DataList.version))
            {
                // 查找更新文件列表中是否有缺少或者被修改的文件
                foreach (string file_name in this.DataList.data.Keys)
                {
                    string md5 = this.DataList.data[file_name];
                    // Only the persistent-data path assigned just below is used for the hash
                    // check.
                    string file_uri = Path.Combine(XFile.StreamingAssetsPath, file_name);
                    /* 做特殊处理，用平台路径 */
                    file_uri = Path.Combine(XFile.PersistentDataPath, file_name);

                    string md5_now = XFile.GetFileMD5(file_uri);
                    // A file whose hash differs from its list entry is fetched again from the
                    // server.
                    if (!md5.Equals(md5_now))
                    {
                        // Plain concatenation, so root_url must end with its own separator. For
                        // example, "cdn/v2/" plus "ui~main.dat" gives "cdn/v2/ui~main.dat".
                        string file_url = this.DataList.root_url + file_name;

                        WWW updateWWW = new WWW(file_url);
                        Debug.Log("开始重新下载文件 : " + file_url);
                        // Downloads run one at a time: the loop moves to the next file only after
                        // this one completes.
                        yield return updateWWW;
                        Debug.Log("结束重新下载文件 : " + file_url);
                        if (updateWWW.error != null)
                        {
                            // A failed download is logged and skipped. The local file keeps its
                            // old contents, and the finish callback still runs.
                            Debug.LogError("Loading error : " + updateWWW.url + "\n" + updateWWW.error);
                        }
                        else
                        {
                            // 核对本地文件与服务器端md5，一致则保存文件
                            if (XFile.GetFileMD5(updateWWW.bytes).Equals(md5))
                            {
                                // The "~" in a list key stands for a directory separator, so
                                // "ui~main.dat" is saved as "ui/main.dat".
                                string temp = file_name.Replace("~", "/");
                                XFile.CreatePersisitentFile(temp, updateWWW.bytes);
                            }
                            else
                            {
                                Debug.Log("下载文件与服务器MD5不一致：" + file_url + "  ?  " + md5);
                            }
                        }
                    }
                }
            }
            else
            {
                // When the versions are not accepted, the list is reset to the bundled version
                // with no entries and saved, so no persisted file is checked after that.
                this.DataList.version = Setting.DataVersion;
                this.DataList.data.Clear();
                SaveDataList();
            }
        }
        Debug.Log("结束加载本地data_version");
        // Reached after every listed file has been checked, whether or not its download succeeded.
        if (this.m_data_version_finish != null)
        {
            this.m_data_version_finish();
        }
    }

    public void SaveDataList()
    {
        // Serializes the whole list, root_url included, and overwrites data_list.dat.
        string json = JsonMapper.ToJson(DataList);
        XFile.CreatePersisitentFile(DataListPath, json);
    }

    public void HttpCheckVersion(System.Action load_finish)
    {
        this.m_http_check_version_finish = load_finish;
        // Clearing the flag lets the retry loop in LoadHttpCheckVersion run again for this new
        // request.
        isReceiveHttpCheckVersion = false;
        StartCoroutine(LoadHttpCheckVersion());
    }

    IEnumerator LoadHttpCheckVersion()
    {
        Debug.Log("开始http check_version");

        // The query below includes DataList.version, so this polls every half second until
        // LoadDataVersion has set DataList.
        while (DataList == null)
        {
            yield return new WaitForSeconds(0.5f);
        }

        if (Setting.HttpCheckVersionUrl.Length > 0)
        {
            // Builds a query such as "?client_ver=1.2&data_ver=3&lang=1&platform=..."; the
            // language enum is sent as its integer value.
            string checkUrlFinal = Setting.HttpCheckVersionUrl + "?";
            checkUrlFinal += "client_ver=" + Setting.ClientVersion;
            checkUrlFinal += "&data_ver=" + DataList.version;
            checkUrlFinal += "&lang=" + (int)Setting.Language;
            checkUrlFinal += "&platform=" + Common.PlatFormString;
            checkUrlFinal += "&client_type=" + Common.PlatForm;

            HttpCheckVersion(checkUrlFinal);
            yield return new WaitForSeconds(5f);
            // The request is sent again every 5 seconds until a reply handler sets the flag. Error
            // replies never set it, so retries go on without limit.
            while (!isReceiveHttpCheckVersion)
            {
                HttpCheckVersion(checkUrlFinal);
                yield return new WaitForSeconds(5f);
            }
        }
        else
        {
            // With no check URL configured, the HTTP step is skipped and the callback runs at
            // once.
            if(this.m_http_check_version_finish != null)
            {
                this.m_http_check_version_finish();
            }
        }
    }

    /// <summary>
    /// Handles the reply in a fixed order: error code, notice URL, maintenance, server jump, forced
    /// client update, and finally the data list. Each earlier case that fires ends the handling
    /// without calling the finish callback.
    /// </summary>
    void HttpCheckVersion(string checkUrlFinal)
    {
        ResManager.Instance.LoadTextUrl(checkUrlFinal,
          delegate (string text)
          {
              // Retries can bring several replies, and only the first one is processed.
              if (isReceiveHttpCheckVersion)
              {
                  Debug.Log("isReceiveHttpCheckVersion:true");
                  return;
              }
              isReceiveHttpCheckVersion = true;
              Debug.Log("下载完成check_version内容");
              JsonData json = JsonMapper.ToObject(text);

              int code = (int)json["code"];
              string err_info = string.Empty;
              // On a non-zero code the reply is only logged, and the finish callback is never
              // called.
              if (code != 0)
              {
                  err_info = (string)json["err_info"];
                  Debug.LogError(text);
              }
              else
              {
                  if (json.ContainKey("notice_url"))
                  {
                      string notice_url = (string)json["notice_url"];
                      OperationSystem.Instance.GetLoginNotice(notice_url);
                  }

                  // 服务器维护
                  int server_status = json.ContainKey("server_status") ? (int)json["server_status"] : 0;
                  // Missing status keys default to 0. Any non-zero server_status shows the
                  // maintenance dialog.
                  if (server_status != 0)
                  {
                      OnServerMaintan(server_status);
                      return;
                  }

                  // 跳转新服
                  int client_status = json.ContainKey("client_status") ? (int)json["client_status"] : 0;
                  // mIsJump is static, so it survives ReloadLevel. A jump happens at most once per
                  // process, and a later client_status of 1 falls through to the next checks.
                  if (client_status == 1 && !mIsJump)
                  {
                      mIsJump = true;
                      OnServerJump();
                      return;
                  }

                  // 客户端强制更新
                  int update_client = json.ContainKey("update_client") ? (int)json["update_client"] : 0;
                  if (update_client == 1)
                  {
                      // client_url must be present whenever update_client is 1.
                      string url = (string)json["client_url"];
                      OnUpdateClient(url);
                      return;
                  }

                  string data_ver = (string)json["data_ver"];
                  // When a new list is offered, CheckUpdateFile fetches it and calls the finish
                  // callback itself.
                  if (json.ContainKey("data_list_url"))
                  {
                      string data_list_url = (string)json["data_list_url"];
                      string data_root_url = (string)json["data_root_url"];
                      Debug.Log("开始下载更新文件地址");
                      CheckUpdateFile(data_list_url, data_root_url);
                  }
                  else
                  {
                      // With no list offered, the saved list is reset to the bundled version with
                      // no entries and then saved.
                      this.DataList.version = Setting.DataVersion;
                      this.DataList.data.Clear();
                      SaveDataList();
                      if (this.m_http_check_version_finish != null)
                      {
                          this.m_http_check_version_finish();
                      }
                  }
              }
          },
          delegate (int code, string error)
          {
              Debug.LogError("check_version error : " + code + " " + error);
          }
         );
    }

    /// <summary>
    /// Replaces DataList completely with the downloaded JSON and sets its root_url from the check
    /// reply before saving. No files are fetched here; the MD5 pass in LoadDataVersion downloads
    /// them the next time it runs.
    /// </summary>
    void CheckUpdateFile(string data_list_url, string data_root_url)
    {
        ResManager.Instance.LoadTextUrl(data_list_url,
        delegate (string resutlText)
        {
            Debug.Log("结束下载更新文件地址");
            this.DataList = JsonMapper.ToObject<DataUpdateList>(resutlText);

            this.DataList.root_url = data_root_url;
            SaveDataList();
            if (this.m_http_check_version_finish != null)
            {
                this.m_http_check_version_finish();
            }
        },
        delegate (int code, string error)
        {
            // A failed list download is retried after 5 seconds, with no limit on attempts.
            StartCoroutine(DelayCheckUpdateFile(data_list_url, data_root_url));
        }
        );
    }

    private IEnumerator DelayCheckUpdateFile(string data_list_url, string data_root_url)
    {
        yield return new WaitForSeconds(5f);
        CheckUpdateFile(data_list_url, data_root_url);
    }

    private bool isReceiveHttpCheckVersion = false;
    private System.Action m_http_check_version_finish = null;

    private static bool mIsJump = false;

    private System.Action m_check_version_finish = null;

    /// <summary>
    /// DataList must already be loaded because its version is sent. The reply is expected to reach
    /// SCCheckVersion.
    /// </summary>
    public void CheckVersion(System.Action load_finish)
    {
        this.m_check_version_finish = load_finish;
        SprotoType.CheckVersion.request request = new SprotoType.CheckVersion.request();
        request.client_version = Setting.ClientVersion;
        request.platform = Common.PlatFormString;
        request.data_ver = this.DataList.version;
        request.client_type = (int)Setting.ChannelType;
        NetManager.Instance.SendToServer(request, (int)C2S.CheckVersion);
    }

    /// <summary>
    /// Each known error code leads to its own dialog, a reload or a quit. Any other code, success
    /// included, calls the finish callback.
    /// </summary>
    public void SCCheckVersion(SprotoTypeBase body)
    {
        SprotoType.CheckVersion.response response = (SprotoType.CheckVersion.response)body;

        int code = (int)response.code;
        if (code == (int)GameErrorCode.ERROR_SERVER_MAINTENANCE)
        {
            // OnServerMaintan does not read its argument, so 0 is passed.
            OnServerMaintan(0);
        }
        else if (code == (int)GameErrorCode.ERROR_CLIENT_VERSION)
        {
            OnUpdateClient(response.url);
        }
        else if (code == (int)GameErrorCode.ERROR_PLAYER_JUMP_SERVER)
        {
            OnServerJump();
        }
        else if (code == (int)GameErrorCode.ERROR_DATA_UPDATE)
        {
            OnUpdateData();
        }
        else if(code == (int)GameErrorCode.ERROR_INVALID_SIGNATURE)
        {
            Debug.LogError("Invalid signature..");
            // An invalid signature closes the application immediately.
            Application.Quit();
        }
        else
        {
            if(this.m_check_version_finish != null)
            {
                this.m_check_version_finish();
            }
        }
    }

    void OnServerMaintan(int code)
    {
        // The dialog's only button reloads the level, which restarts the whole check sequence.
        UIManager.Open(UIPanel.WinTipsOneButton, UILocalize.Get("Sever_Tips_Maintenance"), (System.Action)delegate
        {
            GameApp.ReloadLevel();
        });

        Debug.Log("服务器维护");
    }

    void OnUpdateClient(string url)
    {
        UIManager.Open(UIPanel.WinTipsOneButton, UILocalize.Get("Sever_Tips_LowDataVersion"), (System.Action)delegate
        {
            // Opens the download URL from the server, then quits so that the new client can be
            // installed.
            Application.OpenURL(url);
            Application.Quit();
        });

        Debug.Log("下载新版本");
    }

    void OnServerJump()
    {
        // No dialog is shown; the level reloads at once.
        GameApp.ReloadLevel();
        Debug.Log("跳转服务器");
    }

    void OnUpdateData()
    {
        UIManager.Open(UIPanel.WinTipsOneButton, UILocalize.Get("Sever_Tips_NewUpdate"), (System.Action)delegate
        {
            GameApp.ReloadLevel();
        });

        Debug.Log("数据有更新");
    }
}
