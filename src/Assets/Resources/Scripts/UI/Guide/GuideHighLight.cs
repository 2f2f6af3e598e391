/*
 * Highlights scene objects for the guide by cloning each one under a copy of a light template. The
 * copies are kept until HighLightOff destroys them. Targets are resolved by FindGameObject, which
 * caches lookups by name, falls back to a child search below the first path segment, and drops
 * cache entries whose objects have been destroyed. Ins is set in Awake so other code can reach the
 * instance.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GuideHighLight : MonoBehaviour
{

    /// <summary>
    /// Holds the most recently awakened instance.
    /// </summary>
    public static GuideHighLight Ins;

    public GameObject m_obj_light;

    /// <summary>
    /// Light copies made by HighLightOn, each holding one target clone as a child.
    /// </summary>
    private List<GameObject> m_list_copy = new List<GameObject>();

    /// <summary>
    /// Cache from the path string passed to FindGameObject to the object it resolved.
    /// </summary>
    private Dictionary<string, GameObject> m_objs = new Dictionary<string, GameObject>();

    void Awake()
    {
        Ins = this;
        m_obj_light.SetActive(false);
    }
    
    public void HighLightOn(string[] targets)
    {
        gameObject.SetActive(true);
        foreach (var target in targets)
        {
            // Empty target strings are skipped.
            if (target.Length == 0) continue;
            GameObject obj_target = FindGameObject(target);
            GameObject to_copy = (GameObject)Instantiate(obj_target);
            to_copy.transform.parent = transform;//这里挂到GuideHighLight 对象上
            to_copy.transform.localScale = Vector3.one;
            to_copy.transform.position = obj_target.transform.position;

            GameObject copy = (GameObject)Instantiate(m_obj_light);    
            copy.transform.parent = transform;
            copy.transform.localScale = Vector3.one;

            RectTransform copy_rt = copy.GetComponent<RectTransform>();
            RectTransform who_rt = to_copy.transform.GetComponent<RectTransform>();
            // The light copy takes the clone's anchors, pivot, size and anchored position before
            // the clone is moved under it, so the light sits over the target.
            copy_rt.anchorMax = who_rt.anchorMax;
            copy_rt.anchorMin = who_rt.anchorMin;
            copy_rt.pivot = who_rt.pivot;
            copy_rt.sizeDelta = who_rt.sizeDelta;
            copy_rt.anchoredPosition3D = who_rt.anchoredPosition3D;
            copy.transform.position = to_copy.transform.position;
            to_copy.transform.parent = copy.transform;//这里挂到  light_copy 对象上
            copy.SetActive(true);
 

            m_list_copy.Add(copy);
        }
    }

    public void HighLightOff()
    {
        gameObject.SetActive(false);
        // Destroying a light copy also destroys the target clone parented under it.
        foreach (GameObject obj in m_list_copy)
        {
            Destroy(obj);
        }
    }

    /// <summary>
    /// Returns the cached object for a name, or looks it up and caches it; it returns null and logs
    /// when nothing is found. GameObject.Find only returns active objects, and the fallback
    /// searches the path below the root segment by transform, which can also reach inactive
    /// children.
    /// </summary>
    private GameObject FindGameObject(string name)
    {
        try
        {
            if (!m_objs.ContainsKey(name))
            {
                GameObject temp = GameObject.Find(name);
                if (temp!= null)
                {
                    m_objs.Add(name, temp);
                }
                else
                {
                    //name = UIRoot/Guide/delete_boy_1/SM_Pic_Delboy_02
                    //root = UIRoot
                    string[] temps = name.Split(new char[] { '/' });
                    
                    GameObject root = GameObject.Find(temps[0]); //获取到UIRoot

                    //找到子物体，这里必须传去掉父物体那段路径
                    //  Guide/delete_boy_1/SM_Pic_Delboy_02
                    Transform trans = root.transform.FindChild(name.Replace(temps[0] + "/", string.Empty));
                    

                    if (trans == null)
                    {
                        Debug.Log("find object is null :   " + name);
                    }
                    else
                    {
                        temp = trans.gameObject;
                        m_objs.Add(name, temp);
                        return temp;
                    }

                    return null;
                }
            }
            else if (m_objs[name] == null)
            {
                m_objs.Remove(name);
                FindGameObject(name);
            }
        }
        catch (Exception ex)
        {
            Debug.Log("ExceptionName:" + name);
            Debug.LogException(ex);
            return null;
        }
        if (!m_objs.ContainsKey(name))
        {
            Debug.Log("Not Fond :" + name);
            return null;
        }
        return m_objs[name];
    }
}
