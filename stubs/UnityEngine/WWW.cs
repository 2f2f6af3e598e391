// Stand-in for UnityEngine.WWW: reads a local file (a path or a file:// URL) at once; there is no network, so an
// http(s) URL ends with an error.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        string m_Url;
        byte[] m_Bytes;
        string m_Error;
        Texture2D m_Texture;

        public WWW(string url)
        {
            m_Url = url;
            Fetch();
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

        public override bool keepWaiting { get { return false; } }
        public bool isDone { get { return true; } }
        public float progress { get { return 1f; } }
        public string url { get { return m_Url; } }
        public string error { get { return m_Error; } }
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
