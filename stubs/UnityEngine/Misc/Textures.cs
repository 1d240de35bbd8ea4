// Stand-in for Unity's textures and sprites: sizes and formats only; no pixels are drawn, so a read
// gives transparent black and EncodeToPNG makes a real PNG of that.
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    /// <summary>
    /// Textures carry only width and height; EncodeToPNG writes the PNG signature and the IHDR,
    /// IDAT and IEND chunks, each closed by a CRC-32.
    /// </summary>
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Default = 7 }

    public class Texture : Object
    {
        protected Texture() { }
        public int width { get; set; }
        public int height { get; set; }
    }

    public class Texture2D : Texture
    {
        protected Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        /// <summary>
        /// Copies nothing, unlike Unity, which reads the active render target into the texture.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }

        // Rows of RGBA zeros, deflated, in the PNG chunks.
        public byte[] EncodeToPNG()
        {
            int w = Mathf.Max(width, 1), h = Mathf.Max(height, 1);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var ihdr = new MemoryStream();
            WriteInt(ihdr, w); WriteInt(ihdr, h);
            ihdr.Write(new byte[] { 8, 6, 0, 0, 0 });   // 8 bits, RGBA
            Chunk(png, "IHDR", ihdr.ToArray());
            var idat = new MemoryStream();
            using (var z = new ZLibStream(idat, CompressionLevel.Optimal, true))
            {
                byte[] row = new byte[1 + w * 4];   // filter byte 0, then the pixels
                for (int y = 0; y < h; y++) z.Write(row);
            }
            Chunk(png, "IDAT", idat.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void WriteInt(Stream s, int v) { s.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }); }

        static void Chunk(Stream s, string type, byte[] data)
        {
            WriteInt(s, data.Length);
            byte[] body = new byte[4 + data.Length];
            for (int i = 0; i < 4; i++) body[i] = (byte)type[i];
            data.CopyTo(body, 4);
            s.Write(body);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            WriteInt(s, (int)~crc);
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        public int depth;
        public RenderTextureFormat format;

        protected RenderTexture() { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format = RenderTextureFormat.Default)
        {
            this.width = width; this.height = height; this.depth = depth; this.format = format;
        }
    }

    public class Sprite : Object
    {
        protected Sprite() { }
    }
}
