/*
 * Keeps a row of icons keyed by sprite name, cloned from a hidden template.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MainUnlockIcons : MonoBehaviour
{
    public MainUnlockIcon m_icon_model;
    public UIFollowTarget m_follow_target;

    [HideInInspector]
    public Dictionary<string, MainUnlockIcon> m_icons = new Dictionary<string, MainUnlockIcon>();

    void Start()
    {
        m_icon_model.gameObject.SetActive(false);
    }

    public void AddIcon(string name)
    {
        // Empty names and names already present are skipped. New icons go first in the row.
        if(name.Length > 0 && !m_icons.ContainsKey(name))
        {
            MainUnlockIcon item = UIManager.CloneChildren(m_icon_model);
            item.m_image_icon.sprite = UIManager.GetSprite(name);
            item.transform.SetAsFirstSibling();
            m_icons.Add(name, item);
        }
    }

    public bool DelIcon(string name)
    {
        if (name.Length > 0 && m_icons.ContainsKey(name))
        {
            Destroy(m_icons[name].gameObject);
            m_icons.Remove(name);
        }
        // Returns true when the row is empty, whether or not this call removed anything.
        return m_icons.Count == 0;
    }
}
