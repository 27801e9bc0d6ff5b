/*
 * Decodes BMP bytes into a Texture2D. ParseBmp reads the width, height, bit depth and compression
 * from fixed header offsets and checks the size against the data length. It then converts pixels
 * by bit depth into a Color array that fills the texture. Pixel reads start at byte 54, after a
 * 14-byte file header and a 40-byte info header. File rows run bottom-up, and SetPixels also
 * starts at the bottom row, so file row j becomes texture row j.
 */
using UnityEngine;

namespace PanoramaFactory
{
    public class BitMap
    {
        private int _width;
        private int _height;
        private int _type;
        private int _bicompression;
        public BitMap(){}

        public int Width
        {
            get { return _width; }
        }
        public int Height
        {
            get { return _height; }
        }
        public int Type
        {
            get { return _type; }
            set { _type = value; }
        }
        public int BiCompression
        {
            get { return _bicompression; }
            set { _bicompression = value; }
        }


        /// <summary>
        /// Assembles four little-endian bytes as ba + bb·256 + bc·65536 + bd·16777216; for example,
        /// bytes 0x20, 0x03, 0, 0 give 32 + 768 = 800. A bd of 128 or more wraps the int sum
        /// negative, which ValidateDimensions then rejects.
        /// </summary>
        public int ParseBmpWidthNHeight(byte ba, byte bb, byte bc, byte bd)
        {

            byte i;
            int a, b, c;
            i = ba;
            a = bb * 256;
            b = bc * (int)Mathf.Pow(256, 2);
            c = bd * (int)Mathf.Pow(256, 3);
            return (int)i + a + b + c;
        }

        public Texture2D ParseBmp(byte[] lbytes)
        {
            if (lbytes == null || lbytes.Length < 54)
            {
                throw new System.ArgumentException("BMP data is shorter than its header.");
            }
            _width = ParseBmpWidthNHeight(lbytes[18], lbytes[19], lbytes[20], lbytes[21]);
            _height = ParseBmpWidthNHeight(lbytes[22], lbytes[23], lbytes[24], lbytes[25]);
            // Only the low byte of each field is read: bits per pixel at 28 and compression at 30.
            Type = lbytes[28];
            BiCompression = lbytes[30];
            ValidateDimensions(lbytes.Length);
            Texture2D t2D = new Texture2D(Width, Height);
            Color[] colors = ParseBmp(ref lbytes);
            t2D.SetPixels(colors);
            t2D.Apply();

            return t2D;
        }

        private void ValidateDimensions(int length)
        {
            // The long product catches pixel counts too large for an int array length.
            if (_width <= 0 || _height <= 0 || (long)_width * _height > int.MaxValue)
            {
                throw new System.ArgumentException("BMP size is invalid.");
            }
            // Row bytes are rounded up to a multiple of 4: width 5 at 24 bits gives (120 + 31) /
            // 32 · 4 = 16. A Type of 0 is counted as 1 bit.
            long stride = ((long)_width * System.Math.Max(_type, 1) + 31) / 32 * 4;
            if (stride * _height > length - 54)
            {
                throw new System.ArgumentException("BMP pixel data is shorter than its size.");
            }
        }

        public Color[] ParseBmp(ref byte[] bytes)
        {
            // For a Type value not listed below, the array comes back as allocated, with every
            // Color zero.
            Color[] colors = new Color[this._width * this._height];
            if (Type == 4)
            {
                colors = Parse4Bmp(bytes, colors);
            }
            else if (Type == 8)
            {
                colors = Parse8Bmp(bytes, colors);
            }
            else if (Type == 16)
            {
                colors = Parse16Bmp(bytes, colors);
            }
            else if (Type == 24)
            {
                colors = Parse24Bmp(bytes, colors);
            }
            else if (Type == 32)
            {
                colors = Parse32Bmp(bytes, colors);
            }
            return colors;
        }

        public Color[] Parse4Bmp(byte[] bytes, Color[] colors)
        {
            return colors;
        }

        public Color[] Parse8Bmp(byte[] bytes, Color[] colors)
        {
            return colors;
        }


