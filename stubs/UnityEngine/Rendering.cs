// Stand-in for the Unity engine (namespace UnityEngine): textures, materials, shaders, meshes and
// the draw calls. There is no graphics device here: everything keeps what is set on it and nothing
// is drawn. Texture2D.LoadImage reads a PNG's real width and height from its header, so the game's
// image code sees real sizes.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public sealed class Texture2D : Object
    {
        private int textureWidth;
        private int textureHeight;
        private Color[] pixels = null;

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            textureWidth = width;
            textureHeight = height;
            this.format = format;
        }

        public int width { get { return textureWidth; } }
        public int height { get { return textureHeight; } }
        public TextureFormat format { get; private set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; } = TextureWrapMode.Repeat;

        /// <summary>
        /// Takes the size from the PNG's IHDR chunk (bytes 16-23, big-endian). Data that is not a
        /// PNG leaves an 8x8 texture and returns false, as the engine does.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            pixels = null;
            byte[] signature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
            bool isPng = data != null && data.Length >= 24;
            for (int i = 0; isPng && i < signature.Length; i++)
                isPng = data[i] == signature[i];
            if (!isPng || data[12] != 'I' || data[13] != 'H' || data[14] != 'D' || data[15] != 'R')
            {
                textureWidth = 8;
                textureHeight = 8;
                return false;
            }
            textureWidth = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            textureHeight = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            format = TextureFormat.ARGB32;
            return true;
        }

        /// <summary>
        /// The pixels last set, or all clear ones when none were set (image pixels are not decoded).
        /// </summary>
        public Color[] GetPixels()
        {
            if (pixels == null)
                return new Color[textureWidth * textureHeight];
            return (Color[])pixels.Clone();
        }

        public void SetPixels(Color[] colors)
        {
            pixels = (Color[])colors.Clone();
        }

        /// <summary>
        /// Would upload the pixels to the graphics card; there is none.
        /// </summary>
        public void Apply()
        {
        }

        /// <summary>
        /// Would compress the texture on the graphics card; there is none.
        /// </summary>
        public void Compress(bool highQuality)
        {
        }
    }

    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> shadersByName = new Dictionary<string, Shader>();

        /// <summary>
        /// The game's sprite shaders are part of the build, so each name finds its one shader.
        /// </summary>
        public static Shader Find(string name)
        {
            Shader shader;
            if (!shadersByName.TryGetValue(name, out shader))
            {
                shader = new Shader();
                shadersByName[name] = shader;
            }
            return shader;
        }
    }

    public sealed class Material : Object
    {
        private readonly Shader shader;
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public Material(Shader shader)
        {
            this.shader = shader;
            color = Color.white;
            mainTextureScale = new Vector2(1f, 1f);
        }

        public Color color { get; set; }
        public Texture2D mainTexture { get; set; }
        public Vector2 mainTextureScale { get; set; }

        public void SetFloat(string propertyName, float value)
        {
            floats[propertyName] = value;
        }

        /// <summary>
        /// Would make this material current on the graphics card; there is none.
        /// </summary>
        public bool SetPass(int pass)
        {
            return true;
        }
    }

    public sealed class MaterialPropertyBlock
    {
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public void Clear()
        {
            floats.Clear();
            colors.Clear();
        }

        public void AddColor(string name, Color value)
        {
            colors[name] = value;
        }

        public void AddFloat(string name, float value)
        {
            floats[name] = value;
        }
    }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices { get; set; }
        public Vector2[] uv { get; set; }
        public int[] triangles { get; set; }
        public Color[] colors { get; set; }
        public Vector3[] normals { get; set; }

        public void Clear()
        {
            vertices = new Vector3[0];
            uv = new Vector2[0];
            triangles = new int[0];
            colors = new Color[0];
            normals = new Vector3[0];
        }

        /// <summary>
        /// Would reorder the mesh data for the graphics card; there is none.
        /// </summary>
        public void Optimize()
        {
        }

        /// <summary>
        /// Bounds are only used for culling by the engine's renderer, which draws nothing here.
        /// </summary>
        public void RecalculateBounds()
        {
        }
    }

    /// <summary>
    /// There is no screen to draw on: draw calls do nothing.
    /// </summary>
    public static class Graphics
    {
        public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera, int submeshIndex, MaterialPropertyBlock properties)
        {
        }

        public static void DrawMeshNow(Mesh mesh, Vector3 position, Quaternion rotation)
        {
        }

        public static void DrawMeshNow(Mesh mesh, Matrix4x4 matrix)
        {
        }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; }
    }

    /// <summary>
    /// The machine as it is; there is no graphics device (the engine's "Null Device").
    /// </summary>
    public static class SystemInfo
    {
        public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
        public static int processorCount { get { return Environment.ProcessorCount; } }
        public static string processorType { get { return RuntimeInformation.ProcessArchitecture.ToString(); } }
        public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
        public static int graphicsMemorySize { get { return 0; } }
        public static string graphicsDeviceName { get { return "Null Device"; } }
        public static string graphicsDeviceVendor { get { return ""; } }
        public static int graphicsDeviceID { get { return 0; } }
        public static int graphicsDeviceVendorID { get { return 0; } }
        public static string graphicsDeviceVersion { get { return "NULL 1.0 [1.0]"; } }
        public static int graphicsShaderLevel { get { return 0; } }
        public static int graphicsPixelFillrate { get { return -1; } }
        public static bool supportsShadows { get { return false; } }
        public static bool supportsRenderTextures { get { return false; } }
        public static bool supportsImageEffects { get { return false; } }
        public static bool supportsVertexPrograms { get { return false; } }
    }

    /// <summary>
    /// The engine's profiler is not attached, so samples are not recorded.
    /// </summary>
    public static class Profiler
    {
        public static void BeginSample(string name)
        {
        }

        public static void EndSample()
        {
        }
    }
}
