// Stand-in for UnityEngine.WWW: never done in the frame it is made. A local file (a path or a file:// URL) is read at
// once; an http(s) URL is fetched for real in the background (the runs only name this machine), and one that cannot be
// reached ends with its error.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient s_Http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        string m_Url;
        byte[] m_Bytes;
        string m_Error;
        Texture2D m_Texture;
        int m_Frame;
        Task m_Download;

        public WWW(string url)
        {
            m_Url = url;
            m_Frame = Time.frameCount;
            if (url != null && (url.StartsWith("http://") || url.StartsWith("https://"))) m_Download = Download();
            else Fetch();
        }

        void Fetch()
        {
            string path = m_Url;
            if (path == null) { m_Error = "URL is null"; return; }
            if (path.StartsWith("file://")) path = Uri.UnescapeDataString(path.Substring("file://".Length));
            else if (path.Contains("://"))
            {
                m_Error = "Cannot resolve destination host";
                return;
            }
            try { m_Bytes = File.ReadAllBytes(path); }
            catch (Exception e)
            {
                m_Error = e is FileNotFoundException || e is DirectoryNotFoundException ? "404 Not Found" : e.Message;
            }
        }

        // a status other than success is the error ("404 Not Found"); a host that cannot be reached gives one without status
        async Task Download()
        {
            try
            {
                using (HttpResponseMessage response = await s_Http.GetAsync(m_Url).ConfigureAwait(false))
                {
                    if (response.IsSuccessStatusCode) m_Bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    else m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                m_Error = "Cannot connect to destination host (" + e.Message + ")";
            }
        }

        public override bool keepWaiting { get { return !isDone; } }
        public bool isDone { get { return Time.frameCount > m_Frame && (m_Download == null || m_Download.IsCompleted); } }
        public float progress { get { return isDone ? 1f : 0f; } }
        public string url { get { return m_Url; } }
        public string error { get { return isDone ? m_Error : null; } }
        public byte[] bytes { get { return m_Bytes ?? new byte[0]; } }
        public int bytesDownloaded { get { return bytes.Length; } }
        public string text
        {
            get
            {
                if (m_Bytes == null) return "";
                int skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_Bytes, skip, m_Bytes.Length - skip);
            }
        }
        // the image is not decoded: a blank texture
        public Texture2D texture
        {
            get
            {
                if (m_Texture == null) { m_Texture = new Texture2D(2, 2); m_Texture.name = Path.GetFileName(m_Url ?? ""); }
                return m_Texture;
            }
        }

        public static string EscapeURL(string s) { return s == null ? null : Uri.EscapeDataString(s).Replace("%20", "+"); }
        public static string UnEscapeURL(string s) { return s == null ? null : Uri.UnescapeDataString(s.Replace("+", " ")); }

        public void Dispose() { }
    }
}
