// Stand-in for Unity's texture, sprite and other art assets (engine not available here).
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureFormat
    {
        Alpha8 = 1,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        Color[] pixels;

        public Texture2D() : this(2, 2) { }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        /// <summary>
        /// The mipChain argument is ignored and no mip levels exist here, whereas Unity allocates a
        /// mipmap chain when it is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            format = textureFormat;
            Resize(width, height);
        }

        public TextureFormat format { get; private set; }

        void Resize(int w, int h)
        {
            width = w;
            height = h;
            pixels = new Color[w * h];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height)
                pixels[y * width + x] = color;
        }

        public Color GetPixel(int x, int y)
        {
            if (pixels.Length == 0)
                return Color.clear;
            return pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
        }

        // Uploads to the GPU in Unity; pixels are kept on this side only.
        public void Apply() { }

        // Reads from the active render target in Unity; nothing is rendered here, so pixels stay as they are.
        public void ReadPixels(Rect source, int destX, int destY) { }

        // Takes the size from a PNG header; the pixels are not decoded.
        public bool LoadImage(byte[] data)
        {
            // Only PNG data is accepted here: JPEG bytes, which Unity's LoadImage also decodes,
            // return false, and after a PNG every pixel keeps its default value because the image
            // data is never unpacked.
            if (data == null || data.Length < 24 || data[0] != 0x89 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G')
                return false;
            Resize(BigEndian(data, 16, 4), BigEndian(data, 20, 4));
            return true;
        }

        static int BigEndian(byte[] d, int at, int n)
        {
            int v = 0;
            for (int i = 0; i < n; i++)
                v = (v << 8) | d[at + i];
            return v;
        }

        // No JPEG encoder here: both give a PNG of the pixels.
        public byte[] EncodeToJPG() => EncodeToPNG();

        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
            {
                for (int y = height - 1; y >= 0; y--)
                {
                    z.WriteByte(0);
                    for (int x = 0; x < width; x++)
                    {
                        Color32 c = pixels[y * width + x];
                        z.Write(new[] { c.r, c.g, c.b, c.a });
                    }
                }
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
            var ihdr = new byte[13];
            PutInt(ihdr, 0, width);
            PutInt(ihdr, 4, height);
            ihdr[8] = 8;
            ihdr[9] = 6;
            WriteChunk(png, "IHDR", ihdr);
            WriteChunk(png, "IDAT", raw.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void PutInt(byte[] b, int at, int v)
        {
            b[at] = (byte)(v >> 24);
            b[at + 1] = (byte)(v >> 16);
            b[at + 2] = (byte)(v >> 8);
            b[at + 3] = (byte)v;
        }

        static void WriteChunk(Stream s, string type, byte[] data)
        {
            var b = new byte[data.Length + 12];
            PutInt(b, 0, data.Length);
            for (int i = 0; i < 4; i++)
                b[4 + i] = (byte)type[i];
            data.CopyTo(b, 8);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < b.Length - 4; i++)
            {
                crc ^= b[i];
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            PutInt(b, b.Length - 4, (int)~crc);
            s.Write(b);
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }

        public RenderTexture() : this(256, 256, 0) { }

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
        }

        public int depth { get; set; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height) };
    }

    public class Font : Object
    {
    }

    public class Material : Object
    {
        public Color color { get; set; } = Color.white;
    }

    public class AudioClip : Object
    {
    }
}

namespace UnityEngine.Sprites
{
    public static class DataUtility
    {
        // Sprites are never packed into atlases here: the whole texture.
        public static Vector4 GetOuterUV(Sprite sprite) => new Vector4(0, 0, 1, 1);
    }
}
