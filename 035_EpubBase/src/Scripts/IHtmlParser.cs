/*
 * Exposes the parsed body and head as navigable element-data trees.
 */
namespace EpubBase.Scripts
{
    public interface IHtmlParser
    {
        IElementData Body { get; }
        IElementData Head { get; }
    }
}
