// Stand-in for UnityEngine's Texture and Texture2D (engine not available here): sizes and a pixel array; LoadImage reads the size from a PNG header.
namespace UnityEngine
{
    public enum TextureFormat { ARGB32 = 5 }

    public enum FilterMode { Bilinear = 1 }

    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public int anisoLevel { get; set; } = 1;
    }

    public class Texture2D : Texture
    {
        Color[] pixels;

        internal Texture2D() : this(64, 64) { }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

        Color[] Pixels => pixels ??= new Color[width * height];

        public Color[] GetPixels() => (Color[])Pixels.Clone();

        public void SetPixels(Color[] colors) { pixels = (Color[])colors.Clone(); }

        public void SetPixel(int x, int y, Color color) { Pixels[y * width + x] = color; }

        public void Apply() { }

        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }

        /// <summary>
        /// Unity's LoadImage also takes JPEG and decodes the pixels; this accepts PNG only and
        /// leaves the pixels blank.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            if (!ImageSize(data, out int w, out int h))
                return false;
            width = w;
            height = h;
            pixels = null;
            return true;
        }

        static int BigEndian(byte[] d, int at, int count)
        {
            int v = 0;
            for (int i = 0; i < count; i++)
                v = v << 8 | d[at + i];
            return v;
        }

        static bool ImageSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d == null || d.Length < 24)
                return false;
            if (d[0] != 0x89 || d[1] != 'P' || d[2] != 'N' || d[3] != 'G')
                return false;
            w = BigEndian(d, 16, 4);
            h = BigEndian(d, 20, 4);
            return true;
        }
    }
}
