namespace RichText.InputField.Validation
{
    /// <summary>
    /// Filters one typed character: returns the character to insert (possibly changed) or the null character to reject it.
    /// The caret ends are set before each call.
    /// </summary>
    public interface IValidator
    {
        int CaretPosition { get; set; }
        int CaretSelectPosition { get; set; }
        char Validate(string txt, int pos, char addedChar);
    }
}
