// Stand-in for Unity's textures and sprites: RGBA pixel buffers (row 0 at the bottom, as in Unity), real JPEG/PNG decoding and PNG encoding.
using System;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    public enum TextureFormat
    {
        Alpha8 = 1,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5,
    }

    public class Texture : Object
    {
        internal int w, h;
        internal byte[] pixels = Array.Empty<byte>();

        public int width => w;
        public int height => h;

        internal void Allocate(int width, int height)
        {
            w = Math.Max(width, 0);
            h = Math.Max(height, 0);
            pixels = new byte[w * h * 4];
        }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            Allocate(width, height);
        }

        /// <summary>
        /// Format and mip flag are ignored, so pixels are always four bytes each, unlike Unity,
        /// which stores the given format.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height)
        {
        }

        // Replaces size and pixels with the decoded JPEG or PNG; false (texture unchanged) if the bytes are no image.
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                return false;
            }
            ImageResult img;
            try
            {
                img = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            }
            catch (Exception)
            {
                return false;
            }
            Allocate(img.Width, img.Height);
            FlipRows(img.Data, pixels, w, h);
            return true;
        }

        // Copies a block of RenderTexture.active (black where there is none) into this texture at (destX, destY).
        public void ReadPixels(Rect source, int destX, int destY)
        {
            var src = RenderTexture.active;
            int sx = (int)source.x, sy = (int)source.y;
            for (int y = 0; y < (int)source.height; y++)
            {
                for (int x = 0; x < (int)source.width; x++)
                {
                    int tx = destX + x, ty = destY + y, px = sx + x, py = sy + y;
                    if (tx < 0 || ty < 0 || tx >= w || ty >= h)
                    {
                        continue;
                    }
                    int d = (ty * w + tx) * 4;
                    if (src != null && px >= 0 && py >= 0 && px < src.w && py < src.h)
                    {
                        Buffer.BlockCopy(src.pixels, (py * src.w + px) * 4, pixels, d, 4);
                    }
                    else
                    {
                        pixels[d] = pixels[d + 1] = pixels[d + 2] = 0;
                        pixels[d + 3] = 255;
                    }
                }
            }
        }

        /// <summary>
        /// Empty here, so pixel changes take effect at once, whereas Unity needs Apply to upload
        /// them to the GPU.
        /// </summary>
        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false)
        {
        }

        public byte[] EncodeToPNG()
        {
            var top = new byte[pixels.Length];
            FlipRows(pixels, top, w, h);
            using var ms = new MemoryStream();
            new ImageWriter().WritePng(top, w, h, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
            return ms.ToArray();
        }

        // Image files store the top row first; Unity textures the bottom row first.
        private static void FlipRows(byte[] from, byte[] to, int width, int height)
        {
            int stride = width * 4;
            for (int y = 0; y < height; y++)
            {
                Buffer.BlockCopy(from, y * stride, to, (height - 1 - y) * stride, stride);
            }
        }
    }

    public class RenderTexture : Texture
    {
        static RenderTexture()
        {
            Engine.Resetting += () => active = null;
        }

        public static RenderTexture active { get; set; }

        public RenderTexture(int width, int height, int depth)
        {
            Allocate(width, height);
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        private Sprite()
        {
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // Rect and pivot are ignored, so the sprite simply holds the whole texture, unlike
            // Unity.
            return new Sprite { texture = texture, name = texture != null ? texture.name : "" };
        }
    }
}
