/*
 * Passes an added character through only if it is an ASCII letter or digit; anything else,
 * including accented letters and spaces, yields '\0'.
 */
namespace RichText.InputField.Validation
{
    public class AlphanumericValidator : Validator
    {
        public override char Validate(string txt, int pos, char addedChar)
        {
            if (addedChar >= 'A' && addedChar <= 'Z')
                return addedChar;
            else if (addedChar >= 'a' && addedChar <= 'z')
                return addedChar;
            else if (addedChar >= '0' && addedChar <= '9')
                return addedChar;
            else
                return '\0';
        }
    }
}
