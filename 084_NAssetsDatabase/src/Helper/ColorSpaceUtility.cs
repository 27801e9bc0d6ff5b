/*
 * Converts a readable texture's pixels from gamma to linear by raising every channel, alpha
 * included, to the power 2.2; for example, 0.5 becomes about 0.218.
 */
using UnityEngine;

namespace NAssetsDatabase.Helper
{
    public static class ColorSpaceUtility
    {
        public static void ConvertGammaSpace2LineSpace(ref Texture2D texture)
        {
            Color[] colors = texture.GetPixels();
            for (int i = 0; i < colors.Length; ++i)
            {
                var c = colors[i];
                c.r = Mathf.Pow(c.r, 2.2f);
                c.g = Mathf.Pow(c.g, 2.2f);
                c.b = Mathf.Pow(c.b, 2.2f);
                c.a = Mathf.Pow(c.a, 2.2f);
                colors[i] = c;
            }

            // Apply uploads the modified pixels; without it the change stays on the CPU copy only.
            texture.SetPixels(colors);
            texture.Apply();
        }
    }
}
