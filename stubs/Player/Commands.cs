// Stands in for the user at the Unity player's screen: typed commands, read on a background thread and queued, then
// applied between frames: click <path>, type <path> <text>, key [ctrl+]<KeyCode>, tap <path>, drag <path> <path | x,z>,
// wait <seconds>, show, quit.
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
                    Selectable control = button != null ? (Selectable)button : toggle;
                    // as a pointer's click, only on an enabled, interactable control
                    if (control == null) m_Out.WriteLine("no button or toggle at " + arg);
                    else if (!control.IsActive() || !control.IsInteractable()) m_Out.WriteLine("disabled button or toggle at " + arg);
                    else if (button != null) button.onClick.Invoke();
                    else toggle.isOn = !toggle.isOn;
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
                case "tap": Tap(arg); break;
                case "drag": Drag(arg, words.Length > 2 ? words[2] : ""); break;
                case "wait":
                    float seconds;
                    if (float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) m_WaitUntil = Time.realtimeSinceStartup + seconds;
                    else m_Out.WriteLine("wait <seconds>");
                    break;
                case "show": Show(); break;
                case "quit": m_Quit = true; break;
                default: m_Out.WriteLine("commands: click <path>, type <path> <text>, key [ctrl+]<KeyCode>, tap <path>, drag <path> <path | x,z>, wait <seconds>, show, quit"); break;
            }
        }

        // The left button pressed and released over an object, through the engine's Input (EasyTouch and the EventSystem
        // take it from there); the next commands wait for those two frames.
        void Tap(string path)
        {
            Vector3 point;
            if (!ScreenPoint(path, out point)) return;
            Input.Click(point);
            m_WaitUntil = Time.realtimeSinceStartup + 1.5f * Scenes.FrameTime();
        }

        // The left button pressed over an object, moved in DragSteps frames and released over another object or over the
        // world point x,z on the ground (y 0); the next commands wait for those frames.
        const int DragSteps = 5;
        void Drag(string from, string to)
        {
            Vector3 start, end;
            string[] xz = to.Split(',');
            float x, z;
            if (!ScreenPoint(from, out start)) return;
            if (xz.Length == 2 && float.TryParse(xz[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x) && float.TryParse(xz[1], NumberStyles.Float, CultureInfo.InvariantCulture, out z))
            {
                if (!ScreenPoint(new Vector3(x, 0f, z), null, out end)) { m_Out.WriteLine("the point " + to + " is on no camera's screen"); return; }
            }
            else if (!ScreenPoint(to, out end)) return;
            Input.Drag(start, end, DragSteps);
            m_WaitUntil = Time.realtimeSinceStartup + (DragSteps + 1.5f) * Scenes.FrameTime();
        }

        // Where an active object is on the screen: a UI object at the middle of its rect (an overlay canvas, whose units are
        // pixels), a scene object at the middle of its first enabled collider (its own or a child's), or else at its position.
        bool ScreenPoint(string path, out Vector3 point)
        {
            point = Vector3.zero;
            GameObject go = Find(path);
            if (go == null) { m_Out.WriteLine("no active object at " + path); return false; }
            RectTransform rect = go.transform as RectTransform;
            if (rect != null)
            {
                Vector3[] corners = new Vector3[4];
                rect.GetWorldCorners(corners);
                point = new Vector3((corners[0].x + corners[2].x) / 2f, (corners[0].y + corners[2].y) / 2f, 0f);
                if (point.x >= 0f && point.x <= Screen.width && point.y >= 0f && point.y <= Screen.height) return true;
                m_Out.WriteLine(path + " is off the screen");
                return false;
            }
            Vector3 world = go.transform.position;
            foreach (Collider c in go.GetComponentsInChildren<Collider>())
            {
                if (!c.enabled) continue;
                BoxCollider box = c as BoxCollider;
                SphereCollider sphere = c as SphereCollider;
                world = c.transform.TransformPoint(box != null ? box.center : sphere != null ? sphere.center : Vector3.zero);
                break;
            }
            if (ScreenPoint(world, go.transform, out point)) return true;
            m_Out.WriteLine(path + " is on no camera's screen");
            return false;
        }

        // A world point through an enabled camera that shows it (in front of it, inside its pixels, the object's layer in
        // its culling mask): those under the object's own root first.
        static bool ScreenPoint(Vector3 world, Transform near, out Vector3 point)
        {
            List<Camera> cameras = new List<Camera>();
            foreach (Camera c in Camera.allCameras) if (near != null && c.transform.root == near.root) cameras.Add(c);
            foreach (Camera c in Camera.allCameras) if (!cameras.Contains(c)) cameras.Add(c);
            foreach (Camera c in cameras)
            {
                point = c.WorldToScreenPoint(world);
                if (point.z > c.nearClipPlane && point.x >= 0f && point.x <= c.pixelWidth && point.y >= 0f && point.y <= c.pixelHeight
                    && (near == null || (c.cullingMask & (1 << near.gameObject.layer)) != 0))
                {
                    point.z = 0f;
                    return true;
                }
            }
            point = Vector3.zero;
            return false;
        }

        // the scene objects' roots, the ones kept across loads last
        static List<GameObject> Roots()
        {
            List<GameObject> roots = new List<GameObject>();
            for (int i = 0; i < SceneManager.sceneCount; i++) roots.AddRange(SceneManager.GetSceneAt(i).GetRootGameObjects());
            return roots;
        }

        // An active object by its path from a root, without making placeholder children as Transform.Find would; a step
        // "name#n" is the n-th active one of that name among its siblings (from 1).
        public static GameObject Find(string path)
        {
            GameObject at = null;
            List<GameObject> level = Roots();
            foreach (string step in path.Trim('/').Split('/'))
            {
                string name = step;
                int n, hash = step.LastIndexOf('#');
                if (hash > 0 && int.TryParse(step.Substring(hash + 1), out n)) name = step.Substring(0, hash);
                else n = 1;
                List<GameObject> same = level.FindAll(go => go.name == name && go.activeInHierarchy);
                if (n < 1 || n > same.Count) return null;
                at = same[n - 1];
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

        // its path as Find takes it: "name#n" where active siblings before it have its name
        static string PathOf(Transform t)
        {
            if (t.parent == null) return t.name;
            int n = 1;
            for (int i = 0; i < t.GetSiblingIndex(); i++)
            {
                Transform s = t.parent.GetChild(i);
                if (s.name == t.name && s.gameObject.activeInHierarchy) n++;
            }
            return PathOf(t.parent) + "/" + t.name + (n > 1 ? "#" + n : "");
        }

        // Each open panel (an active object under UIRoot/UIpanel, UIRoot/SortedPanel or UIRoot/Guide, the tutorial's
        // speakers, or else an active root), with its texts, inputs, toggles and buttons that are active; then the labels
        // OnGUI showed.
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
            // what the OnGUI calls showed in the last frame
            foreach (string label in GUI.labels) m_Out.WriteLine("OnGUI label: " + label);
        }
    }
}
