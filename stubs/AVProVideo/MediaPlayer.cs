// Stand-in for RenderHeads AVPro Video's MediaPlayer component, with the members 001 calls (its frame grab reads the
// player's TextureProducer): it decodes nothing; the producer hands out the texture the host or a test gives it
// (Texture), the frames counted as they are given, not flipped.
using UnityEngine;

namespace RenderHeads.Media.AVProVideo
{
    public class MediaPlayer : MonoBehaviour
    {
        private readonly Producer _producer = new Producer();

        /// <summary>The current frame, as a decoder would hand it on (null before any).</summary>
        public Texture Texture
        {
            get { return _producer.Texture; }
            set { _producer.Texture = value; _producer.Frames++; }
        }

        public IMediaProducer TextureProducer { get { return _producer; } }

        private class Producer : IMediaProducer
        {
            public Texture Texture;
            public int Frames;

            public Texture GetTexture() { return Texture; }
            public int GetTextureFrameCount() { return Frames; }
            public bool RequiresVerticalFlip() { return false; }
        }
    }
}
