using System.Collections.Generic;

namespace EpubBase.Scripts
{
    /// <summary>
    /// For access after use HtmlpParser to complete its duty.
    /// </summary>
    public interface IElementData
    {
        /// <summary>
        /// Looks up one attribute of this element by its name.
        /// </summary>
        string GetAttributeByKey(string attribute);
        string GetHtmlContent();
        string GetTextContent();
        string GetOiginal();
        string GetGuid();
        /// <summary>
        /// Children come back as a List, so a caller can change the returned collection.
        /// </summary>
        List<IElementData> GetChildElement();
        IElementData GetParentElement();
        string GetElementType();
        Dictionary<string, string> GetAttribuites();
    }
}
