using System;

namespace RichText.Core.Config
{
    /// <summary>
    /// A font set on a rich text in the editor, under the name its font tags use.
    /// </summary>
    [Serializable]
    public class FontItem
    {
        public string Name;
        public UnityEngine.Font Font;
    }
}
