/*
 * Base for buff behaviour: Init stores the battle, unit and buff, and each lifecycle method calls
 * its matching delegate if one is assigned. Subclasses can override the methods or just set the
 * delegates.
 */
using System;

public class BuffAction
{
    protected Battle battle;

    protected Unit unit;

    protected Buff buff;


    public Action OnCreate;

    public Action OnUpdate;

    public Action OnDestroy;

    public Action OnAddOverlay;

    public Action OnReduceOverlay;

    /// <summary>
    /// Call this before the others so subclasses find battle, unit and buff set.
    /// </summary>
    public virtual void Init(Battle battle, Unit unit, Buff buff)
    {
        this.battle = battle;
        this.unit = unit;
        this.buff = buff;
    }

    public virtual void Create()
    {
        if (OnCreate != null)
        {
            OnCreate();
        }
    }

    public virtual void Update()
    {
        if (OnUpdate != null)
        {
            OnUpdate();
        }
    }

    public virtual void Destroy()
    {
        if (OnDestroy != null)
        {
            OnDestroy();
        }
    }

    public virtual void AddOverlay()
    {
        if (OnAddOverlay != null)
        {
            OnAddOverlay();
        }
    }

    public virtual void ReduceOverlay()
    {
        if (OnReduceOverlay != null)
        {
            OnReduceOverlay();
        }
    }
}
