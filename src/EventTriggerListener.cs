/*
 * Turns the pointer callbacks that the UI event system sends to one object into five assignable
 * delegates. Get finds or adds the single listener on an object, and each override calls its
 * delegate when one is set.
 */
using UnityEngine;
using UnityEngine.EventSystems;

// Pointer events of a UI object as plain delegates: EventTriggerListener.Get(go).onDown = ...
public class EventTriggerListener : EventTrigger
{
    public delegate void VoidDelegate(GameObject go);

    /// <summary>
    /// Handlers receive only the listener's own GameObject, not the PointerEventData, so they
    /// cannot see the pointer position or button.
    /// </summary>
    public VoidDelegate onClick;
    public VoidDelegate onDown;
    public VoidDelegate onEnter;
    public VoidDelegate onExit;
    public VoidDelegate onUp;

    /// <summary>
    /// A second call on the same object returns the same component, so a delegate assigned with =
    /// replaces the one set before.
    /// </summary>
    public static EventTriggerListener Get(GameObject go)
    {
        EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
        if (listener == null)
        {
            listener = go.AddComponent<EventTriggerListener>();
        }
        return listener;
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        if (onClick != null) onClick(gameObject);
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        if (onDown != null) onDown(gameObject);
    }

    public override void OnPointerEnter(PointerEventData eventData)
    {
        if (onEnter != null) onEnter(gameObject);
    }

    public override void OnPointerExit(PointerEventData eventData)
    {
        if (onExit != null) onExit(gameObject);
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        if (onUp != null) onUp(gameObject);
    }
}
