// Stand-in for the Unity engine's Material, Shader, textures, Sprite and RenderSettings (UnityEngine): named assets that keep their values.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Assets here only hold the values written to them, and the Material copy constructor copies
    /// its property dictionaries so that a copy can change without touching its source.
    /// </summary>
    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

        /// <summary>
        /// Any name yields a shader in this stub, created and cached on first request, unlike
        /// Unity, which returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name)
        {
            Shader shader;
            if (!found.TryGetValue(name, out shader))
            {
                shader = new Shader { name = name };
                found[name] = shader;
            }
            return shader;
        }
    }

    public class Material : Object
    {
        public Shader shader;
        public Vector2 mainTextureOffset;
        internal Renderer owner;
        private Dictionary<string, Color> colors = new Dictionary<string, Color>();
        private Dictionary<string, float> floats = new Dictionary<string, float>();
        private Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        public Material()
        {
        }

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            mainTextureOffset = source.mainTextureOffset;
            colors = new Dictionary<string, Color>(source.colors);
            floats = new Dictionary<string, float>(source.floats);
            textures = new Dictionary<string, Texture>(source.textures);
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get
            {
                Texture texture;
                return textures.TryGetValue("_MainTex", out texture) ? texture : null;
            }
            set { SetTexture("_MainTex", value); }
        }

        public void SetColor(string property, Color value)
        {
            colors[property] = value;
        }

        public Color GetColor(string property)
        {
            Color value;
            return colors.TryGetValue(property, out value) ? value : Color.white;
        }

        public void SetFloat(string property, float value)
        {
            floats[property] = value;
        }

        public void SetTexture(string property, Texture value)
        {
            textures[property] = value;
        }
    }

    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1
    }

    public class Texture : Object
    {
        public int width;
        public int height;
        public TextureWrapMode wrapMode;
    }

    public class Texture2D : Texture
    {
        private Color[] pixels = new Color[0];

        public Texture2D()
        {
        }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public void SetPixel(int x, int y, Color color)
        {
            pixels[y * width + x] = color;
        }

        /// <summary>
        /// Apply does nothing in this stub, unlike Unity, which uploads the set pixels to the GPU.
        /// </summary>
        public void Apply()
        {
        }
    }

    public class RenderTexture : Texture
    {
        public int depth;

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
        }
    }

    public class MovieTexture : Texture
    {
        public AudioClip audioClip;
        public float duration;
        private bool playing;
        private float started;

        public bool isPlaying
        {
            get { return playing && Time.time - started < duration; }
        }

        public void Play()
        {
            playing = true;
            started = Time.time;
        }

        public void Stop()
        {
            playing = false;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect = new Rect(0f, 0f, 100f, 100f);

        public Rect textureRect
        {
            get { return rect; }
        }

        /// <summary>
        /// The pivot argument is ignored in this stub, unlike Unity, which stores it as the
        /// sprite's pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, name = texture.name };
        }
    }

    public static class RenderSettings
    {
        private static Material skyboxMaterial;

        public static Color fogColor = Color.gray;
        public static Color ambientLight = Color.gray;

        public static Material skybox
        {
            get
            {
                if (skyboxMaterial == null)
                {
                    skyboxMaterial = new Material(Shader.Find("Skybox/Procedural")) { name = "Default-Skybox" };
                }
                return skyboxMaterial;
            }
            set { skyboxMaterial = value; }
        }
    }
}
