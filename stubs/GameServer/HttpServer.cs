// The HTTP side of the plain server stand-in (GameServer is its sproto side): on the same loopback address, at the port
// and path that Setting.HttpCheckVersionUrl names. It answers the client's version check as plainly as it can (code 0,
// server and client status normal, no client update) with the data version it serves, its data list URL, its data
// root URL and a notice URL; it serves that data list (the version and each file's MD5, as LoginManager reads it), the
// files it lists (read from the repo's StreamingAssets) and the login notice (<notice dir>/1/<lang>.txt). It logs
// each request.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using LitJson;

public class HttpServer
{
    public const int Port = 8080;

    // the data version it serves, newer than the shipped one (StreamingAssets/data_version.lua)
    public const string DataVersion = "1.0.1";

    // the files of the data update, in StreamingAssets
    public static readonly string[] Files = { GuideConfig.FileName };

    public const string Notice = "Welcome! This notice comes from the server stand-in.";

    public string m_root;

    private HttpListener m_listener;
    private string m_data_dir;

    public void Start(IPAddress address)
    {
        m_data_dir = StreamingAssets();
        m_root = "http://" + address + ":" + Port + "/";
        m_listener = new HttpListener();
        m_listener.Prefixes.Add(m_root);
        m_listener.Start();
        Thread thread = new Thread(Accept);
        thread.IsBackground = true;
        thread.Start();
    }

    public void Stop()
    {
        m_listener.Close();
    }

    // the repo's StreamingAssets, the first one up from the program's folder
    private static string StreamingAssets()
    {
        for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
        {
            string path = Path.Combine(dir.FullName, "StreamingAssets");
            if (Directory.Exists(path)) return path;
        }
        throw new DirectoryNotFoundException("StreamingAssets/ not found above " + AppContext.BaseDirectory);
    }

    private void Accept()
    {
        try
        {
            while (true)
            {
                HttpListenerContext context = m_listener.GetContext();
                try { Answer(context); }
                catch (HttpListenerException) { }   // the client went away
            }
        }
        catch (HttpListenerException) { }
        catch (ObjectDisposedException) { }
        catch (InvalidOperationException) { }   // stopped
    }

    private void Answer(HttpListenerContext context)
    {
        string path = context.Request.Url.AbsolutePath;
        Console.WriteLine("http GET " + context.Request.Url.PathAndQuery);
        byte[] body = null;
        if (path == "/checkversion.php")
        {
            body = Encoding.UTF8.GetBytes(JsonMapper.ToJson(CheckVersion()));
        }
        else if (path == "/data_list.dat")
        {
            body = Encoding.UTF8.GetBytes(JsonMapper.ToJson(DataList()));
        }
        else if (path.StartsWith("/data/") && Array.IndexOf(Files, path.Substring("/data/".Length)) >= 0)
        {
            body = File.ReadAllBytes(Path.Combine(m_data_dir, path.Substring("/data/".Length)));
        }
        else if (path.StartsWith("/notice/1/"))
        {
            body = Encoding.UTF8.GetBytes(Notice);
        }
        context.Response.StatusCode = body == null ? 404 : 200;
        if (body != null) context.Response.OutputStream.Write(body, 0, body.Length);
        context.Response.Close();
    }

    private Dictionary<string, object> CheckVersion()
    {
        Dictionary<string, object> reply = new Dictionary<string, object>();
        reply["code"] = 0;
        reply["err_info"] = "";
        reply["server_status"] = 0;
        reply["client_status"] = 0;
        reply["update_client"] = 0;
        reply["client_url"] = "";
        reply["data_ver"] = DataVersion;
        reply["data_list_url"] = m_root + "data_list.dat";
        reply["data_root_url"] = m_root + "data/";
        reply["notice_url"] = m_root + "notice/notice.php";
        return reply;
    }

    private DataUpdateList DataList()
    {
        DataUpdateList list = new DataUpdateList();
        list.version = DataVersion;
        foreach (string file in Files)
        {
            list.data[file] = XFile.GetFileMD5(Path.Combine(m_data_dir, file));
        }
        return list;
    }
}
