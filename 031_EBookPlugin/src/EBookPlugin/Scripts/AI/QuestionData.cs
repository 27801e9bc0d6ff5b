using System.Collections.Generic;

namespace EBookPlugin.Scripts.AI
{
    /// <summary>StreamingAssets/EBook/AI/AIQuestionConfig.json: the mentor's questions.</summary>
    public class QuestionsData
    {
        public List<QuestionData> Questions = new List<QuestionData>();
    }

    /// <summary>
    /// One question of the AI mentor: the books it belongs to (ids joined by ';'), the character
    /// (a CharacterType name) that asks it, its kind and its text. AIQuestionManager tells questions
    /// apart by ToString.
    /// </summary>
    public class QuestionData
    {
        public string BookId;
        public string CharacterType;
        public string QuestionType;
        public string TraditionalDescription;

        public override string ToString()
        {
            return BookId + "|" + CharacterType + "|" + QuestionType + "|" + TraditionalDescription;
        }
    }
}
