/*
 * Kinds of XML mapping: basic value, array, List<>, or nested complex type.
 */
namespace AnimalEditor.Common.Xml
{
    public enum XmlInfoType
    {
        Basic,
        Array,
        List,
        Complex,
    }
}
