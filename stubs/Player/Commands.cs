// Stands in for the user at the Unity player's screen: typed commands, read on a background thread and queued, then
// applied between frames: click <path>, type <path> <text>, key [ctrl+]<KeyCode>, wait <seconds>, show, quit.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Player
{
    public class Commands
    {
        Queue<string> m_Lines = new Queue<string>();
        TextWriter m_Out;
        float m_WaitUntil;
        public bool m_Quit;

        public Commands(TextWriter output) { m_Out = output; }

        // Reads lines until the end of input (then the game just runs on).
        public void ReadFrom(TextReader input)
        {
            Thread reader = new Thread(() =>
            {
                string line;
                while ((line = input.ReadLine()) != null)
                    lock (m_Lines) m_Lines.Enqueue(line);
            });
            reader.IsBackground = true;
            reader.Start();
        }

        // Runs the queued commands up to the next wait.
        public void Apply()
        {
            while (!m_Quit && Time.realtimeSinceStartup >= m_WaitUntil)
            {
                string line;
                lock (m_Lines)
                {
                    if (m_Lines.Count == 0) return;
                    line = m_Lines.Dequeue();
                }
                // as the engine does with an exception in an input handler: logged, and the game goes on
                try { Run(line); }
                catch (Exception e)
                {
                    EngineLoop.exceptions.Add(e);
                    Debug.LogException(e);
                }
            }
        }

        public void Run(string line)
        {
            string[] words = line.Trim().Split(new char[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return;
            string arg = words.Length > 1 ? words[1] : "";
            GameObject target = null;
            if ((words[0] == "click" || words[0] == "type") && (target = Find(arg)) == null)
            {
                m_Out.WriteLine("no active object at " + arg);
                return;
            }
            switch (words[0])
            {
                case "click":
                    Button button = (Button)Get(target, typeof(Button));
                    Toggle toggle = (Toggle)Get(target, typeof(Toggle));
                    if (button != null) button.onClick.Invoke();
                    else if (toggle != null) toggle.isOn = !toggle.isOn;
                    else m_Out.WriteLine("no button or toggle at " + arg);
                    break;
                case "type":
                    InputField input = (InputField)Get(target, typeof(InputField));
                    if (input == null) { m_Out.WriteLine("no input field at " + arg); break; }
                    input.text = words.Length > 2 ? words[2] : "";
                    input.onEndEdit.Invoke(input.text);
                    break;
                case "key":
                    bool ctrl = arg.StartsWith("ctrl+");
                    KeyCode key;
                    if (!Enum.TryParse(ctrl ? arg.Substring(5) : arg, true, out key)) { m_Out.WriteLine("no key " + arg); break; }
                    if (ctrl) Input.SetKey(KeyCode.LeftControl, true);
                    Input.PressKey(key);
                    if (ctrl) Input.SetKey(KeyCode.LeftControl, false);
                    break;
                case "wait":
                    float seconds;
                    if (float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) m_WaitUntil = Time.realtimeSinceStartup + seconds;
                    else m_Out.WriteLine("wait <seconds>");
                    break;
                case "show": Show(); break;
                case "quit": m_Quit = true; break;
                default: m_Out.WriteLine("commands: click <path>, type <path> <text>, key [ctrl+]<KeyCode>, wait <seconds>, show, quit"); break;
            }
        }

        // the scene objects' roots, the ones kept across loads last
        static List<GameObject> Roots()
        {
            List<GameObject> roots = new List<GameObject>();
            for (int i = 0; i < SceneManager.sceneCount; i++) roots.AddRange(SceneManager.GetSceneAt(i).GetRootGameObjects());
            return roots;
        }

        // An active object by its path from a root, without making placeholder children as Transform.Find would.
        public static GameObject Find(string path)
        {
            GameObject at = null;
            List<GameObject> level = Roots();
            foreach (string name in path.Trim('/').Split('/'))
            {
                at = level.Find(go => go.name == name && go.activeInHierarchy);
                if (at == null) return null;
                level = new List<GameObject>();
                for (int i = 0; i < at.transform.childCount; i++) level.Add(at.transform.GetChild(i).gameObject);
            }
            return at;
        }

        static Component Get(GameObject go, Type type)
        {
            Component[] found = go.GetComponents(type);
            return found.Length > 0 ? found[0] : null;
        }

        static string PathOf(Transform t)
        {
            return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
        }

        // Each open panel (an active object under UIRoot/UIpanel, UIRoot/SortedPanel or UIRoot/Guide, the tutorial's
        // speakers, or else an active root), with its texts, inputs, toggles and buttons that are active.
        void Show()
        {
            List<GameObject> panels = new List<GameObject>();
            foreach (string holder in new string[] { "UIRoot/UIpanel", "UIRoot/SortedPanel", "UIRoot/Guide" })
            {
                GameObject h = Find(holder);
                if (h != null) for (int i = 0; i < h.transform.childCount; i++) panels.Add(h.transform.GetChild(i).gameObject);
            }
            if (panels.Count == 0) panels = Roots();
            foreach (GameObject panel in panels)
            {
                if (!panel.activeInHierarchy) continue;
                m_Out.WriteLine(PathOf(panel.transform));
                foreach (Text text in panel.GetComponentsInChildren<Text>())
                    if (!string.IsNullOrEmpty(text.text)) m_Out.WriteLine("  text   " + PathOf(text.transform).Substring(PathOf(panel.transform).Length + 1) + ": " + text.text);
                foreach (InputField input in panel.GetComponentsInChildren<InputField>())
                    m_Out.WriteLine("  input  " + PathOf(input.transform) + ": " + input.text);
                foreach (Toggle toggle in panel.GetComponentsInChildren<Toggle>())
                    m_Out.WriteLine("  toggle " + PathOf(toggle.transform) + (toggle.isOn ? ": on" : ": off"));
                foreach (Button button in panel.GetComponentsInChildren<Button>())
                    m_Out.WriteLine("  button " + PathOf(button.transform));
            }
        }
    }
}
