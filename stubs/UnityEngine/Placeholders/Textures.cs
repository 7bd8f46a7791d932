// Stand-in for Unity's textures: sizes and pixels are kept in memory; nothing is uploaded or drawn.
using System;

namespace UnityEngine
{
    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1,
    }

    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1,
    }

    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5,
    }

    public enum RenderTextureFormat
    {
        ARGB32 = 0,
        ARGBHalf = 2,
    }

    public enum RenderTextureReadWrite
    {
        Default = 0,
    }

    public class Texture : Object
    {
        protected int m_Width;
        protected int m_Height;

        public int width => m_Width;

        public int height => m_Height;

        public TextureWrapMode wrapMode { get; set; }

        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
    }

    public class Texture2D : Texture
    {
        private readonly TextureFormat m_Format;
        private Color32[] m_Pixels;

        public Texture2D(int width, int height)
            : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        /// <summary>
        /// mipChain is ignored: only one level of pixels is kept, whereas Unity builds mip levels
        /// when it is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            m_Format = textureFormat;
            Resize(width, height);
        }

        internal void Resize(int width, int height)
        {
            m_Width = width;
            m_Height = height;
            m_Pixels = new Color32[width * height];
        }

        /// <summary>
        /// A coordinate outside the texture is dropped here, while Unity clamps or repeats it
        /// according to wrapMode.
        /// </summary>
        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && x < m_Width && y >= 0 && y < m_Height)
            {
                m_Pixels[y * m_Width + x] = color;
            }
        }

        public void SetPixels(Color[] colors)
        {
            if (colors.Length < m_Pixels.Length)
            {
                throw new ArgumentException("Texture2D.SetPixels: size of data to be filled was larger than array provided");
            }
            for (int i = 0; i < m_Pixels.Length; i++)
            {
                m_Pixels[i] = colors[i];
            }
        }

        public void SetPixels32(Color32[] colors)
        {
            if (colors.Length < m_Pixels.Length)
            {
                throw new ArgumentException("Texture2D.SetPixels32: size of data to be filled was larger than array provided");
            }
            Array.Copy(colors, m_Pixels, m_Pixels.Length);
        }

        // The block is read row by row from its lower left corner.
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            if (x < 0 || y < 0 || blockWidth < 0 || blockHeight < 0 || x + blockWidth > m_Width || y + blockHeight > m_Height)
            {
                throw new ArgumentException("Texture2D.GetPixels: the block is outside the texture");
            }
            Color[] block = new Color[blockWidth * blockHeight];
            for (int row = 0; row < blockHeight; row++)
            {
                for (int column = 0; column < blockWidth; column++)
                {
                    block[row * blockWidth + column] = m_Pixels[(y + row) * m_Width + x + column];
                }
            }
            return block;
        }

        // Raw data in the texture's own format (RGB24, RGBA32 or ARGB32), row by row from the bottom.
        public void LoadRawTextureData(byte[] data)
        {
            int bytesPerPixel = m_Format == TextureFormat.RGB24 ? 3 : 4;
            if (data.Length < m_Pixels.Length * bytesPerPixel)
            {
                throw new ArgumentException("LoadRawTextureData: not enough data provided (will result in overread).");
            }
            for (int i = 0; i < m_Pixels.Length; i++)
            {
                int o = i * bytesPerPixel;
                switch (m_Format)
                {
                    case TextureFormat.RGB24:
                        m_Pixels[i] = new Color32(data[o], data[o + 1], data[o + 2], 255);
                        break;
                    case TextureFormat.ARGB32:
                        m_Pixels[i] = new Color32(data[o + 1], data[o + 2], data[o + 3], data[o]);
                        break;
                    default:
                        m_Pixels[i] = new Color32(data[o], data[o + 1], data[o + 2], data[o + 3]);
                        break;
                }
            }
        }

        // Nothing to upload: the pixels are already where they are read from.
        public void Apply()
        {
        }

        // Copies from RenderTexture.active, into which nothing is ever drawn: no pixel changes.
        public void ReadPixels(Rect source, int destX, int destY)
        {
        }
    }

    public class RenderTexture : Texture
    {
        /// <summary>
        /// Depth is ignored and nothing is allocated, so the size is the only state this render
        /// texture has.
        /// </summary>
        public RenderTexture(int width, int height, int depth)
        {
            m_Width = width;
            m_Height = height;
        }

        /// <summary>
        /// The format argument is discarded here, while Unity keeps it as the texture's format.
        /// </summary>
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
            : this(width, height, depth)
        {
        }

        /// <summary>
        /// Always reports success without creating anything, while Unity creates the GPU resource
        /// here and can fail.
        /// </summary>
        public bool Create()
        {
            return true;
        }

        // The render texture that ReadPixels reads from.
        public static RenderTexture active { get; set; }
    }

    public static class ImageConversion
    {
        // The image is not decoded: a PNG or JPEG gives a blank texture of the image's size; other data gives false.
        public static bool LoadImage(this Texture2D tex, byte[] data)
        {
            if (TryReadPngSize(data, out int width, out int height) || TryReadJpegSize(data, out width, out height))
            {
                tex.Resize(width, height);
                return true;
            }
            return false;
        }

        private static bool TryReadPngSize(byte[] data, out int width, out int height)
        {
            width = 0;
            height = 0;
            byte[] signature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
            if (data == null || data.Length < 24)
            {
                return false;
            }
            for (int i = 0; i < signature.Length; i++)
            {
                if (data[i] != signature[i])
                {
                    return false;
                }
            }
            width = ReadBigEndian(data, 16, 4);
            height = ReadBigEndian(data, 20, 4);
            return width > 0 && height > 0;
        }

        // Walks the JPEG segments up to the first start-of-frame marker, which holds the size.
        private static bool TryReadJpegSize(byte[] data, out int width, out int height)
        {
            width = 0;
            height = 0;
            if (data == null || data.Length < 4 || data[0] != 0xFF || data[1] != 0xD8)
            {
                return false;
            }
            int offset = 2;
            while (offset + 9 < data.Length && data[offset] == 0xFF)
            {
                byte marker = data[offset + 1];
                int length = ReadBigEndian(data, offset + 2, 2);
                bool startOfFrame = marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC;
                if (startOfFrame)
                {
                    height = ReadBigEndian(data, offset + 5, 2);
                    width = ReadBigEndian(data, offset + 7, 2);
                    return width > 0 && height > 0;
                }
                offset += 2 + length;
            }
            return false;
        }

        private static int ReadBigEndian(byte[] data, int offset, int count)
        {
            int value = 0;
            for (int i = 0; i < count; i++)
            {
                value = (value << 8) | data[offset + i];
            }
            return value;
        }
    }
}
