/*
 * Logs the object's name whenever it is enabled or disabled.
 */
using UnityEngine;

public class CheckEnable : MonoBehaviour
{
    void OnEnable()
    {
        Debug.Log(name + " enable!!");
    }

    void OnDisable()
    {
        Debug.Log(name + " disable!!");
    }
}
