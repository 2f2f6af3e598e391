/*
 * Holds one in-game mail and a list wrapper for saving them; a mail counts as expired once game
 * time reaches its expiry stamp.
 */
using System.Collections.Generic;
using LitJson;

public class MailSave
{
	public string id;
	public string sender;
	public string title;
	public string content;
	public int sendts;
	public int expirets;

	public bool IsExpire()
	{
		return GameTime.GameSystemTime >= expirets;
	}
}

public class MailsSave
{
	public List<MailSave> mails = new List<MailSave> ();
}
