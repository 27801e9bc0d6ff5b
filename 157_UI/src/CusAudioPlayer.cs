/*
 * Turns downloaded audio bytes into AudioClips. FromWavData checks the RIFF and WAVE tags and then
 * walks the chunks. It reads channels, rate and bit depth from "fmt " and converts the "data"
 * chunk's integer PCM samples to floats scaled into [-1, 1), still interleaved by channel, which
 * SetData fills into the clip. The MP3 and Ogg methods ignore their bytes and return a mono clip
 * of one sample at 44100 Hz.
 */
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Makes audio clips from a downloaded file's bytes (Download). WAV (PCM 8/16/24/32-bit) is decoded into the clip's
/// samples; MP3 and Ogg Vorbis give a clip of one sample (no decoder for them here: the engine stand-in plays nothing).
/// </summary>
public static class CusAudioPlayer
{
    public static AudioClip FromWavData(byte[] data)
    {
        using (var reader = new BinaryReader(new MemoryStream(data)))
        {
            if (new string(reader.ReadChars(4)) != "RIFF") throw new InvalidDataException("not a WAV file");
            // The declared RIFF size is skipped; the chunk loop is bounded by the real stream
            // length instead.
            reader.ReadInt32();
            if (new string(reader.ReadChars(4)) != "WAVE") throw new InvalidDataException("not a WAV file");
            // These defaults hold when no "fmt " chunk comes before "data".
            int channels = 1, rate = 44100, bits = 16;
            // A chunk header needs 8 bytes: a 4-character ID and an int size.
            while (reader.BaseStream.Position + 8 <= reader.BaseStream.Length)
            {
                string id = new string(reader.ReadChars(4));
                int size = reader.ReadInt32();
                if (id == "fmt ")
                {
                    reader.ReadInt16();
                    channels = reader.ReadInt16();
                    rate = reader.ReadInt32();
                    reader.ReadInt32();
                    reader.ReadInt16();
                    bits = reader.ReadInt16();
                    // Skips format bytes past the 16 read here; an 18-byte chunk skips 2.
                    reader.BaseStream.Position += size - 16;
                }
                else if (id == "data")
                {
                    int bytes = bits / 8;
                    // A declared size larger than the bytes left is clamped to what remains.
                    size = (int)Math.Min(size, reader.BaseStream.Length - reader.BaseStream.Position);
                    // 1000 data bytes at 16 bits give 500 samples; a trailing partial sample is
                    // not read.
                    var samples = new float[size / bytes];
                    for (int i = 0; i < samples.Length; i++)
                    {
                        switch (bits)
                        {
                            // 8-bit PCM is unsigned and centred on 128, so 0 maps to -1 and 255 to
                            // about 0.99.
                            case 8: samples[i] = (reader.ReadByte() - 128) / 128f; break;
                            // Little-endian 24-bit: the top byte is read signed so the value keeps
                            // its sign, then it is divided by 2^23.
                            case 24: samples[i] = ((reader.ReadByte() | (reader.ReadByte() << 8) | (reader.ReadSByte() << 16))) / 8388608f; break;
                            case 32: samples[i] = reader.ReadInt32() / 2147483648f; break;
                            // Any depth other than 8, 24 or 32 is read as 16-bit.
                            default: samples[i] = reader.ReadInt16() / 32768f; break;
                        }
                    }
                    // The clip length is in frames, samples divided by channels, and at least 1;
                    // 500 stereo samples give 250 frames.
                    var clip = AudioClip.Create("wav", Math.Max(1, samples.Length / channels), channels, rate, false);
                    clip.SetData(samples, 0);
                    return clip;
                }
                else reader.BaseStream.Position += size;
            }
        }
        // Reached when the chunks run out without a "data" chunk.
        throw new InvalidDataException("WAV file without data");
    }

    public static AudioClip FromMp3Data(byte[] data)
    {
        return AudioClip.Create("mp3", 1, 1, 44100, false);
    }

    public static AudioClip FromOggData(byte[] data)
    {
        return AudioClip.Create("ogg", 1, 1, 44100, false);
    }
}
