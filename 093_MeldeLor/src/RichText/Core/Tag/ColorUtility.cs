using System.Diagnostics;
using UnityEngine;

namespace RichText.Core.Tag
{
	public static class ColorUtility
	{
        [DebuggerStepThrough]
        [DebuggerHidden]
        static public int HexToDecimal (char ch)
		{
            // Accepts digits and upper- or lower-case a to f.
            switch (ch)
            {
                case '0':
                    return 0;
                case '1':
                    return 1;
                case '2':
                    return 2;
                case '3':
                    return 3;
                case '4':
                    return 4;
                case '5':
                    return 5;
                case '6':
                    return 6;
                case '7':
                    return 7;
                case '8':
                    return 8;
                case '9':
                    return 9;
                case 'a':
                case 'A':
                    return 0xA;
                case 'b':
                case 'B':
                    return 0xB;
                case 'c':
                case 'C':
                    return 0xC;
                case 'd':
                case 'D':
                    return 0xD;
                case 'e':
                case 'E':
                    return 0xE;
                case 'f':
                case 'F':
                    return 0xF;
            }
			// Any character that is not hex maps to 15, the same as 'F'; use IsHex or HasRgb first
			// to reject bad input.
			return 15;
		}
		
		/// <summary>
		/// Convert the specified value to HEX.
		/// </summary>
		[DebuggerHidden]
		[DebuggerStepThrough]
		static public char DecimalToHexChar (int num)
		{
			// Values above 15 are clamped to 'F', but negative values are not checked.
			if (num > 15) return 'F';
			if (num < 10) return (char)('0' + num);
			return (char)('A' + num - 10);
		}
		
		/// <summary>
		/// Convert the specified value to HEX.
		/// </summary>
		[DebuggerHidden]
		[DebuggerStepThrough]
		static public string DecimalToHex8 (int num)
		{
			// Only the lowest byte is kept, so 300 gives "2C".
			num &= 0xFF;
			return num.ToString("X2");
		}
		
		/// <summary>
		/// Convert the specified value to HEX.
		/// </summary>
		[DebuggerHidden]
		[DebuggerStepThrough]
		static public string DecimalToHex24 (int num)
		{
			// Only the lowest 24 bits are kept and padded to six digits.
			num &= 0xFFFFFF;
			return num.ToString("X6");
		}
		
		/// <summary>
		/// Convert the specified value to HEX.
		/// </summary>
		[DebuggerHidden]
		[DebuggerStepThrough]
		static public string DecimalToHex32 (int num)
		{
			return num.ToString("X8");
		}
		
		/// <summary>
		/// Converts the specified color to its Int32 representation.
		/// </summary>
		[DebuggerStepThrough]
		[DebuggerHidden]
		static public int ColorToInt (Color c)
		{
			int retVal = 0;
			// Packs the color as RGBA, red in the top byte; components are not clamped, so values
			// outside 0 to 1 spill into other bytes.
			retVal |= Mathf.RoundToInt(c.r * 255f) << 24;
			retVal |= Mathf.RoundToInt(c.g * 255f) << 16;
			retVal |= Mathf.RoundToInt(c.b * 255f) << 8;
			retVal |= Mathf.RoundToInt(c.a * 255f);
			return retVal;
		}		

		/// <summary>
		/// Reverse of the ColorToInt function. Converts the Int32 to a color.
		/// </summary>
		[DebuggerHidden]
		[DebuggerStepThrough]
		static public Color IntToColor (int val)
		{
            var c= Color.black;
            // 0.003921569 is 1/255, so byte 255 becomes 1.0 and 128 becomes about 0.502.
            c.r = 0.003921569f * ((val >> 24) & 0xFF);
            c.g = 0.003921569f * ((val >> 16) & 0xFF);
            c.b = 0.003921569f * ((val >> 8) & 0xFF);
            c.a = 0.003921569f * (val & 0xFF);
            return c;
		}

