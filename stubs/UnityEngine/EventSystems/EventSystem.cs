// Stand-in for UnityEngine.EventSystems.EventSystem: the selected object, raycasts against the enabled UI graphics,
// and (as Unity's standalone input module does) turning the Player's mouse input into pointer events each frame.
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Keeps each enabled event system in a static list whose first entry is current, holds the
    /// selected object, and in the current system's Update raycasts the mouse against the active UI
    /// graphics and sends press, click, drag, drop, enter and exit events through ExecuteEvents;
    /// unlike Unity, no input modules or raycasters take part.
    /// </summary>
    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> m_EventSystems = new List<EventSystem>();

        public static EventSystem current
        {
            get
            {
                m_EventSystems.RemoveAll(e => e == null);
                return m_EventSystems.Count > 0 ? m_EventSystems[0] : null;
            }
            set
            {
                // An event system that is not in the list is ignored here without a message, where
                // Unity logs an error.
                int index = m_EventSystems.IndexOf(value);
                if (index > 0)
                {
                    m_EventSystems.RemoveAt(index);
                    m_EventSystems.Insert(0, value);
                }
            }
        }

        int m_DragThreshold = 10;
        bool m_SendNavigationEvents = true;
        GameObject m_FirstSelected;
        GameObject m_CurrentSelected;
        bool m_SelectionGuard;
        BaseEventData m_DummyData;
        PointerEventData m_MouseData;

        protected EventSystem() { }

        public int pixelDragThreshold
        {
            get { return m_DragThreshold; }
            set { m_DragThreshold = value; }
        }

        public bool sendNavigationEvents
        {
            get { return m_SendNavigationEvents; }
            set { m_SendNavigationEvents = value; }
        }

        public GameObject firstSelectedGameObject
        {
            get { return m_FirstSelected; }
            set { m_FirstSelected = value; }
        }

        public GameObject currentSelectedGameObject { get { return m_CurrentSelected; } }

        public GameObject lastSelectedGameObject { get { return null; } }

        /// <summary>
        /// Always true in this stub, while Unity reports whether the application has focus.
        /// </summary>
        public bool isFocused { get { return true; } }

        public bool alreadySelecting { get { return m_SelectionGuard; } }

        BaseEventData baseEventDataCache
        {
            get
            {
                if (m_DummyData == null) m_DummyData = new BaseEventData(this);
                return m_DummyData;
            }
        }

        // Deselects the old object and selects the new one (their ISelect/IDeselect handlers are called).
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (m_SelectionGuard)
            {
                Debug.LogError("Attempting to select " + selected + "while already selecting an object.");
                return;
            }
            m_SelectionGuard = true;
            if (selected == m_CurrentSelected)
            {
                m_SelectionGuard = false;
                return;
            }
            ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.deselectHandler);
            m_CurrentSelected = selected;
            ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.selectHandler);
            m_SelectionGuard = false;
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            SetSelectedGameObject(selected, baseEventDataCache);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            m_EventSystems.Add(this);
        }

        protected override void OnDisable()
        {
            m_EventSystems.Remove(this);
            base.OnDisable();
        }

        protected override void Start()
        {
            base.Start();
            if (m_FirstSelected != null && m_CurrentSelected == null) SetSelectedGameObject(m_FirstSelected);
        }

        // Every enabled raycast-target UI graphic under the pointer's position, topmost first (the one drawn last:
        // later in the hierarchy, children over their parents).
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            // Unity asks the registered raycasters; this stub tests only the active Graphics, and
            // every hit gets distance 0.
            raycastResults.Clear();
            List<KeyValuePair<int[], Graphic>> hits = new List<KeyValuePair<int[], Graphic>>();
            foreach (Graphic g in Graphic.s_Active.ToArray())
            {
                if (g == null || !g.raycastTarget || !g.isActiveAndEnabled) continue;
                if (!g.RaycastScreenPoint(eventData.position)) continue;
                hits.Add(new KeyValuePair<int[], Graphic>(DrawOrder(g.transform), g));
            }
            hits.Sort((a, b) => CompareDrawOrder(b.Key, a.Key));
            for (int i = 0; i < hits.Count; i++)
            {
                Graphic g = hits[i].Value;
                RaycastResult r = new RaycastResult();
                r.gameObject = g.gameObject;
                r.distance = 0f;
                r.index = i;
                r.depth = hits[i].Key.Length;
                r.screenPosition = eventData.position;
                r.worldPosition = new Vector3(eventData.position.x, eventData.position.y, g.transform.position.z);
                r.worldNormal = new Vector3(0f, 0f, -1f);
                raycastResults.Add(r);
            }
        }

        // The sibling indices from the root down: a larger path is drawn later.
        static int[] DrawOrder(Transform t)
        {
            List<int> path = new List<int>();
            for (; t != null; t = t.parent) path.Add(t.GetSiblingIndex());
            path.Reverse();
            return path.ToArray();
        }

        static int CompareDrawOrder(int[] a, int[] b)
        {
            int n = Math.Min(a.Length, b.Length);
            for (int i = 0; i < n; i++)
                if (a[i] != b[i]) return a[i].CompareTo(b[i]);
            return a.Length.CompareTo(b.Length);
        }

        public static int RaycastComparer(RaycastResult lhs, RaycastResult rhs)
        {
            // Compares only the index that RaycastAll set, while Unity's comparer also weighs the
            // module, sort order, depth and distance.
            return lhs.index.CompareTo(rhs.index);
        }

        // Whether the mouse (pointerId -1) or the touch with that finger id is over a UI graphic.
        public bool IsPointerOverGameObject() { return IsPointerOverGameObject(-1); }

        public bool IsPointerOverGameObject(int pointerId)
        {
            // This stub raycasts afresh at the current position, while Unity asks the input module
            // whether its last pointer data has an entered object.
            Vector2 position;
            if (pointerId < 0)
            {
                position = Input.mousePosition;
            }
            else
            {
                bool found = false;
                position = Vector2.zero;
                for (int i = 0; i < Input.touchCount; i++)
                {
                    Touch t = Input.GetTouch(i);
                    if (t.fingerId == pointerId) { position = t.position; found = true; break; }
                }
                if (!found) return false;
            }
            PointerEventData d = new PointerEventData(this);
            d.position = position;
            List<RaycastResult> hits = new List<RaycastResult>();
            RaycastAll(d, hits);
            return hits.Count > 0;
        }

        protected virtual void Update()
        {
            // Unity's Update ticks and runs the active input module; this stub handles only the
            // left mouse button, with no touch, scroll or keyboard navigation, so
            // sendNavigationEvents has no effect.
            if (current != this) return;
            ProcessMouse();
        }

        // ---- the input module's part: mouse press, release, click, hover and drag ----

        void ProcessMouse()
        {
            bool first = m_MouseData == null;
            if (first)
            {
                m_MouseData = new PointerEventData(this);
                m_MouseData.pointerId = -1;
            }
            PointerEventData d = m_MouseData;
            Vector2 pos = Input.mousePosition;
            bool pressed = Input.GetMouseButtonDown(0);
            bool released = Input.GetMouseButtonUp(0);
            // a still mouse with no button: nothing to do (saves a raycast every frame)
            if (!first && !pressed && !released && !Input.GetMouseButton(0) && pos == d.position) return;
            d.Reset();
            d.delta = first ? Vector2.zero : pos - d.position;
            d.position = pos;
            d.button = PointerEventData.InputButton.Left;
            d.scrollDelta = Vector2.zero;

            List<RaycastResult> hits = new List<RaycastResult>();
            RaycastAll(d, hits);
            RaycastResult top = new RaycastResult();
            if (hits.Count > 0) top = hits[0];
            d.pointerCurrentRaycast = top;
            GameObject currentOver = top.gameObject;

            if (pressed)
            {
                d.eligibleForClick = true;
                d.delta = Vector2.zero;
                d.dragging = false;
                d.useDragThreshold = true;
                d.pressPosition = d.position;
                d.pointerPressRaycast = top;

                // pressing elsewhere than the selected object's handler deselects it
                if (ExecuteEvents.GetEventHandler<ISelectHandler>(currentOver) != m_CurrentSelected) SetSelectedGameObject(null, d);

                GameObject newPressed = ExecuteEvents.ExecuteHierarchy(currentOver, d, ExecuteEvents.pointerDownHandler);
                if (newPressed == null) newPressed = ExecuteEvents.GetEventHandler<IPointerClickHandler>(currentOver);

                float time = Time.unscaledTime;
                if (newPressed != null && newPressed == d.lastPress && time - d.clickTime < 0.3f) d.clickCount++;
                else d.clickCount = 1;
                d.clickTime = time;

                d.pointerPress = newPressed;
                d.rawPointerPress = currentOver;
                d.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(currentOver);
                if (d.pointerDrag != null) ExecuteEvents.Execute(d.pointerDrag, d, ExecuteEvents.initializePotentialDrag);
            }

            if (released)
            {
                ExecuteEvents.Execute(d.pointerPress, d, ExecuteEvents.pointerUpHandler);
                GameObject upHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(currentOver);
                if (d.pointerPress != null && d.pointerPress == upHandler && d.eligibleForClick)
                    ExecuteEvents.Execute(d.pointerPress, d, ExecuteEvents.pointerClickHandler);
                else if (d.pointerDrag != null && d.dragging)
                    ExecuteEvents.ExecuteHierarchy(currentOver, d, ExecuteEvents.dropHandler);

                d.eligibleForClick = false;
                d.pointerPress = null;
                d.rawPointerPress = null;

                if (d.pointerDrag != null && d.dragging) ExecuteEvents.Execute(d.pointerDrag, d, ExecuteEvents.endDragHandler);
                d.dragging = false;
                d.pointerDrag = null;

                if (currentOver != d.pointerEnter)
                {
                    HandlePointerExitAndEnter(d, null);
                    HandlePointerExitAndEnter(d, currentOver);
                }
            }

            if (!released) HandlePointerExitAndEnter(d, currentOver);
            if (!released && Input.GetMouseButton(0)) ProcessDrag(d);
        }

        void ProcessDrag(PointerEventData d)
        {
            if (!d.IsPointerMoving() || d.pointerDrag == null) return;
            if (!d.dragging && (!d.useDragThreshold || (d.pressPosition - d.position).sqrMagnitude >= (float)m_DragThreshold * m_DragThreshold))
            {
                ExecuteEvents.Execute(d.pointerDrag, d, ExecuteEvents.beginDragHandler);
                d.dragging = true;
            }
            if (d.dragging)
            {
                // a drag that began cancels the click
                if (d.pointerPress != d.pointerDrag)
                {
                    ExecuteEvents.Execute(d.pointerPress, d, ExecuteEvents.pointerUpHandler);
                    d.eligibleForClick = false;
                    d.pointerPress = null;
                    d.rawPointerPress = null;
                }
                ExecuteEvents.Execute(d.pointerDrag, d, ExecuteEvents.dragHandler);
            }
        }

        static GameObject FindCommonRoot(GameObject g1, GameObject g2)
        {
            if (g1 == null || g2 == null) return null;
            for (Transform t1 = g1.transform; t1 != null; t1 = t1.parent)
                for (Transform t2 = g2.transform; t2 != null; t2 = t2.parent)
                    if (t1 == t2) return t1.gameObject;
            return null;
        }

        // Sends exit to the objects the pointer left and enter to the ones it came into (below their common parent).
        void HandlePointerExitAndEnter(PointerEventData d, GameObject newEnterTarget)
        {
            if (newEnterTarget == null || d.pointerEnter == null)
            {
                foreach (GameObject h in d.hovered.ToArray()) ExecuteEvents.Execute(h, d, ExecuteEvents.pointerExitHandler);
                d.hovered.Clear();
                if (newEnterTarget == null)
                {
                    d.pointerEnter = null;
                    return;
                }
            }
            if (d.pointerEnter == newEnterTarget && newEnterTarget != null) return;

            GameObject commonRoot = FindCommonRoot(d.pointerEnter, newEnterTarget);
            if (d.pointerEnter != null)
            {
                for (Transform t = d.pointerEnter.transform; t != null; t = t.parent)
                {
                    if (commonRoot != null && commonRoot.transform == t) break;
                    ExecuteEvents.Execute(t.gameObject, d, ExecuteEvents.pointerExitHandler);
                    d.hovered.Remove(t.gameObject);
                }
            }
            d.pointerEnter = newEnterTarget;
            if (newEnterTarget != null)
            {
                for (Transform t = newEnterTarget.transform; t != null && t.gameObject != commonRoot; t = t.parent)
                {
                    ExecuteEvents.Execute(t.gameObject, d, ExecuteEvents.pointerEnterHandler);
                    d.hovered.Add(t.gameObject);
                }
            }
        }

        public override string ToString()
        {
            return "Selected: " + currentSelectedGameObject;
        }
    }
}
