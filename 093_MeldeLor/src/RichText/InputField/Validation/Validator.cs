/*
 * Base validator that passes every character through; it holds the caret and selection-anchor
 * positions that subclasses read.
 */
using UnityEngine;
namespace RichText.InputField.Validation
{
    public class Validator : IValidator
    {
        public int        CaretPosition       { get; set; }
        public int        CaretSelectPosition { get; set; }
        
        
        public virtual char Validate(string txt, int pos, char addedChar) { return addedChar; }
    }
}
