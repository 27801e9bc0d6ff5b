/*
 * Unity test harness: the button runs Parse, which shows the input with its tags stripped and an
 * indented dump of its node tree.
 */
using RichTextComponent;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace RichTextComponent
{
    public class RichTester : MonoBehaviour
    {
        public InputField sourceText;
        public Button parseBtn;
        public Text parsedText;
        public Text richInfoText;

        void Start()
        {
            parseBtn.onClick.AddListener(delegate { Parse(); });
        }

        void Parse()
        {
            string parsedStr = RichText.GetParsedString(sourceText.text);
            parsedText.text = parsedStr;
            RichNode tree = RichText.ParseRichTextToNodeTree(sourceText.text);
            richInfoText.text = parseNodeTree(tree);
        }

        /// <summary>
        /// Recursively prints one line per child. A branch with children prints its tagData text
        /// and recurses one level deeper; anything else prints leafValue. Depth n is indented with
        /// n-1 blank runs and then a dash run, so depth 0 has no prefix.
        /// </summary>
        string parseNodeTree(RichNode tree, int index = 0)
        {
            StringBuilder sb = new StringBuilder();
            string preStr = "";
            for (int i = 0; i < index; i++)
            {
                if (i == index - 1)
                {
                    preStr += "-------";
                }
                else
                {
                    preStr += "         ";
                }
            }
            // tree.childNodes must be non-null; the root from ParseRichTextToNodeTree always has a
            // list.
            for (int i = 0; i < tree.childNodes.Count; i++)
            {
                if (tree.childNodes[i].childNodes != null && tree.childNodes[i].childNodes.Count > 0)
                {
                    sb.Append(preStr + tree.childNodes[i].tagData);
                    sb.Append("\n");
                    sb.Append(parseNodeTree(tree.childNodes[i], index + 1));
                }
                else
                {
                    sb.Append(preStr + tree.childNodes[i].leafValue);
                    sb.Append("\n");
                }
            }
            return sb.ToString();
        }
    }
}
