/*
 * Opens the device's mail client with a prefilled support mail when the attached button is
 * pressed. OnclickOpen reads the player, client version, device, language, timezone and connection
 * state, then builds a subject chosen by Type and a body of labelled lines. Each part is
 * URL-escaped and joined with encoded newlines into a mailto link. Report and server-log types
 * read extra values from m_args, so SetAttribute must be called with those values before the
 * click.
 */
using UnityEngine;
using UnityEngine.UI;

public class MailTo : MonoBehaviour
{
	/// <summary>
	/// Recipient used in every mailto link this component builds.
	/// </summary>
	private static string MailAddress = "support@game-support.example";

	private int battleTime = 0;

	public enum MailType
	{
		LoginIssue,
		FeedBack,
		ReportVideo,
		ReportPvp,
		PaymentIssue,
		Review,
		TechnicalBug,
		GameplayHelp,
		AccountProblem,
		Advices,
		ServerIssueLog,
		Others,
	}
    
	public MailType Type = MailType.FeedBack;
	private Button m_button;
	private object[] m_args;

	private void Start()
	{
		m_button = transform.GetComponent<Button>();
		if (m_button != null)
			m_button.onClick.AddListener(OnclickOpen);
	}
    
	/// <summary>
	/// Argument layout by Type: ReportVideo expects (string name, long id, string video); ReportPvp
	/// expects (string name, int id, string video); ServerIssueLog expects (string log). Other
	/// types ignore the arguments.
	/// </summary>
	public void SetAttribute(params object[] args)
	{
		m_args = args;
	}

	public void OnclickOpen()
	{
		string title = string.Empty;
		string content = string.Empty;

		// This is an already-encoded line feed. It is appended outside MyEscapeURL so it is not
		// escaped a second time.
		string enter = "%0A";

		string device = Application.platform.ToString();
		// With no player loaded, the name and ID become "none" and the level stays empty, so the
		// "Player Level" line is left out of the body.
		string playerId = (PlayerSystem.Instance.m_player == null) ? "none" : PlayerSystem.Instance.m_player.m_player_id + string.Empty;
		string playerName = (PlayerSystem.Instance.m_player == null) ? "none" : PlayerSystem.Instance.m_player.m_name;
		string playerLevel = (PlayerSystem.Instance.m_player == null) ? string.Empty : PlayerSystem.Instance.m_player.m_level + string.Empty;
		string client = (LoginManager.Instance.DataList == null) ? Setting.ClientVersion : LoginManager.Instance.DataList.version;

		switch (Type)
		{
			case MailType.LoginIssue:
				title += "Login issue from " + device + " player " + playerName + "(" + playerId + ")";
				break;
			case MailType.FeedBack:
				title += "Feedback from " + device + " player " + playerName + "(" + playerId + ")";
				break;
			case MailType.ReportVideo:
				// The unboxing casts must match the types passed to SetAttribute exactly; for
				// example, an int boxed into slot 1 here would throw.
				title += device + "player " + (string)m_args[0] + "(" + (long)m_args[1] + ") is reported by " + playerName + "(" + playerId + ") through video " + (string)m_args[2];
				break;
			case MailType.ReportPvp:
				title += device + "player " + (string)m_args[0] + "(" + (int)m_args[1] + ") is reported by " + playerName + "(" + playerId + ") on pvp through video " + (string)m_args[2];
				break;
			case MailType.PaymentIssue:
				title += "Payment issue from " + device + " player " + playerName + "(" + playerId + ")";
				break;
			case MailType.Review:
				title += "Review from " + device + " player " + playerName + "(" + playerId + ")";
				break;
			case MailType.TechnicalBug:
				title += "Bug from " + device + " player " + playerName + "(" + playerId + ")";
				break;
			case MailType.GameplayHelp:
				title += "Gameplay help from " + device + " player " + playerName + "(" + playerId + ")";
				break;
			case MailType.AccountProblem:
				title += "Account problem from " + device + " player " + playerName + "(" + playerId + ")";
				break;
			case MailType.Advices:
				title += "Advice from " + device + " player " + playerName + "(" + playerId + ")";
				break;
			case MailType.ServerIssueLog:
				title += "Server issue log from " + device + " player " + playerName + "(" + playerId + ")";
				// The log text is placed first in the body, ahead of the labelled lines.
				content += MyEscapeURL((string)m_args[0]) + enter;
				break;
			case MailType.Others:
				title += "Other issues from " + device + " player " + playerName + "(" + playerId + ")";
				break;
		}

		content += MyEscapeURL("Feedback Category: " + Type.ToString());
		content += enter + MyEscapeURL("Player Name: " + playerName);
		content += enter + MyEscapeURL("Player ID: " + playerId);
		if (playerLevel.Length > 0)
			content += enter + MyEscapeURL("Player Level: " + playerLevel);
		content += enter + MyEscapeURL("Device Model: " + SystemInfo.deviceModel);
		content += enter + MyEscapeURL("Device OS: " + SystemInfo.operatingSystem);
		content += enter + MyEscapeURL("System Language: " + Application.systemLanguage.ToString());
		content += enter + MyEscapeURL("Game Language: " + SaveManager.Instance.m_setting.Language.ToString());
		content += enter + MyEscapeURL("Client: " + client);

		// One extra second pushes an offset read a hair under the hour, such as 7:59:59.9, up to 8
		// before .Hours truncates it. A positive result gets "+" prefixed, so 8 prints "+8", 0
		// prints "0" and -5 prints "-5".
		int timeZone = (System.DateTime.Now - System.DateTime.UtcNow + new System.TimeSpan(0, 0, 1)).Hours;
		content += enter + MyEscapeURL("Timezone:GMT " + (timeZone > 0 ? "+" + timeZone : timeZone + string.Empty));
		content += enter + MyEscapeURL("Connection Status: " + (IsWifi() ? "Wifi" : "3G/4G"));

		if (battleTime > 0)
			content += enter + MyEscapeURL("Battle TimeStamp: " + battleTime);

		content += enter + MyEscapeURL("--------------------------------") + enter;

		// The subject is escaped only after the whole switch has built it, while body lines were
		// escaped one at a time so the raw "%0A" separators survive.
		title = MyEscapeURL(title);

		string url = "mailto:" + MailAddress + "?subject=" + title + "&body=" + content;
		Debug.Log(url);
		Application.OpenURL(url);
	}

	private string MyEscapeURL(string url)
	{
		return WWW.EscapeURL(url).Replace("+", "%20");
	}

	private bool IsWifi()
	{
		return (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork);
	}
}
