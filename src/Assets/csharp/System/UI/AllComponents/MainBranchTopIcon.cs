/*
 * Places a name label over the PVE map icon of the given level by pointing this object's
 * UIFollowTarget at that icon through the map camera.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainBranchTopIcon : MonoBehaviour
{
    public Text m_text_name;
    private GameObject m_target;

    public void Init(int pve_level, string name)
    {
        m_text_name.text = name;

        m_target = PveSystem.Instance.GetIconByPveLevel(pve_level).gameObject;
        UIFollowTarget line = gameObject.GetComponent<UIFollowTarget>();
        line.Camera = PveSystem.Instance.m_map_touch.m_camera;
        line.Target = m_target.transform;
        line.Update();
    }
}
