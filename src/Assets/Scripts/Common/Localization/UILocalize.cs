/*
 * SetLanguage rebuilds the whole table for one language and sets load around that work, so
 * LoadFinish is reached even when the file cannot be read, leaving an empty table. Get looks up
 * that table, and the format overload builds on Get, so a key missing from the table shows as the
 * key itself.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Zalsatra
{
    // Localisation lookup: the texts of the current language, read from StreamingAssets/Localization.txt
    // (a tab-separated table: the first line names the columns, Key then one column per Localize_language name).
    public static class UILocalize
    {
        public const string FileName = "Localization.txt";

        public static LoadStat load = LoadStat.NotLoad;
        public static Localize_language language = Localize_language.English;

        static Dictionary<string, string> m_texts = new Dictionary<string, string>();

        public static void SetLanguage(Localize_language lang)
        {
            language = lang;
            load = LoadStat.Loading;
            // The table is emptied before reading, so during a load, and after a failed one, Get
            // returns the keys.
            m_texts.Clear();
            string path = Path.Combine(Application.streamingAssetsPath, FileName);
            string[] lines;
            try
            {
                using (StreamReader reader = new StreamReader(ResManager.OpenStreamingFile(path)))
                    lines = reader.ReadToEnd().Split(new[] { "\r\n", "\n" }, System.StringSplitOptions.None);
            }
            catch (IOException)
            {
                Debug.LogError("UILocalize: no " + path);
                // Finishing the load here keeps callers that wait for LoadFinish from waiting
                // forever; the texts stay empty.
                load = LoadStat.LoadFinish;
                return;
            }
            string[] head = lines.Length > 0 ? lines[0].Split('\t') : new string[0];
            int column = System.Array.IndexOf(head, lang.ToString());
            int english = System.Array.IndexOf(head, Localize_language.English.ToString());
            for (int i = 1; i < lines.Length; i++)
            {
                string[] cells = lines[i].Split('\t');
                // This skips rows with fewer than two cells or an empty key, such as the empty
                // line after a trailing newline.
                if (cells.Length < 2 || cells[0].Length == 0)
                    continue;
                // Column 0 holds the keys, so only an index above 0 is a language column; -1 means
                // the language has no column. With the header "Key, Chinese, English" and Chinese
                // selected, column is 1 and english is 2, and a row "Hi, (empty), Hello" falls
                // back to "Hello".
                string text = column > 0 && column < cells.Length ? cells[column] : string.Empty;
                if (text.Length == 0 && english > 0 && english < cells.Length)
                    text = cells[english];
                // A repeated key overwrites the earlier row. The two characters backslash and n
                // become a real line break.
                m_texts[cells[0]] = text.Replace("\\n", "\n");
            }
            load = LoadStat.LoadFinish;
        }

        public static string Get(string key)
        {
            string text;
            if (key != null && m_texts.TryGetValue(key, out text))
                return text;
            // A missing key is returned as is, so an untranslated text shows its key; a null key
            // gives null.
            return key;
        }

        // a text whose placeholders do not fit the arguments is logged and shown unformatted
        public static string Get(string key, params object[] args)
        {
            string text = Get(key);
            try
            {
                return string.Format(text, args);
            }
            catch (System.FormatException)
            {
                Debug.LogError("UILocalize: " + key + " does not fit its arguments: " + text);
                return text;
            }
        }
    }
}
