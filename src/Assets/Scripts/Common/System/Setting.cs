/*
 * Holds global client settings as static fields that the rest of the game reads and writes
 * directly. RepVersion prefers the version sent in login data, and HttpCheckVersionUrl builds the
 * version-check address from ServerId.
 */
using UnityEngine;

public class Setting
{
	public static bool OffLine = false;
	public static bool NoCheckVersion = false;
	public static bool SkipPve = false;
    public static bool CanOpenAI = false;//开启AI
    public static bool IsAIStart = false;//启动AI
    public static bool ISAIRandomCreat = false;//启动后再创建随机AI时因该设为false 。创建好之后设为true

	public static string ServerId = "203.0.113.10";
	public static int ServerPort = 9320;
	public static string ClientVersion = "1.0.0.7";
	public static bool CloseGuide = false;
	public static bool LoadByCode = false;
	public static bool GuideLocal = false;

	public static string ClientAddress;

	public static string DataVersion = string.Empty;
	public static string repVersion = "0";

	public static ChannelType ChannelType = ChannelType.android;

    public static LanguageType Language = LanguageType.English;

    /// <summary>
    /// Returns LoginManager's DataList.rep_version only when the instance and list exist and the
    /// value is non-empty; otherwise it falls back to repVersion, which is "0" by default.
    /// </summary>
    public static string RepVersion
    {
        get
        {
            if (LoginManager.Instance != null)
            {
                if (LoginManager.Instance.DataList != null)
                {
                    if (!string.IsNullOrEmpty(LoginManager.Instance.DataList.rep_version))
                    {
                        return LoginManager.Instance.DataList.rep_version;
                    }
                }
            }
            
            return repVersion;
        }
    }

    /// <summary>
    /// Rebuilt on each read: when ServerId contains the tested prefix, a fixed host replaces it.
    /// The host goes into an http URL on port 8080.
    /// </summary>
    public static string HttpCheckVersionUrl
	{
		get
		{
			string server;
			
			if (ServerId.Contains("192.168"))
			{
				server = "192.168.15.101";
			}
			else
				server = ServerId;

			string url = string.Format("http://{0}:8080/checkversion.php", server);
			return url;
		}
 	}

	public const string ConfigLuaFileName = "ClientConfig.lua";

	public static int AppointTowerID = 0;//test pve...
    
    public static bool PaymentInvalid = false;
    public static int OpenQuestionnaireBattleCount = 3;
}
