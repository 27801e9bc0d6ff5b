/*
 * Filters characters for an email field: ASCII letters, digits and the listed special characters
 * pass, '@' only while the text has none, and '.' only when neither checked neighbour is a dot.
 */
using UnityEngine;
namespace RichText.InputField.Validation
{
    public class EmailAddressValidator : Validator
    {
        private const string KEmailSpecialCharacters = "!#$%&'*+-/=?^_`{|}~";
        
        public override char Validate(string txt, int pos, char ch)
        {
            if (ch >= 'A' && ch <= 'Z')
                return ch;
            else if (ch >= 'a' && ch <= 'z')
                return ch;
            else if (ch >= '0' && ch <= '9')
                return ch;
            else if (ch == '@' && txt.IndexOf('@') == -1)
                return ch;
            else if (KEmailSpecialCharacters.IndexOf(ch) != -1)
                return ch;
            else if (ch == '.')
            { // Check for previous dot and forbidden duplications
                // Neighbours are txt[pos] and txt[pos + 1], clamped into range; for empty text the
                // fill values let the dot pass. In "a.b" at pos 1, ltxt is '.' and the dot is
                // refused.
                var ltxt = txt.Length > 0 ? txt[Mathf.Clamp(pos, 0, txt.Length - 1)] : ' ';
                var rtxt = txt.Length > 0 ? txt[Mathf.Clamp(pos + 1, 0, txt.Length - 1)] : '\n';
                
                if (ltxt != '.' && rtxt != '.')
                    return ch;
            }
                
            return '\0';
        }
    }
}
