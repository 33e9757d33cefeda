// Stand-in for UnityEngine.Texture2D: an image kept as floats in memory (row 0 at the bottom, as
// in Unity), read from and written to PNG through BigGustave.
using System;
using BigGustave;

namespace UnityEngine
{
    public class Texture2D : Texture
    {
        // Row by row from the bottom row up.
        private Color[] pixels;

        // Every pixel starts clear (transparent black).
        public Texture2D(int width, int height)
        {
            Resize(width, height);
        }

        // Coordinates outside the texture read the nearest edge pixel.
        public Color GetPixel(int x, int y)
        {
            x = Math.Clamp(x, 0, width - 1);
            y = Math.Clamp(y, 0, height - 1);
            return pixels[y * width + x];
        }

        // Coordinates outside the texture are ignored.
        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || x >= width || y < 0 || y >= height)
            {
                return;
            }
            pixels[y * width + x] = color;
        }

        // There is no GPU to upload to, so the pixels are already final.
        public void Apply()
        {
        }

        // Replaces the texture with the PNG, taking its size; false if the data is not a PNG.
        public bool LoadImage(byte[] data)
        {
            if (data == null)
            {
                return false;
            }
            Png png;
            try
            {
                png = Png.Open(data);
            }
            catch (Exception)
            {
                // BigGustave reports bad data with several exception types; any of them means
                // "not an image", which Unity answers with false.
                return false;
            }

            Resize(png.Width, png.Height);
            for (int row = 0; row < height; row++)
            {
                // PNG rows run from the top, texture rows from the bottom.
                int y = height - 1 - row;
                for (int x = 0; x < width; x++)
                {
                    Pixel p = png.GetPixel(x, row);
                    pixels[y * width + x] = new Color(p.R / 255f, p.G / 255f, p.B / 255f, p.A / 255f);
                }
            }
            return true;
        }

        // An RGBA PNG of the pixels, each channel clamped to 0..1 and rounded to 8 bits.
        public byte[] EncodeToPNG()
        {
            PngBuilder builder = PngBuilder.Create(width, height, true);
            for (int y = 0; y < height; y++)
            {
                int row = height - 1 - y;
                for (int x = 0; x < width; x++)
                {
                    Color c = pixels[y * width + x];
                    Pixel p = new Pixel(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a), false);
                    builder.SetPixel(p, x, row);
                }
            }
            return builder.Save();
        }

        private void Resize(int newWidth, int newHeight)
        {
            width = newWidth;
            height = newHeight;
            pixels = new Color[newWidth * newHeight];
        }

        private static byte ToByte(float channel)
        {
            return (byte)MathF.Round(Mathf.Clamp01(channel) * 255f);
        }
    }
}
