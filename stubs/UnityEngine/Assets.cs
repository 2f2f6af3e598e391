// Stand-in for UnityEngine's asset classes (Material, Shader, Texture, Texture2D, RenderTexture, Sprite, Mesh, AudioClip,
// AnimationClip): blank objects that keep the state the game sets; nothing is drawn or played.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        /// <summary>
        /// Always returns a new Shader of that name, even for an unknown name, where Unity returns
        /// null.
        /// </summary>
        public static Shader Find(string name)
        {
            Shader s = new Shader();
            s.name = name;
            return s;
        }
    }

    public class Material : Object
    {
        public List<string> m_FloatNames = new List<string>();
        public List<float> m_Floats = new List<float>();
        public List<string> m_ColorNames = new List<string>();
        public List<Color> m_Colors = new List<Color>();
        public List<string> m_TextureNames = new List<string>();
        public List<Texture> m_Textures = new List<Texture>();
        public Shader shader;
        public Color color = Color.white;
        public int renderQueue = 2000;

        public Material(Shader shader) { this.shader = shader; }
        /// <summary>
        /// The copy keeps the default renderQueue of 2000 rather than the source's, which Unity's
        /// copy constructor carries over.
        /// </summary>
        public Material(Material source)
        {
            shader = source.shader;
            color = source.color;
            m_FloatNames.AddRange(source.m_FloatNames); m_Floats.AddRange(source.m_Floats);
            m_ColorNames.AddRange(source.m_ColorNames); m_Colors.AddRange(source.m_Colors);
            m_TextureNames.AddRange(source.m_TextureNames); m_Textures.AddRange(source.m_Textures);
            name = source.name;
        }
        internal Material() { }

        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        static void Set<T>(List<string> names, List<T> values, string key, T value)
        {
            int i = names.IndexOf(key);
            if (i < 0) { names.Add(key); values.Add(value); }
            else values[i] = value;
        }
        static T Get<T>(List<string> names, List<T> values, string key, T otherwise)
        {
            int i = names.IndexOf(key);
            return i < 0 ? otherwise : values[i];
        }

        public void SetFloat(string n, float value) { Set(m_FloatNames, m_Floats, n, value); }
        public float GetFloat(string n) { return Get(m_FloatNames, m_Floats, n, 0f); }
        public void SetInt(string n, int value) { SetFloat(n, value); }
        public int GetInt(string n) { return (int)GetFloat(n); }
        public void SetColor(string n, Color value) { if (n == "_Color") color = value; else Set(m_ColorNames, m_Colors, n, value); }
        public Color GetColor(string n) { return n == "_Color" ? color : Get(m_ColorNames, m_Colors, n, new Color(0f, 0f, 0f, 0f)); }
        public void SetTexture(string n, Texture value) { Set(m_TextureNames, m_Textures, n, value); }
        public Texture GetTexture(string n) { return Get<Texture>(m_TextureNames, m_Textures, n, null); }
        /// <summary>
        /// True only for names set on this material and for _Color, where Unity answers from the
        /// properties the shader declares.
        /// </summary>
        public bool HasProperty(string n) { return m_FloatNames.Contains(n) || m_ColorNames.Contains(n) || m_TextureNames.Contains(n) || n == "_Color"; }
    }

    public class Texture : Object
    {
        public int m_Width = 2;
        public int m_Height = 2;
        public virtual int width { get { return m_Width; } set { m_Width = value; } }
        public virtual int height { get { return m_Height; } set { m_Height = value; } }
        public FilterMode filterMode;
        public TextureWrapMode wrapMode;
    }

    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1 }
    public enum TextureFormat { ARGB32 = 5, RGB24 = 3, RGBA32 = 4 }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { m_Width = width; m_Height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
        internal Texture2D() { }
        public void Apply() { }
    }

    public class RenderTexture : Texture
    {
        public int depth;
        public RenderTexture(int width, int height, int depth) { m_Width = width; m_Height = height; this.depth = depth; }
        internal RenderTexture() { }
        /// <summary>
        /// Always true here, where Unity's IsCreated is false until the texture is actually
        /// created.
        /// </summary>
        public bool IsCreated() { return true; }
        public bool Create() { return true; }
        public void Release() { }
        public static RenderTexture active;
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;
        internal Sprite() { }
        /// <summary>
        /// The pivot is ignored here, where Unity stores it in the sprite.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            Sprite s = new Sprite();
            s.texture = texture;
            s.rect = rect;
            return s;
        }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public Vector2[] uv = new Vector2[0];
        public Vector3[] normals = new Vector3[0];
        public Color[] colors = new Color[0];
        public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; uv = new Vector2[0]; normals = new Vector3[0]; colors = new Color[0]; }
        /// <summary>
        /// Does nothing here, so normals stay as set, where Unity computes them from the triangles.
        /// </summary>
        public void RecalculateNormals() { }
        public void RecalculateBounds() { }
    }

    public class AudioClip : Object
    {
        public float length;
        public int samples;
        public int channels = 1;
        public int frequency = 44100;
    }

    public class AnimationClip : Object
    {
        public float length = 1f;
        public WrapMode wrapMode;
        public bool legacy = true;
        public float frameRate = 30f;

        // for the host: the animation event that a clip raises, by the name it is started under (a legacy Animation's
        // clip, or an Animator trigger); the clips are not here. It is raised on the object's behaviours at the next frame.
        public static Dictionary<string, string> events = new Dictionary<string, string>();

        internal static void RaiseEvent(Component c, string name)
        {
            string e;
            if (events.TryGetValue(name, out e))
                foreach (MonoBehaviour mb in c.GetComponents<MonoBehaviour>()) EngineLoop.AddInvoke(mb, e, 0f, 0f);
        }
    }
}
