/*
 * Decodes uncompressed 24- or 32-bit TGA images into a Texture2D from a file path, a byte array or
 * a stream. The path and byte-array overloads wrap their input in a stream and defer to the stream
 * overload.
 */
using System;
using System.IO;
using UnityEngine;

namespace GarreLor
{
    internal static class TGALoader {
        static public Texture2D LoadTGA(String fileName) {
            using (var imageFile = File.OpenRead(fileName)) {
                return LoadTGA(imageFile);
            }
        }

        public static System.IO.Stream BytesToStream(byte[] bytes)
        {
            return new MemoryStream(bytes);
        }
        static public Texture2D LoadTGA( byte[] bytes )
        {
            System.IO.Stream tgaStream = BytesToStream(bytes);

            return LoadTGA(tgaStream);
        }

        static public Texture2D LoadTGA(System.IO.Stream TGAStream) {

            // Disposing the reader also closes the stream, including the MemoryStream made by the
            // byte-array overload.
            using(var r = new System.IO.BinaryReader(TGAStream)) {
                // Width and height are 16-bit little-endian values at offsets 12 and 14, and the
                // depth is one byte at 16. The descriptor byte at 17 is skipped, so pixels start
                // at 18, which matches only a header with no image ID and no color map.
                r.BaseStream.Seek( 12, SeekOrigin.Begin );
                
                short width = r.ReadInt16();
                short height = r.ReadInt16();
                int bitDepth = r.ReadByte();

                r.BaseStream.Seek( 1, SeekOrigin.Current );
                
                Texture2D tex = new Texture2D(width, height);
                Color32[] pulleys = new Color32[width * height];

                // Each pixel takes depth/8 bytes: a 4x2 image at 32 bits reads 8 pixels of 4
                // bytes, 32 bytes in all. Any other depth throws.
                if( bitDepth == 32 ) {
                    for(int i = 0; i < width * height; i++) {
                        byte red = r.ReadByte();
                        byte green = r.ReadByte();
                        byte blue = r.ReadByte();
                        byte alpha = r.ReadByte();

                        // The file stores each pixel as blue, green, red, so the third byte read
                        // is passed as the Color32 red component and the first as blue.
                        pulleys[i] = new Color32(blue, green, red, alpha); 
                    }
                } else if(bitDepth == 24) {
                    for(int i = 0; i < width * height; i++) {
                        byte red = r.ReadByte();
                        byte green = r.ReadByte();
                        byte blue = r.ReadByte();
                        
                        pulleys[i] = new Color32(blue, green, red, 255);
                    }
                } else {
                    throw new Exception("TGA texture had non 32/24 bit depth.");
                }

                tex.SetPixels32(pulleys);
                tex.Apply();

                return tex;
            }
        }
    }
}
