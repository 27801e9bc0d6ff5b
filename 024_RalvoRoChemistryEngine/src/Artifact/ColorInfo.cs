/*
 * RGBA color as four int channels; the constructor sets all four, and a default struct has every
 * channel zero.
 */
namespace RalvoRo.ChemistryEngine.Artifact
{
    public struct ColorInfo
    {
        public int r;
        public int g;
        public int b;
        public int a;

        public ColorInfo(int r, int g, int b, int a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    };
}
