using UnityEngine;
using UnityEngine.EventSystems;

// The map preview of a PvE level panel: MapPveUILoader puts the level's map under m_obj_rotate, centred on
// m_obj_lookat; dragging over the preview turns the map, and the camera looks at it from far enough to see it whole.
public class PveMapUITouch : MonoBehaviour, IDragHandler
{
    public Camera m_camera;
    public GameObject m_obj_lookat;
    public GameObject m_obj_rotate;

    // degrees a dragged pixel turns the map
    public float m_rotate_speed = 0.3f;
    // the camera's height and distance per unit of the map's half size
    public float m_camera_height = 1.5f;
    public float m_camera_distance = 1.5f;

    public void Init()
    {
        if (m_obj_rotate != null)
        {
            m_obj_rotate.transform.localRotation = Quaternion.identity;
        }
    }

    // x, y: the centre of the map, i.e. its half width and half height
    public void InitCameraPos(float x, float y)
    {
        Init();
        float size = Mathf.Max(x, y);
        Vector3 target = m_obj_lookat.transform.position;
        m_camera.transform.position = target + new Vector3(0, size * m_camera_height, -size * m_camera_distance);
        m_camera.transform.LookAt(m_obj_lookat.transform);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (m_obj_rotate != null)
        {
            m_obj_rotate.transform.Rotate(0, -eventData.delta.x * m_rotate_speed, 0);
        }
    }
}
