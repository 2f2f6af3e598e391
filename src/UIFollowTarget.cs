/*
 * Keeps a UI element over a world-space target. Each frame it projects the target through Camera
 * to screen space, adds an optional pixel offset, and turns the result back into a world point on
 * the UIRoot canvas.
 */
using UnityEngine;

public class UIFollowTarget : MonoBehaviour
{
    public Camera Camera;
    public Transform Target;
    public Vector2 AdjustPos;

    public bool EnableAdjustPos = true;

    private Canvas canvasValue;
    private RectTransform rectTransformValue;

    /// <summary>
    /// Looks up the Canvas on "UIRoot" on first use and caches it.
    /// </summary>
    private Canvas canvas
    {
        get
        {
            if (canvasValue == null)
            {
                canvasValue = GameObject.Find("UIRoot").GetComponent<Canvas>();
            }
            return canvasValue;
        }
    }

    private RectTransform rectTransform
    {
        get 
        {
            if (rectTransformValue == null)
            {
                // A transform that is not a RectTransform gives null here, which makes Update
                // return early.
                rectTransformValue = transform as RectTransform;
            }
            return rectTransformValue; 
        }
    }

    void OnEnable()
    {
        // Places the element on the frame it is enabled, without waiting for the next Update.
        Update();
    }

    // Update is called once per frame
    public void Update()
    {
        if (Target == null || canvas == null || rectTransform == null)
        {
            return;
        }

        Vector3 position;
        Vector3 screenPos = Camera.WorldToScreenPoint(Target.position);
        if (EnableAdjustPos)
        {
            // Example: AdjustPos (0, 40) moves the element 40 screen pixels up, since screen y
            // grows upward.
            screenPos += new Vector3(AdjustPos.x, AdjustPos.y, 0);
        }
        // When the conversion fails, the element keeps its last position.
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(canvas.transform as RectTransform, screenPos, canvas.worldCamera, out position))
        {
            rectTransform.position = position;
        }
    }
}
