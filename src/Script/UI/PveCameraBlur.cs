/*
 * Switches the PVE camera blur to m_blur while enabled, and turns it back off on disable only if
 * this component turned it on successfully.
 */
using UnityEngine;

public class PveCameraBlur : MonoBehaviour {
    public bool m_blur;
    bool m_set_success;
    void Start () {
	}

    void OnEnable()
    {
       m_set_success= PveSystem.Instance.SetCameraBlur(m_blur);
    }

    void OnDisable()
    {
        if (m_blur && m_set_success)
        {
            PveSystem.Instance.SetCameraBlur(!m_blur);
        }
    }
}
