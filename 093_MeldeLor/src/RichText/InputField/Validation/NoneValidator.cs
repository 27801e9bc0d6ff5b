/*
 * Accepts every character unchanged, just like the base Validator.
 */
namespace RichText.InputField.Validation
{
    public class NoneValidator : Validator
    {
        public override char Validate(string txt, int pos, char addedChar)
        {
            return addedChar;
        }
    }
}
