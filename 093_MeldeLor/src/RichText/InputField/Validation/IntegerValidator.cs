/*
 * Filters characters for an integer field, allowing digits and one leading '-', using the caret
 * and selection-anchor positions from Validator.
 */
using UnityEngine;
namespace RichText.InputField.Validation
{
    public class IntegerValidator : Validator
    {
        public override char Validate(string txt, int pos, char addedChar)
        {
            var isFirstPosAndTextIsStartingWithNegativeSign = pos == 0 && txt.Length > 0 && txt[0] == '-';
            var isSecondPosAndAddCharIsNegativeSignAndTextAlreadyContainsSign = txt.Length > 0 &&
                                                                                txt[0] == '-' &&
                                                                                ((CaretPosition == 0 && CaretSelectPosition > 0) ||
                                                                                 (CaretSelectPosition == 0 && CaretPosition > 0));
            var isCursorAtBeginOfTheTextOrSelectionAtStartOfTheText = CaretPosition == 0 || CaretSelectPosition == 0;

            // Typing at 0 in front of an existing '-' is refused unless a selection starting at 0
            // will replace it; for example "-5" with caret and anchor at 0 rejects all input.
            if (!isFirstPosAndTextIsStartingWithNegativeSign || isSecondPosAndAddCharIsNegativeSignAndTextAlreadyContainsSign)
            {
                if (addedChar >= '0' && addedChar <= '9')
                    return addedChar;
                // '-' passes when inserted at 0 or when the caret or selection anchor is at 0.
                if (addedChar == '-' && pos == 0 | isCursorAtBeginOfTheTextOrSelectionAtStartOfTheText)
                    return addedChar;
            }

            return '\0';
        }
    }
}
