/*
 * Shapes typing in a name field. Letters are case-adjusted, one apostrophe is allowed, spaces are
 * allowed, and every other character yields '\0'.
 */
using System;
namespace RichText.InputField.Validation
{
    public class NameValidator : Validator
    {
        public override char Validate(string txt, int pos, char addedChar)
        {
            // Capitalize the first character of each word
            if (Char.IsLetter(addedChar))
            {
                // A lowercase letter at the start or after a space is upper-cased, so "o" at 0
                // becomes "O".
                if (Char.IsLower(addedChar) && (pos == 0 || txt[pos - 1] == ' '))
                {
                    return Char.ToUpper(addedChar);
                }
                else if (Char.IsUpper(addedChar) && pos > 0 && txt[pos - 1] != ' ' && txt[pos - 1] != '\'')
                {
                    return Char.ToLower(addedChar);
                }
                else
                    return addedChar;
            }   

            // Allow apostrophes inside of a name (O'Neil) not anywhere else
            if (addedChar == '\'')
            {
                // Only one apostrophe in the whole text, and never directly beside a space or
                // another apostrophe.
                if (!txt.Contains("'"))
                    if  ((pos <= 0 || (txt[pos-1] != ' ' && txt[pos-1] != '\'')) &&
                        (pos >= txt.Length ||(txt[pos] != ' ' && txt[pos] != '\'')))
                        return addedChar;
            }

            // Don't allow multiple consecutive spaces or apostrophe-space combinations
            if (addedChar == ' ')
                if ((pos <= 0 || (txt[pos-1] != ' ' && txt[pos-1] != '\'')) &&
                    (pos >= txt.Length ||(txt[pos] != ' ' && txt[pos] != '\'')))
            {
                return addedChar;
            }

            return '\0';
        }
    }
}
