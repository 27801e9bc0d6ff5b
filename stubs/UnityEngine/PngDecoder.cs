// Part of the Unity engine stand-in: reads the pixels of a PNG (8-bit RGBA, RGB, grey or grey+alpha, not interlaced), so a
// texture loaded with LoadImage has its real pixels (the rows flipped to Unity's bottom-up order). Other images keep blank pixels.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    internal static class PngDecoder
    {
        /// <summary>The pixels of a w x h PNG, or null when the image is not a PNG this reader takes.</summary>
        internal static Color[] Decode(byte[] d, int w, int h)
        {
            if (d == null || d.Length < 33 || d[0] != 0x89 || d[1] != 'P' || d[24] != 8 || d[28] != 0) return null;
            int colorType = d[25];
            int channels = colorType == 6 ? 4 : colorType == 2 ? 3 : colorType == 4 ? 2 : colorType == 0 ? 1 : 0;
            if (channels == 0) return null;
            var idat = new MemoryStream();
            for (int i = 8; i + 8 <= d.Length;)
            {
                int len = (d[i] << 24) | (d[i + 1] << 16) | (d[i + 2] << 8) | d[i + 3];
                string type = System.Text.Encoding.ASCII.GetString(d, i + 4, 4);
                if (type == "IDAT") idat.Write(d, i + 8, len);
                i += 12 + len;
            }
            if (idat.Length < 2) return null;
            int stride = w * channels;
            var raw = new byte[(stride + 1) * h];
            try
            {
                using (var z = new DeflateStream(new MemoryStream(idat.ToArray(), 2, (int)idat.Length - 2), CompressionMode.Decompress))
                {
                    int read = 0, n;
                    while (read < raw.Length && (n = z.Read(raw, read, raw.Length - read)) > 0) read += n;
                    if (read < raw.Length) return null;
                }
            }
            catch (InvalidDataException) { return null; }
            var px = new Color[w * h];
            var prev = new byte[stride];
            var cur = new byte[stride];
            for (int r = 0; r < h; r++)
            {
                int f = raw[r * (stride + 1)];
                for (int x = 0; x < stride; x++)
                {
                    int a = x >= channels ? cur[x - channels] : 0, b = prev[x], c = x >= channels ? prev[x - channels] : 0;
                    int v = raw[r * (stride + 1) + 1 + x];
                    switch (f)
                    {
                        case 1: v += a; break;
                        case 2: v += b; break;
                        case 3: v += (a + b) / 2; break;
                        case 4:
                            int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
                            v += pa <= pb && pa <= pc ? a : pb <= pc ? b : c; break;
                    }
                    cur[x] = (byte)v;
                }
                int y = h - 1 - r;
                for (int x = 0; x < w; x++)
                {
                    int o = x * channels;
                    byte cr = cur[o], cg = channels >= 3 ? cur[o + 1] : cur[o], cb = channels >= 3 ? cur[o + 2] : cur[o];
                    byte ca = channels == 4 ? cur[o + 3] : channels == 2 ? cur[o + 1] : (byte)255;
                    px[y * w + x] = new Color32(cr, cg, cb, ca);
                }
                var t = prev; prev = cur; cur = t;
            }
            return px;
        }
    }
}
