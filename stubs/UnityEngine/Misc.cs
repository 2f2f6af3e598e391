// Stand-in for UnityEngine's GUI/GUILayout (immediate-mode UI: nothing is drawn, the frame's labels are kept),
// RectTransformUtility (plain geometry) and AndroidJavaObject/AndroidJavaClass (no Java here: calls do nothing and return default values or blank Java objects).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUILayout
    {
        public static void Label(string text) { GUI.labels.Add(text); }
        public static bool Button(string text) { return false; }
    }

    public static class GUI
    {
        // the labels of this frame's OnGUI calls (the engine loop empties it before them; the Player's `show` prints it)
        public static List<string> labels = new List<string>();

        public static void Label(Rect position, string text) { labels.Add(text); }
        public static bool Button(Rect position, string text) { return false; }
    }

    public static class RectTransformUtility
    {
        // Where a screen point meets the rectangle's plane (the point itself, at the rectangle's depth, with no camera).
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = new Vector3(screenPoint.x, screenPoint.y, 0f);
            if (cam == null)
            {
                worldPoint = new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
                return true;
            }
            Ray ray = cam.ScreenPointToRay(new Vector3(screenPoint.x, screenPoint.y, 0f));
            Plane plane = new Plane(rect.rotation * Vector3.back, rect.position);
            float enter;
            if (!plane.Raycast(ray, out enter)) return false;
            worldPoint = ray.GetPoint(enter);
            return true;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            Vector3 world;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out world)) return false;
            localPoint = rect.InverseTransformPoint(world);
            return true;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            Vector2 local;
            if (!ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out local)) return false;
            return rect.rect.Contains(local);
        }

        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            if (cam == null) return new Vector2(worldPoint.x, worldPoint.y);
            return cam.WorldToScreenPoint(worldPoint);
        }
    }

    public class AndroidJavaObject : IDisposable
    {
        public string className;
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        // a Java object asked for is a blank one (whose calls do nothing too); other values are default
        static T Blank<T>(string name)
        {
            if (typeof(AndroidJavaObject).IsAssignableFrom(typeof(T))) return (T)(object)new AndroidJavaObject(name);
            return default(T);
        }

        public void Call(string methodName, params object[] args) { }
        public T Call<T>(string methodName, params object[] args) { return Blank<T>(methodName); }
        public void CallStatic(string methodName, params object[] args) { }
        public T CallStatic<T>(string methodName, params object[] args) { return Blank<T>(methodName); }
        public T Get<T>(string fieldName) { return Blank<T>(fieldName); }
        public T GetStatic<T>(string fieldName) { return Blank<T>(fieldName); }
        public void Set<T>(string fieldName, T val) { }
        public void SetStatic<T>(string fieldName, T val) { }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
