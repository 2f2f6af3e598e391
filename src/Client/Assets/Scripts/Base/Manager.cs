/*
 * Base class whose empty virtual Init, Update and Quit hooks are meant to be overridden.
 */
using UnityEngine;

public class Manager
{
    public virtual void Init() { }

    public virtual void Update() { }

    public virtual void Quit() { }
}
