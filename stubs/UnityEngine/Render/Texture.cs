// Stand-in for UnityEngine's Texture, Texture2D, RenderTexture, Sprite and their enums: textures keep their size, settings and
// pixels in memory; nothing is uploaded or drawn.
using System;

namespace UnityEngine
{
    public enum TextureFormat
    {
        Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, R16 = 9, DXT1 = 10, DXT5 = 12, RGBA4444 = 13,
        BGRA32 = 14, RHalf = 15, RGHalf = 16, RGBAHalf = 17, RFloat = 18, RGFloat = 19, RGBAFloat = 20, PVRTC_RGB2 = 30,
        PVRTC_RGBA2 = 31, PVRTC_RGB4 = 32, PVRTC_RGBA4 = 33, ETC_RGB4 = 34, ETC2_RGB = 45, ETC2_RGBA8 = 47
    }
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Shadowmap = 3, RGB565 = 4, ARGB4444 = 5, ARGB1555 = 6, Default = 7, ARGBFloat = 11, RFloat = 14, R8 = 16 }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1, Mirror = 2, MirrorOnce = 3 }
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }

    public class Texture : Object
    {
        internal int m_Width, m_Height;
        public virtual int width { get { return m_Width; } set { m_Width = value; } }
        public virtual int height { get { return m_Height; } set { m_Height = value; } }
        public TextureWrapMode wrapMode { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public int anisoLevel { get; set; } = 1;

        // Pixels, bottom row first; shared arrays are copied before the first write (a shallow Instantiate copy shares them).
        internal Color32[] m_Pixels;
        internal object m_PixelOwner;
        internal Color32[] Pixels()
        {
            if (m_Pixels == null || m_Pixels.Length != m_Width * m_Height) { m_Pixels = new Color32[Math.Max(0, m_Width * m_Height)]; m_PixelOwner = this; }
            return m_Pixels;
        }
        internal Color32[] WritablePixels()
        {
            var p = Pixels();
            if (!ReferenceEquals(m_PixelOwner, this)) { m_Pixels = p = (Color32[])p.Clone(); m_PixelOwner = this; }
            return p;
        }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true, false) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height, textureFormat, mipChain, false) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
        {
            m_Width = width; m_Height = height; format = textureFormat; mipmapCount = mipChain ? 1 + (int)Math.Log(Math.Max(1, Math.Max(width, height)), 2) : 1;
        }
        public TextureFormat format { get; private set; }
        public int mipmapCount { get; private set; }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= m_Width || y >= m_Height) return;
            WritablePixels()[y * m_Width + x] = color;
        }
        public Color32[] GetPixels32() { return (Color32[])Pixels().Clone(); }
        public void SetPixels32(Color32[] colors)
        {
            if (colors.Length != m_Width * m_Height) throw new ArgumentException("Array size must be at least width*height");
            m_Pixels = (Color32[])colors.Clone(); m_PixelOwner = this;
        }
        /// <summary>
        /// Does nothing, so no mip levels are ever filled even though mipmapCount reports them.
        /// </summary>
        public void Apply() { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable = false) { }

        int BytesPerPixel { get { return format == TextureFormat.Alpha8 ? 1 : format == TextureFormat.RGB24 ? 3 : 4; } }
        public void LoadRawTextureData(byte[] data)
        {
            int bpp = BytesPerPixel, n = m_Width * m_Height;
            if (data == null || data.Length < n * bpp) throw new ArgumentException("LoadRawTextureData: not enough data provided (will result in overread).");
            var p = new Color32[n];
            for (int i = 0; i < n; i++)
            {
                int o = i * bpp;
                switch (format)
                {
                    case TextureFormat.Alpha8: p[i] = new Color32(255, 255, 255, data[o]); break;
                    case TextureFormat.RGB24: p[i] = new Color32(data[o], data[o + 1], data[o + 2], 255); break;
                    case TextureFormat.ARGB32: p[i] = new Color32(data[o + 1], data[o + 2], data[o + 3], data[o]); break;
                    case TextureFormat.BGRA32: p[i] = new Color32(data[o + 2], data[o + 1], data[o], data[o + 3]); break;
                    // Every format not named above, including RGB565, ARGB4444, the half and float
                    // formats and all compressed ones, is read as four bytes of RGBA per pixel,
                    // whereas Unity decodes the data by its real format.
                    default: p[i] = new Color32(data[o], data[o + 1], data[o + 2], data[o + 3]); break;
                }
            }
            m_Pixels = p; m_PixelOwner = this;
        }
        /// Copies a block of the active RenderTexture into this texture at (destX, destY).
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            RenderTexture rt = RenderTexture.active;
            for (int j = 0; j < (int)source.height; j++)
                for (int i = 0; i < (int)source.width; i++)
                {
                    int sx = (int)source.x + i, sy = (int)source.y + j;
                    // With no active RenderTexture, or past its width or height, the pixel read is
                    // transparent black, whereas Unity reads from the screen when no RenderTexture
                    // is active.
                    Color32 c = rt != null && sx < rt.width && sy < rt.height ? rt.Pixels()[sy * rt.width + sx] : new Color32(0, 0, 0, 0);
                    SetPixel(destX + i, destY + j, c);
                }
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            m_Width = width; m_Height = height; this.depth = depth; this.format = format;
        }
        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        bool m_Created;
        public bool Create() { m_Created = true; return true; }
        public bool IsCreated() { return m_Created; }
        public void Release() { m_Created = false; m_Pixels = null; }
        public void DiscardContents() { m_Pixels = null; }
        internal void Fill(Color c)
        {
            Color32 v = c; var p = WritablePixels();
            for (int i = 0; i < p.Length; i++) p[i] = v;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }
        /// pivot is given relative to the rect (0..1), as Unity's Create takes it; the property is in pixels.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "" };
        }
    }
}