		/// <summary>
		/// Get alpha at position i in the string (8-digit HEX RGBA format).
		/// </summary>
		[DebuggerHidden]
		[DebuggerStepThrough]
		static public float ParseAlpha(string text, int index)
		{
			// Reads two hex digits starting at index, so text must hold index + 1; "80" gives
			// 128/255, about 0.502.
			int a = ((HexToDecimal(text[index])) << 4) | HexToDecimal(text[index + 1]);
			return Mathf.Clamp01(a / 255f);
		}

		/// <summary>
		/// Get color at position i in the string (6-digit HEX RGB format).
		/// </summary>
		[DebuggerHidden]
		[DebuggerStepThrough]
		static public Color ParseColor (string text, int offset)
		{
            return ParseColor24(text, offset);
		}

		/// <summary>
		/// Get color at position i in the string (6-digit HEX RGB format).
		/// </summary>
		[DebuggerHidden]
		[DebuggerStepThrough]
		static public Color ParseColor24(string text, int offset)
		{
			// Needs six characters starting at offset; alpha stays at 1.
			int r = (HexToDecimal(text[offset]) << 4) | HexToDecimal(text[offset + 1]);
			int g = (HexToDecimal(text[offset + 2]) << 4) | HexToDecimal(text[offset + 3]);
			int b = (HexToDecimal(text[offset + 4]) << 4) | HexToDecimal(text[offset + 5]);

            return new Color(0.003921569f * r, 0.003921569f * g, 0.003921569f * b);
		}

		/// <summary>
		/// Get color at position i in the string (8-digit HEX RGBA format).
		/// </summary>
		[DebuggerStepThrough]
		[DebuggerHidden]
		static public Color ParseColor32(string text, int offset)
		{
			int r = (HexToDecimal(text[offset]) << 4)	| HexToDecimal(text[offset + 1]);
			int g = (HexToDecimal(text[offset + 2]) << 4)	| HexToDecimal(text[offset + 3]);
			int b = (HexToDecimal(text[offset + 4]) << 4)	| HexToDecimal(text[offset + 5]);
			int a = (HexToDecimal(text[offset + 6]) << 4)	| HexToDecimal(text[offset + 7]);

            // Needs eight characters starting at offset; "FF000080" gives red at about half alpha.
            return new Color(0.003921569f * r, 0.003921569f * g, 0.003921569f * b, 0.003921569f * a);
		}

		/// <summary>
		/// Convert the specified color to a string.
		/// </summary>
		[DebuggerStepThrough]
		[DebuggerHidden]
		static public string EncodeColor (Color c)
        {
            return EncodeColor24(c);
		}

        [DebuggerStepThrough]
        [DebuggerHidden]
        static public string EncodeAlpha(float a)
        {
            // Alpha 0.5 rounds to 128, which gives "80".
            var val=Mathf.Clamp(Mathf.RoundToInt(a*255),0,255);
            return DecimalToHex8((int)val);
        }

		[DebuggerHidden]
		[DebuggerStepThrough]
		static public string EncodeColor24(Color c)
		{
			// Shifting right by 8 drops alpha and keeps RGB, so opaque red becomes "FF0000".
			int num = 0xFFFFFF & (ColorToInt(c) >> 8);
			return DecimalToHex24(num);
		}

		[DebuggerStepThrough]
		[DebuggerHidden]
		static public string EncodeColor32(Color c)
		{
			return DecimalToHex32(ColorToInt(c));
		}

        public static bool HasRgb(string text, int index)
        {
            return IsHexs(text, index, 6);
        }
        public static bool HasRgba(string text, int index)
        {
            return IsHexs(text, index, 8);
        }

        public static bool IsHex(this char ch)
        {
            return (ch >= '0' && ch <= '9') || (ch >= 'a' && ch <= 'f') || (ch >= 'A' && ch <= 'F');
        }

        private static bool IsHexs(string text, int index, int count)
        {
            // The length is checked against the last needed index first, so the loop never reads
            // past the end.
            int idx = index + count - 1;
            if (idx >= text.Length) return false;
            for (var i = 0; i < count; i++)
            {
                var ch = text[index + i];
                if (!ch.IsHex()) return false;
            }
            return true;
        }
	}
}
