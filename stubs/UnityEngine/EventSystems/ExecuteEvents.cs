// Stand-in for UnityEngine.EventSystems.ExecuteEvents: sends an event to the handler components of an object
// (or of the nearest ancestor that has one), as the event system and the Player's clicks do.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static T ValidateEventData<T>(BaseEventData data) where T : class
        {
            T t = data as T;
            if (t == null) throw new ArgumentException(string.Format("Invalid type: {0} passed to event expecting {1}", data.GetType(), typeof(T)));
            return t;
        }

        static readonly EventFunction<IPointerEnterHandler> s_PointerEnterHandler = delegate (IPointerEnterHandler h, BaseEventData e) { h.OnPointerEnter(ValidateEventData<PointerEventData>(e)); };
        static readonly EventFunction<IPointerExitHandler> s_PointerExitHandler = delegate (IPointerExitHandler h, BaseEventData e) { h.OnPointerExit(ValidateEventData<PointerEventData>(e)); };
        static readonly EventFunction<IPointerDownHandler> s_PointerDownHandler = delegate (IPointerDownHandler h, BaseEventData e) { h.OnPointerDown(ValidateEventData<PointerEventData>(e)); };
        static readonly EventFunction<IPointerUpHandler> s_PointerUpHandler = delegate (IPointerUpHandler h, BaseEventData e) { h.OnPointerUp(ValidateEventData<PointerEventData>(e)); };
        static readonly EventFunction<IPointerClickHandler> s_PointerClickHandler = delegate (IPointerClickHandler h, BaseEventData e) { h.OnPointerClick(ValidateEventData<PointerEventData>(e)); };
        static readonly EventFunction<IInitializePotentialDragHandler> s_InitializePotentialDragHandler = delegate (IInitializePotentialDragHandler h, BaseEventData e) { h.OnInitializePotentialDrag(ValidateEventData<PointerEventData>(e)); };
        static readonly EventFunction<IBeginDragHandler> s_BeginDragHandler = delegate (IBeginDragHandler h, BaseEventData e) { h.OnBeginDrag(ValidateEventData<PointerEventData>(e)); };
        static readonly EventFunction<IDragHandler> s_DragHandler = delegate (IDragHandler h, BaseEventData e) { h.OnDrag(ValidateEventData<PointerEventData>(e)); };
        static readonly EventFunction<IEndDragHandler> s_EndDragHandler = delegate (IEndDragHandler h, BaseEventData e) { h.OnEndDrag(ValidateEventData<PointerEventData>(e)); };
        static readonly EventFunction<IDropHandler> s_DropHandler = delegate (IDropHandler h, BaseEventData e) { h.OnDrop(ValidateEventData<PointerEventData>(e)); };
        static readonly EventFunction<IScrollHandler> s_ScrollHandler = delegate (IScrollHandler h, BaseEventData e) { h.OnScroll(ValidateEventData<PointerEventData>(e)); };
        static readonly EventFunction<IUpdateSelectedHandler> s_UpdateSelectedHandler = delegate (IUpdateSelectedHandler h, BaseEventData e) { h.OnUpdateSelected(e); };
        static readonly EventFunction<ISelectHandler> s_SelectHandler = delegate (ISelectHandler h, BaseEventData e) { h.OnSelect(e); };
        static readonly EventFunction<IDeselectHandler> s_DeselectHandler = delegate (IDeselectHandler h, BaseEventData e) { h.OnDeselect(e); };
        static readonly EventFunction<ISubmitHandler> s_SubmitHandler = delegate (ISubmitHandler h, BaseEventData e) { h.OnSubmit(e); };
        static readonly EventFunction<ICancelHandler> s_CancelHandler = delegate (ICancelHandler h, BaseEventData e) { h.OnCancel(e); };

        public static EventFunction<IPointerEnterHandler> pointerEnterHandler { get { return s_PointerEnterHandler; } }
        public static EventFunction<IPointerExitHandler> pointerExitHandler { get { return s_PointerExitHandler; } }
        public static EventFunction<IPointerDownHandler> pointerDownHandler { get { return s_PointerDownHandler; } }
        public static EventFunction<IPointerUpHandler> pointerUpHandler { get { return s_PointerUpHandler; } }
        public static EventFunction<IPointerClickHandler> pointerClickHandler { get { return s_PointerClickHandler; } }
        public static EventFunction<IInitializePotentialDragHandler> initializePotentialDrag { get { return s_InitializePotentialDragHandler; } }
        public static EventFunction<IBeginDragHandler> beginDragHandler { get { return s_BeginDragHandler; } }
        public static EventFunction<IDragHandler> dragHandler { get { return s_DragHandler; } }
        public static EventFunction<IEndDragHandler> endDragHandler { get { return s_EndDragHandler; } }
        public static EventFunction<IDropHandler> dropHandler { get { return s_DropHandler; } }
        public static EventFunction<IScrollHandler> scrollHandler { get { return s_ScrollHandler; } }
        public static EventFunction<IUpdateSelectedHandler> updateSelectedHandler { get { return s_UpdateSelectedHandler; } }
        public static EventFunction<ISelectHandler> selectHandler { get { return s_SelectHandler; } }
        public static EventFunction<IDeselectHandler> deselectHandler { get { return s_DeselectHandler; } }
        public static EventFunction<ISubmitHandler> submitHandler { get { return s_SubmitHandler; } }
        /// <summary>
        /// Unity also offers moveHandler for IMoveHandler; there is none here.
        /// </summary>
        public static EventFunction<ICancelHandler> cancelHandler { get { return s_CancelHandler; } }

        // Handlers on this object: enabled behaviours (or other components) that implement T.
        static void GetEventList<T>(GameObject go, List<IEventSystemHandler> results) where T : IEventSystemHandler
        {
            if (go == null || !go.activeInHierarchy) return;
            Component[] components = go.GetComponents(typeof(Component));
            for (int i = 0; i < components.Length; i++)
            {
                Component c = components[i];
                if (c == null || !(c is T)) continue;
                Behaviour b = c as Behaviour;
                if (b != null && !b.isActiveAndEnabled) continue;
                results.Add((IEventSystemHandler)c);
            }
        }

        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            List<IEventSystemHandler> handlers = new List<IEventSystemHandler>();
            GetEventList<T>(target, handlers);
            for (int i = 0; i < handlers.Count; i++)
            {
                T arg;
                try
                {
                    arg = (T)handlers[i];
                }
                catch (Exception e)
                {
                    Debug.LogException(new Exception(string.Format("Type {0} expected {1} received.", typeof(T).Name, handlers[i].GetType().Name), e));
                    continue;
                }
                try
                {
                    functor(arg, eventData);
                }
                catch (Exception e)
                {
                    // Unity logs a handler's exception and goes on with the next handler (kept for the Player and tests too).
                    EngineLoop.ReportException(e);
                }
            }
            return handlers.Count > 0;
        }

        // Sends to the first object, from root up, that handles T; gives that object back.
        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
        {
            if (root == null) return null;
            Transform t = root.transform;
            while (t != null)
            {
                if (Execute(t.gameObject, eventData, callbackFunction)) return t.gameObject;
                t = t.parent;
            }
            return null;
        }

        public static bool CanHandleEvent<T>(GameObject go) where T : IEventSystemHandler
        {
            List<IEventSystemHandler> handlers = new List<IEventSystemHandler>();
            GetEventList<T>(go, handlers);
            return handlers.Count != 0;
        }

        public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
        {
            if (root == null) return null;
            Transform t = root.transform;
            while (t != null)
            {
                if (CanHandleEvent<T>(t.gameObject)) return t.gameObject;
                t = t.parent;
            }
            return null;
        }
    }
}
