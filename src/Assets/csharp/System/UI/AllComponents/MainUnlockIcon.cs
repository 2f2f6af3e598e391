/*
 * Holds the image of one icon cloned by MainUnlockIcons.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainUnlockIcon : MonoBehaviour
{
    public Image m_image_icon;
}
