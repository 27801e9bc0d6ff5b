// Company library Localization.Loc: the Localize component of a text object, naming the module and the key (term) of
// its text in that module's table; written from 100's callers, which read ModuleName and Term to format the text.
using UnityEngine;
using UnityEngine.UI;

namespace Localization.Loc
{
    public class Localize : MonoBehaviour
    {
        public string ModuleName;
        public string Term;

        private void Start()
        {
            // The text shows the term in the current language.
            Text text = GetComponent<Text>();
            if (text != null && !string.IsNullOrEmpty(Term))
            {
                text.text = LocalizationManager.Get(ModuleName, Term);
            }
        }
    }
}