        public Color[] Parse16Bmp(byte[] bytes, Color[] colors)
        {
            int temp = _width;
            int rowPadding = _width % 2;//补齐
            int r, g, b;

            // Compression 0 is decoded as 5-5-5 and 3 as 5-6-5; with any other value the colors
            // stay unset.
            if (_bicompression == 0)
            {
                //555RGB
                for (int i = 0; i < _width; ++i)
                {
                    for (int j = 0; j < _height; ++j)
                    {
                        int pixelIndex = j * _width + i;
                        // Offsets 55 and 54 are the high and low bytes of each pixel after the
                        // header; widths with width % 2 not 0 skip 2 bytes of padding per row.
                        r = bytes[pixelIndex * 2 + 55 + rowPadding * 2 * j] << 1;
                        // The high byte is 0RRRRRGG, so shifting left 1 then right 3 keeps RRRRR.
                        // Each 5-bit channel is divided by 32, so full intensity 31 gives about
                        // 0.97.
                        r = r >> 3;
                        g = ((bytes[pixelIndex * 2 + 55 + rowPadding * 2 * j] << 6) & 0xFF) >> 3;
                        // Green's top two bits come from the high byte's low bits, moved to bits 3
                        // and 4. Its low three bits come from the low byte's top bits.
                        g = g + (bytes[pixelIndex * 2 + 54 + rowPadding * 2 * j] >> 5);
                        b = (bytes[pixelIndex * 2 + 54 + rowPadding * 2 * j]) & 0x1F;

                        Color c = new Color((float)r / 32, (float)g / 32, (float)b / 32);
                        colors[pixelIndex] = c;
                    }

                }
            }
            else if (_bicompression == 3)
            {
                //565RGB
                for (int i = 0; i < _width; ++i)
                {
                    for (int j = 0; j < _height; ++j)
                    {
                        int pixelIndex = j * _width + i;
                        // Here the reads start at index 54, right after the header, and skip the
                        // same row padding.
                        r = (bytes[pixelIndex * 2 + 55 + rowPadding * 2 * j]) >> 3;
                        // The high byte is RRRRRGGG and the low byte GGGBBBBB. The high byte's low
                        // three bits become green bits 3 to 5 and the low byte's top three bits
                        // become bits 0 to 2, giving a 6-bit value divided by 63.
                        g = ((bytes[pixelIndex * 2 + 55 + rowPadding * 2 * j] << 3) & 0x3F) + (bytes[pixelIndex * 2 + 54 + rowPadding * 2 * j] >> 5);
                        b = (bytes[pixelIndex * 2 + 54 + rowPadding * 2 * j]) & 0x1F;
                        Color c = new Color((float)r / 32, (float)g / 63, (float)b / 32);
                        colors[pixelIndex] = c;
                    }
                }
            }
            return colors;
        }

        //rgb
        public Color[] Parse24Bmp(byte[] bytes, Color[] colors)
        {
            float r, g, b;
            // This is the row padding: a row of 3·width bytes needs width % 4 extra bytes to reach
            // a multiple of 4. For example, width 5 gives 15 bytes plus 1.
            int width = _width % 4;
            for (int i = 0; i < _width; ++i)
            {
                for (int j = 0; j < _height; ++j)
                {
                    int pixelIndex = j * _width + i;
                    // Bytes are stored as B, G, R, so red sits at +2 from the pixel start.
                    r = bytes[(j * _width + i) * 3 + 56+width*j];
                    g = bytes[(j * _width + i) * 3 + 55+width*j];
                    b = bytes[(j * _width + i) * 3 + 54+width*j];
                    Color c = new Color(r / 255, g / 255, b / 255);
                    colors[pixelIndex] = c;
                }
            }
            return colors;
        }

        public Color[] Parse32Bmp(byte[] bytes, Color[] colors)
        {
            int len = bytes.Length;
            // The loop steps 4 bytes per pixel and stops at the end of the data or when colors is
            // full. 32-bit rows need no padding.
            for (int i =54; i < len-3 && (i-54) / 4 < colors.Length; i+=4)
            {
                float r = bytes[i + 2] / 255.0f;//R
                float g = bytes[i + 1] / 255.0f;//G
                float b = bytes[i + 0] / 255.0f;//B
                float a = bytes[i + 3] / 255.0f;//A
                Color c = new Color(r, g, b, a);
                colors[(i-54) / 4] = c;
            }
            return colors;
        }
    }
}
