// Stand-in for UnityEngine.UI.MaskableGraphic (a Graphic that masks can clip).
namespace UnityEngine.UI
{
    public abstract class MaskableGraphic : Graphic
    {
        bool m_Maskable = true;

        public bool maskable
        {
            get { return m_Maskable; }
            set { m_Maskable = value; }
        }
    }
}
