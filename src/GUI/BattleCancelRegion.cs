/*
 * Drop area that highlights while the pointer is over its Image; InRegion lets drag code test a
 * screen point against the same rectangle through the UI camera.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BattleCancelRegion : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public Color HighlightColor;
    public Color NormalColor;

    public Image Image;

    public bool InRegion(Vector2 pos)
    {
        return RectTransformUtility.RectangleContainsScreenPoint(Image.rectTransform, pos, UIManager.Instance.UICamera);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        Image.color = HighlightColor;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        Image.color = NormalColor;
    }
}
