/*
 * Base class for panels. Open and Close each run and clear a one-shot callback, then ask UIManager
 * to refresh the blur; Close also hides BlurGo when set. Subclasses override Open and Close and
 * call the base. OnPopUp, OnPushDown and OnClickEscape are empty hooks. UI_Close only deactivates
 * the object, without callbacks or a blur refresh. CloseSelf closes through UIManager.
 */
using System;
using UnityEngine;

public class UIController : MonoBehaviour
{
    
    [HideInInspector]
    public bool IsAutoSort;

    /// <summary>
    /// Open 时传过来的参数
    /// </summary>
    public object[] Contexts;

    public System.Action OnOpened;
    public System.Action OnClosed;

    public GameObject BlurGo;
    

    public virtual void Open()
    {
        if (OnOpened != null)
        {
            // Cleared after running, so each assignment fires once.
            OnOpened();
            OnOpened = null;
        }
        
        UIManager.Instance.RefreshBlur();

    }

    public virtual void Close()
    {
        if (OnClosed != null)
        {
            OnClosed();
            OnClosed = null;
        }

        // BlurGo is optional; null skips this step.
        if (BlurGo!=null)
        {
            BlurGo.SetActive(false);
        }

        UIManager.Instance.RefreshBlur();
    }

    public virtual void OnPopUp()
    {
        
    }
    
    public virtual void OnPushDown()
    {
        
    }

    public virtual void UI_Close()
    {
        this.gameObject.SetActive(false);
    }

    public virtual void OnClickEscape()
    {
        
    }

    public void CloseSelf()
    {
        UIManager.Close(this);
    }
}
