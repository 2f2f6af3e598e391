// Stand-in for EasyTouch 5 (HedgehogTeam.EasyTouch.EasyTouch): turns the touches and mouse clicks of UnityEngine.Input into
// touch, tap, double-tap, swipe, pinch and twist events; a touch that begins on a UI graphic raises the UI-element events instead.
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;
using UnityEngine.EventSystems;

namespace HedgehogTeam.EasyTouch
{
    public class EasyTouch : MonoBehaviour
    {
        public delegate void TouchStartHandler(Gesture gesture);
        public delegate void TouchUpHandler(Gesture gesture);
        public delegate void SimpleTapHandler(Gesture gesture);
        public delegate void DoubleTapHandler(Gesture gesture);
        public delegate void SwipeHandler(Gesture gesture);
        public delegate void SwipeEndHandler(Gesture gesture);
        public delegate void DragHandler(Gesture gesture);
        public delegate void PinchHandler(Gesture gesture);
        public delegate void TwistHandler(Gesture gesture);
        public delegate void OverUIElementHandler(Gesture gesture);
        public delegate void UIElementTouchUpHandler(Gesture gesture);

        // screen pixels a finger may move and still tap; seconds a tap may last; seconds between the taps of a double tap
        public static float StationaryTolerance = 15f;
        public static float longTapTime = 1f;
        public static float doubleTapTime = 0.3f;

        private static TouchStartHandler s_touchStart;
        private static TouchUpHandler s_touchUp;
        private static SimpleTapHandler s_simpleTap;
        private static DoubleTapHandler s_doubleTap;
        private static SwipeHandler s_swipe;
        private static SwipeEndHandler s_swipeEnd;
        private static DragHandler s_drag;
        private static PinchHandler s_pinch;
        private static TwistHandler s_twist;
        private static OverUIElementHandler s_overUIElement;
        private static UIElementTouchUpHandler s_uiElementTouchUp;

        public static event TouchStartHandler On_TouchStart { add { s_touchStart += value; EnsureInstance(); } remove { s_touchStart -= value; } }
        public static event TouchUpHandler On_TouchUp { add { s_touchUp += value; EnsureInstance(); } remove { s_touchUp -= value; } }
        public static event SimpleTapHandler On_SimpleTap { add { s_simpleTap += value; EnsureInstance(); } remove { s_simpleTap -= value; } }
        public static event DoubleTapHandler On_DoubleTap { add { s_doubleTap += value; EnsureInstance(); } remove { s_doubleTap -= value; } }
        public static event SwipeHandler On_Swipe { add { s_swipe += value; EnsureInstance(); } remove { s_swipe -= value; } }
        public static event SwipeEndHandler On_SwipeEnd { add { s_swipeEnd += value; EnsureInstance(); } remove { s_swipeEnd -= value; } }
        // raised when a finger moves a picked 3D object; the stand-in picks none (the game handles On_Drag as On_Swipe), so fingers swipe
        public static event DragHandler On_Drag { add { s_drag += value; EnsureInstance(); } remove { s_drag -= value; } }
        public static event PinchHandler On_Pinch { add { s_pinch += value; EnsureInstance(); } remove { s_pinch -= value; } }
        public static event TwistHandler On_Twist { add { s_twist += value; EnsureInstance(); } remove { s_twist -= value; } }
        public static event OverUIElementHandler On_OverUIElement { add { s_overUIElement += value; EnsureInstance(); } remove { s_overUIElement -= value; } }
        public static event UIElementTouchUpHandler On_UIElementTouchUp { add { s_uiElementTouchUp += value; EnsureInstance(); } remove { s_uiElementTouchUp -= value; } }

        public static EasyTouch instance
        {
            get { return s_instance; }
        }

        private class Finger
        {
            public int id;
            public Vector2 start;
            public Vector2 last;
            public float startTime;
            public bool swiping;
            public bool overGui;
            public GameObject uiElement;
        }

        private static EasyTouch s_instance;

        private readonly Dictionary<int, Finger> fingers = new Dictionary<int, Finger>();
        private float lastTapTime = -10f;
        private Vector2 lastTapPosition;
        private bool twoFingers;
        private float lastPinchDistance;
        private float lastTwistAngle;

        private static void EnsureInstance()
        {
            if (s_instance != null)
                return;
            GameObject go = new GameObject("EasyTouch");
            Object.DontDestroyOnLoad(go);
            s_instance = go.AddComponent<EasyTouch>();
        }

        void Awake()
        {
            if (s_instance == null)
                s_instance = this;
        }

