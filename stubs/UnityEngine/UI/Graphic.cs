// Stand-in for UnityEngine.UI.Graphic: a UI element's colour, material and raycast target. Nothing is drawn;
// enabled graphics are kept in a list that the event system raycasts against.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        // the enabled graphics in enabling order (for EventSystem.RaycastAll)
        internal static readonly List<Graphic> s_Active = new List<Graphic>();

        Color m_Color = Color.white;
        Material m_Material;
        bool m_RaycastTarget = true;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public virtual bool raycastTarget
        {
            get { return m_RaycastTarget; }
            set { m_RaycastTarget = value; }
        }

        public virtual Material material
        {
            get { return m_Material; }
            set { m_Material = value; }
        }

        public virtual Material materialForRendering { get { return material; } }

        public virtual Texture mainTexture { get { return null; } }

        public RectTransform rectTransform { get { return transform as RectTransform; } }

        public int depth { get { return HierarchyDepth(); } }

        int HierarchyDepth()
        {
            int d = 0;
            for (Transform t = transform; t != null; t = t.parent) d++;
            return d;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (!s_Active.Contains(this)) s_Active.Add(this);
        }

        protected override void OnDisable()
        {
            s_Active.Remove(this);
            base.OnDisable();
        }

        protected override void OnDestroy()
        {
            s_Active.Remove(this);
            base.OnDestroy();
        }

        // Nothing is drawn: the dirty marks have nothing to rebuild.
        public virtual void SetAllDirty() { }
        public virtual void SetLayoutDirty() { }
        public virtual void SetVerticesDirty() { }
        public virtual void SetMaterialDirty() { }

        public virtual void SetNativeSize() { }

        // True when the screen point lies in this graphic's rectangle (screen space: the canvas is an overlay
        // whose world units are pixels).
        internal bool RaycastScreenPoint(Vector2 sp)
        {
            if (!isActiveAndEnabled) return false;
            RectTransform rt = rectTransform;
            if (rt == null) return false;
            Vector3[] corners = new Vector3[4];
            rt.GetWorldCorners(corners);
            float xMin = corners[0].x, xMax = corners[0].x, yMin = corners[0].y, yMax = corners[0].y;
            for (int i = 1; i < 4; i++)
            {
                xMin = Mathf.Min(xMin, corners[i].x);
                xMax = Mathf.Max(xMax, corners[i].x);
                yMin = Mathf.Min(yMin, corners[i].y);
                yMax = Mathf.Max(yMax, corners[i].y);
            }
            if (sp.x < xMin || sp.x > xMax || sp.y < yMin || sp.y > yMax) return false;
            return true;
        }

        // The CanvasRenderer's tint (what CrossFade* animate in Unity; separate from color). No tween is played:
        // the target is taken at once.
        internal Color m_RendererColor = Color.white;

        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
        {
            Color c = targetColor;
            if (!useAlpha) c.a = m_RendererColor.a;
            m_RendererColor = c;
        }

        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            Color c = m_RendererColor;
            c.a = alpha;
            m_RendererColor = c;
        }
    }
}
