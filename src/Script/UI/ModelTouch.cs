/*
 * Lets the player spin a model by dragging over this UI object, and can also spin it slowly by
 * itself. EasyTouch handlers are attached in OnEnable and removed in OnDisable. Each drag event
 * adds the horizontal finger movement to the rotation, and lifting the finger ends the drag. The
 * starting rotation is saved when the component is enabled and put back when it is disabled. With
 * FindRotate set, the target is a descendant named "Rotate", found by polling, and it spins about
 * its Z axis instead of the object's Y axis.
 */
using System.Collections;
using System.Collections.Generic;
using HedgehogTeam.EasyTouch;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ModelTouch : MonoBehaviour
{
    public GameObject m_rotate_obj;
    public bool FindRotate;

    /// <summary>
    /// Vector2.zero here means no earlier drag sample, so the first event of a drag only records a
    /// position and does not rotate.
    /// </summary>
    Vector2 m_before_position = Vector2.zero;
    Quaternion m_before_rotate;
    Transform m_rotate_child;

    public bool AutoRotate;
    bool IsPlayerMove;
    void Start () {
    }

    void OnEnable() {
        EasyTouch.On_OverUIElement += On_Over;
        EasyTouch.On_UIElementTouchUp += On_TouchUp;
        OnStartRotate();
    }

    void LateUpdate()
    {
        // Auto-spin adds 0.8 to OnRotate every frame while no drag is active, so the speed depends
        // on frame rate.
        if(!IsPlayerMove && AutoRotate)
            OnRotate(0.8f);
    }

    void OnDisable()
    {
        EasyTouch.On_OverUIElement -= On_Over;
        EasyTouch.On_UIElementTouchUp -= On_TouchUp;
        OnEndRotate();
        IsPlayerMove = false;
    }

    void On_Over(Gesture gesture)
    {
        // Rotation only happens while the raycast under the finger reports this exact GameObject,
        // as checked in CheckModelTouch.
        if (CheckModelTouch(gesture.position))
        {
            if (m_before_position != Vector2.zero)
            {
                OnRotate(gesture.position.x - m_before_position.x);
            }

            m_before_position = gesture.position;
            IsPlayerMove = true;
        } 
    }

    void On_TouchUp(Gesture gesture)
    {
        // Resetting to zero makes the next drag start fresh instead of jumping by the distance
        // between the old and new touch points.
        m_before_position = Vector3.zero;
        IsPlayerMove = false;
    }

    void OnStartRotate()
    {
        if(m_rotate_obj == null)
            return;
        if (FindRotate)
        {
            if(gameObject.activeInHierarchy)
                StartCoroutine(GetRotateObj(m_rotate_obj));
        }
        else
        {
            m_before_rotate = m_rotate_obj.transform.localRotation;
        }
    }

    /// <summary>
    /// Every 0.3 s this looks under the active children for a "Rotate" descendant, keeping the
    /// first one found. It keeps polling until one appears, and the rotation to restore is saved
    /// only after that.
    /// </summary>
    IEnumerator GetRotateObj(GameObject obj)
    {
        GameObject child = null;
        while (child == null)
        {
            for (int i = 0; i < obj.transform.childCount; i++)
            {
                var tran = obj.transform.GetChild(i);
                // The null check stops later children from overwriting a match found earlier in
                // the same pass.
                if (child == null && tran.gameObject.activeInHierarchy)
                {
                    child = tran.gameObject.FindGameObjectInChildrenRecursively("Rotate");
                }
            }
            yield return new WaitForSeconds(0.3f);
        }
        {
            if (child != null)
            {
                m_rotate_child = child.transform;
                m_before_rotate = child.transform.localRotation;
            }
        }
    }

    /// <summary>
    /// The pixel delta is used directly as degrees with its sign flipped, so a 10-pixel drag to the
    /// right turns the target by -10 degrees. Nothing happens until a FindRotate child has been
    /// found.
    /// </summary>
    void OnRotate(float delta)
    {
        if (m_rotate_obj == null || (FindRotate && m_rotate_child == null))
            return;
        if (FindRotate)
        {
            m_rotate_child.Rotate(new Vector3(0,0, -delta * 1));
        }
        else
        {
            m_rotate_obj.transform.Rotate(new Vector3(0, -delta * 1,0));
            
        }
    }
    void OnEndRotate()
    {
        if (m_rotate_obj == null || (FindRotate && m_rotate_child == null))
            return;
        if (FindRotate)
        {
            m_rotate_child.localRotation = m_before_rotate;
        }
        else
        {
            m_rotate_obj.transform.localRotation = m_before_rotate;
            
        }
    }

    bool CheckModelTouch(Vector3 position)
    {
        var eventData = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current)
        {
            pressPosition = position,
            position = position
        };
        List<RaycastResult> result = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventData, result);
        foreach (var t in result)
        {
            // Only a hit on this object itself counts; hits on its children or on other UI
            // elements are ignored.
            if (t.gameObject == gameObject)
            {
                return true;
            }
        }
        return false;
    }

    public void RefreshRotateObj()
    {
        OnStartRotate();
    }
}