        void Update()
        {
            // the contacts of this frame: the touches, or else the left mouse button as finger 0
            List<Touch> contacts = new List<Touch>();
            if (Input.touchCount > 0)
            {
                for (int i = 0; i < Input.touchCount; i++)
                    contacts.Add(Input.GetTouch(i));
            }
            else
            {
                Touch mouse = new Touch();
                mouse.fingerId = 0;
                mouse.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
                if (Input.GetMouseButtonDown(0))
                {
                    mouse.phase = TouchPhase.Began;
                    contacts.Add(mouse);
                }
                else if (Input.GetMouseButtonUp(0))
                {
                    mouse.phase = TouchPhase.Ended;
                    contacts.Add(mouse);
                }
                else if (Input.GetMouseButton(0))
                {
                    mouse.phase = TouchPhase.Moved;
                    contacts.Add(mouse);
                }
            }

            // a finger that vanished without an Ended phase has ended where it was last seen
            List<int> seen = new List<int>();
            foreach (Touch t in contacts)
                seen.Add(t.fingerId);
            foreach (Finger f in new List<Finger>(fingers.Values))
            {
                if (!seen.Contains(f.id))
                {
                    Touch gone = new Touch();
                    gone.fingerId = f.id;
                    gone.position = f.last;
                    gone.phase = TouchPhase.Ended;
                    contacts.Add(gone);
                }
            }

            int down = 0;
            foreach (Touch t in contacts)
            {
                if (t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled)
                    down++;
            }

            foreach (Touch t in contacts)
            {
                Finger f;
                fingers.TryGetValue(t.fingerId, out f);
                if (f == null)
                {
                    if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
                        continue;
                    f = new Finger();
                    f.id = t.fingerId;
                    f.start = t.position;
                    f.last = t.position;
                    f.startTime = Time.realtimeSinceStartup;
                    f.uiElement = PickUIElement(t.position);
                    f.overGui = f.uiElement != null;
                    fingers[f.id] = f;
                    if (f.overGui)
                        Raise(s_overUIElement, f, t.position, down);
                    else
                        Raise(s_touchStart, f, t.position, down);
                    continue;
                }

                if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
                {
                    fingers.Remove(f.id);
                    TouchEnded(f, t.position, down, t.phase == TouchPhase.Canceled);
                    continue;
                }

                Vector2 delta = new Vector2(t.position.x - f.last.x, t.position.y - f.last.y);
                if (f.overGui)
                {
                    Raise(s_overUIElement, f, t.position, down);
                }
                else if (down < 2)
                {
                    if (!f.swiping && Distance(t.position, f.start) > StationaryTolerance)
                        f.swiping = true;
                    if (f.swiping && (delta.x != 0 || delta.y != 0))
                    {
                        Gesture g = MakeGesture(f, t.position, down);
                        g.deltaPosition = delta;
                        if (s_swipe != null)
                            s_swipe(g);
                    }
                }
                f.last = t.position;
            }

            TwoFingerGestures();
        }

        private void TouchEnded(Finger f, Vector2 position, int down, bool canceled)
        {
            if (f.overGui)
            {
                Raise(s_uiElementTouchUp, f, position, down);
                return;
            }
            Raise(s_touchUp, f, position, down);
            if (f.swiping)
            {
                Raise(s_swipeEnd, f, position, down);
                return;
            }
            // a second finger turns the touch into a pinch or twist, not a tap
            if (canceled || twoFingers || Distance(position, f.start) > StationaryTolerance)
                return;
            float now = Time.realtimeSinceStartup;
            // A press held longer than longTapTime ends here with no tap event in this stub;
            // EasyTouch raises its long-tap events (On_LongTapStart, On_LongTap, On_LongTapEnd)
            // for such a press, and this stub has no such events.
            if (now - f.startTime > longTapTime)
                return;
            if (now - lastTapTime <= doubleTapTime && Distance(position, lastTapPosition) <= StationaryTolerance)
            {
                lastTapTime = -10f;
                Raise(s_doubleTap, f, position, down);
            }
            else
            {
                lastTapTime = now;
                lastTapPosition = position;
                Raise(s_simpleTap, f, position, down);
            }
        }

        // pinch: the change of the distance between two fingers; twist: the change of their angle, in degrees
        private void TwoFingerGestures()
        {
            List<Finger> active = new List<Finger>();
            foreach (Finger f in fingers.Values)
            {
                if (!f.overGui)
                    active.Add(f);
            }
            if (active.Count != 2)
            {
                if (active.Count == 0)
                    twoFingers = false;
                return;
            }
            Finger a = active[0], b = active[1];
            float dist = Distance(a.last, b.last);
            float angle = Mathf.Atan2(b.last.y - a.last.y, b.last.x - a.last.x) * Mathf.Rad2Deg;
            if (!twoFingers)
            {
                twoFingers = true;
                lastPinchDistance = dist;
                lastTwistAngle = angle;
                return;
            }
            Vector2 middle = new Vector2((a.last.x + b.last.x) / 2, (a.last.y + b.last.y) / 2);
            if (dist != lastPinchDistance)
            {
                Gesture g = MakeGesture(a, middle, 2);
                g.deltaPinch = dist - lastPinchDistance;
                lastPinchDistance = dist;
                if (s_pinch != null)
                    s_pinch(g);
            }
            float turn = angle - lastTwistAngle;
            if (turn > 180)
                turn -= 360;
            if (turn < -180)
                turn += 360;
            if (turn != 0)
            {
                Gesture g = MakeGesture(a, middle, 2);
                g.twistAngle = turn;
                lastTwistAngle = angle;
                if (s_twist != null)
                    s_twist(g);
            }
        }

        private static GameObject PickUIElement(Vector2 position)
        {
            EventSystem es = EventSystem.current;
            if (es == null)
                return null;
            PointerEventData data = new PointerEventData(es);
            data.position = position;
            List<RaycastResult> hits = new List<RaycastResult>();
            es.RaycastAll(data, hits);
            return hits.Count > 0 ? hits[0].gameObject : null;
        }

        private static Gesture MakeGesture(Finger f, Vector2 position, int touchCount)
        {
            Gesture g = new Gesture();
            g.fingerIndex = f.id;
            g.touchCount = touchCount;
            g.startPosition = f.start;
            g.position = position;
            g.actionTime = Time.realtimeSinceStartup - f.startTime;
            g.deltaTime = Time.unscaledDeltaTime;
            g.isOverGui = f.overGui;
            g.pickedUIElement = f.uiElement;
            return g;
        }

        private static void Raise<T>(T handler, Finger f, Vector2 position, int touchCount) where T : System.Delegate
        {
            if (handler == null)
                return;
            try
            {
                handler.DynamicInvoke(MakeGesture(f, position, touchCount));
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        private static float Distance(Vector2 a, Vector2 b)
        {
            float dx = a.x - b.x, dy = a.y - b.y;
            return Mathf.Sqrt(dx * dx + dy * dy);
        }
    }
}
