/*
 * Converts between strings and Unity vectors, colors and three enum types. Vectors and colors are
 * written as comma-separated floats in the invariant culture, so (1.5, 2, -3) becomes "1.5,2,-3"
 * and parses back to the same values. Each enum parser tries a fixed range of values by name and
 * falls back to that enum's max or Max member when nothing matches.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

namespace HDAvatarEditer
{
    public class VariableConvert
    {
        public static MODIFIER_TYPE StringToModifierType(string str)
        {
            // Only the values 0 to 24 are tried. The comparison is exact and case-sensitive, and a
            // null or unmatched string returns max.
            for (int i = 0; i < 25; i++)
            {
                if (((MODIFIER_TYPE) i).ToString().Equals(str))
                {
                    return (MODIFIER_TYPE) i;
                }
            }

            return MODIFIER_TYPE.max;
        }


        public static MODIFYDECALTYPE StringToModifierDecalType(string str)
        {
            // Only the values 0 to 7 are tried; anything else, including null, returns Max.
            for (int i = 0; i < 8; i++)
            {
                if (((MODIFYDECALTYPE) i).ToString().Equals(str))
                {
                    return (MODIFYDECALTYPE) i;
                }
            }

            return MODIFYDECALTYPE.Max;
        }

        public static PHYSIQUE_TYPE StringToPhysiqueType(string str)
        {
            // Only the values 0 to 5 are tried; a null or unmatched string returns Max.
            for (int i = 0; i < 6; i++)
            {
                PHYSIQUE_TYPE type = (PHYSIQUE_TYPE) i;
                if (type.ToString() == str)
                {
                    return type;
                }
            }

            return PHYSIQUE_TYPE.Max;
        }

        public static string ChangeVec3ToStr(Vector3 vec)
        {
            // Values are written with the invariant culture so the output always splits back into
            // three parts.
            return vec.x.ToString(CultureInfo.InvariantCulture) + "," + vec.y.ToString(CultureInfo.InvariantCulture) + "," + vec.z.ToString(CultureInfo.InvariantCulture);
        }

        public static string ChangeVec2ToStr(Vector2 vec)
        {
            return vec.x.ToString(CultureInfo.InvariantCulture) + "," + vec.y.ToString(CultureInfo.InvariantCulture);
        }

        public static string ChangeColorToStr(Color c)
        {
            return c.r.ToString(CultureInfo.InvariantCulture) + "," + c.g.ToString(CultureInfo.InvariantCulture) + "," + c.b.ToString(CultureInfo.InvariantCulture) + "," + c.a.ToString(CultureInfo.InvariantCulture);
        }

        public static Vector3 stringToVec3(string str)
        {
            // Parts beyond the third are ignored, and fewer than three parts give Vector3.zero. A
            // non-numeric part makes float.Parse throw FormatException, and a null str throws on
            // Split.
            string[] splitstr = str.Split(',');
            if (splitstr.Length >= 3)
            {
                Vector3 vt = new Vector3()
                {
                    x = float.Parse(splitstr[0], CultureInfo.InvariantCulture), y = float.Parse(splitstr[1], CultureInfo.InvariantCulture), z = float.Parse(splitstr[2], CultureInfo.InvariantCulture)
                };

                return vt;
            }

            return Vector3.zero;
        }

        public static Vector2 stringToVec2(string str)
        {
            // Same rules as stringToVec3 with two parts; "4,5,6" reads as (4, 5).
            string[] splitstr = str.Split(',');
            if (splitstr.Length >= 2)
            {
                Vector2 vt = new Vector2()
                {
                    x = float.Parse(splitstr[0], CultureInfo.InvariantCulture),
                    y = float.Parse(splitstr[1], CultureInfo.InvariantCulture),
                };

                return vt;
            }

            return Vector2.zero;
        }

        public static Color stringToColor(string str)
        {
            string[] splitstr = str.Split(',');
            // Components are read as 0–1 values, and too few parts fall back to white rather than
            // zero.
            if (splitstr.Length >= 4)
            {
                Color vt = new Color()
                {
                    r = float.Parse(splitstr[0], CultureInfo.InvariantCulture),
                    g = float.Parse(splitstr[1], CultureInfo.InvariantCulture),
                    b = float.Parse(splitstr[2], CultureInfo.InvariantCulture),
                    a = float.Parse(splitstr[3], CultureInfo.InvariantCulture),
                };

                return vt;
            }

            return Color.white;
        }

        /// <summary>
        /// Reads 0–255 components and scales them to 0–1. Example: "255,128,0" gives (1, 0.502, 0)
        /// with alpha 1, and a fourth part sets alpha the same way.
        /// </summary>
        public static Color GetColorValue(string str)
        {
            string[] splitstr = str.Split(',');
            Color color;
            // With fewer than three parts the color stays all zeros, including alpha, so the
            // result is transparent black.
            color = new Color();
            if (splitstr.Length > 3)
            {
                color.r = float.Parse(splitstr[0], CultureInfo.InvariantCulture) / 255f;
                color.g = float.Parse(splitstr[1], CultureInfo.InvariantCulture) / 255f;
                color.b = float.Parse(splitstr[2], CultureInfo.InvariantCulture) / 255f;
                color.a = float.Parse(splitstr[3], CultureInfo.InvariantCulture) / 255f;
            }
            else if (splitstr.Length > 2)
            {
                color.r = float.Parse(splitstr[0], CultureInfo.InvariantCulture) / 255f;
                color.g = float.Parse(splitstr[1], CultureInfo.InvariantCulture) / 255f;
                color.b = float.Parse(splitstr[2], CultureInfo.InvariantCulture) / 255f;
                color.a = 1;
            }

            return color;
        }
    }
}
