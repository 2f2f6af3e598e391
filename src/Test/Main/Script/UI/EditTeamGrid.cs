/*
 * Team slot whose closed overlay is shown whenever the slot is disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class EditTeamGrid : MonoBehaviour {

    public GameObject m_obj_closed;

    public bool m_enable;

    public void SetEnable(bool enable) {
        m_enable = enable;
        m_obj_closed.SetActive(!enable);
    }
}
